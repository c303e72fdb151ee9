/*
 * Result frame after a dragon is uninstalled. Display fills the name and icon and shows the frame;
 * OnEnable blocks backtracking and runs a linear 3-second fill on the loading icon. When the fill
 * ends, the loading view gives way to a button, and once it is pressed the block lifts and the
 * main scene loads.
 */
using DG.Tweening;
using UI.Component.Widgets;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Breed
{
	public class BreedUninstallFinish : Frame
	{
		public Text NameText;
		public Image HeadImage;
		public Image LoadingIcon;
		public AwaitableButton UninstallFinishBnt;
		public GameObject LoadUninstallGo;

		protected override void OnEnable()
		{
			base.OnEnable();
			FrameStack.BlockBacktrack = true;
			LoadUninstallGo.SetActive(true);
			UninstallFinishBnt.gameObject.SetActive(false);
			LoadingIcon.DOFillAmount(1, 3).OnComplete(AnimationEnd).SetEase(Ease.Linear);
		}

		public void Display(string dragonName, Sprite sprite)
		{
			NameText.text = dragonName;
			HeadImage.sprite = sprite;
			Show();
		}

		async void AnimationEnd()
		{
            LoadUninstallGo.SetActive(false);
            UninstallFinishBnt.gameObject.SetActive(true);
            await UninstallFinishBnt;
            FrameStack.BlockBacktrack = false;
            LoadScene.Load(LoadScene.MainScene);
		}
	}
}
