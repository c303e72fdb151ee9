/*
 * Shows one music cover in the cycling scroll view. It keeps its own lock, stop or play state and
 * swaps the visible icon whenever that state is set. Display loads the cover and derives the state
 * from the player's current music and unlocks. Only the centered item reacts to clicks and reports
 * itself to MusicManager, which starts and stops playback and calls StopMusic on the previously
 * playing item.
 */
using Config.Manager;
using Config.Script;
using Logics.Players;
using UI.Widgets.CycleScrollViews;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Auxiliary.Attribute;

namespace UI.Music
{
	public class MusicCoverItem : CycleScrollViewItem
	{
		public uint MusicCfgId { get; private set; }
		public string MusicName { get; private set; }

		[SerializeField]
		[FieldName("背景")]
		private Image _coverImg;

		/// <summary>
		/// Assigning this refreshes the icons at once; reads go through _musciState.
		/// </summary>
		private MusicState MusicState { set { _musciState = value; RefreshMusicState(); } }

		[SerializeField]
		[FieldName("锁按钮")]
		private GameObject _lockImgObj;

		private MusicState _musciState;
		private string _musicAssetName;

		[SerializeField]
		[FieldName("暂停按钮")]
		private GameObject _pauseImgObj;

		[SerializeField]
		[FieldName("播放按钮")]
		private GameObject _playImgObj;
		private bool _isCenter;

		/// <summary>
		/// Each state activates exactly one of the lock, pause and play objects and hides the other
		/// two.
		/// </summary>
		private void RefreshMusicState()
		{
			switch (_musciState)
			{
				case MusicState.Lock:
					_lockImgObj.SetActive(true);
					_pauseImgObj.SetActive(false);
					_playImgObj.SetActive(false);
					break;
				case MusicState.Stop:
					_lockImgObj.SetActive(false);
					_pauseImgObj.SetActive(true);
					_playImgObj.SetActive(false);
					break;
				case MusicState.Play:
					_lockImgObj.SetActive(false);
					_pauseImgObj.SetActive(false);
					_playImgObj.SetActive(true);
					break;
			}
		}

		public void Display(MusicCfg musicCfg, LazyAssetBundle asset)
		{
			var musicMgr = MusicManager.Instance;
			MusicCfgId = (uint)musicCfg.Id;
			_coverImg.sprite = asset.LoadAsset<Sprite>(musicCfg.Cover);
			_musicAssetName = musicCfg.Music;
			MusicName = musicCfg.Name;

			var music = Player.Instance.Music;
			// The currently playing id wins over the unlock check; a locked song cannot show as
			// playing unless it is the current MusicId.
			if (music.MusicId == MusicCfgId)
			{
				MusicState = MusicState.Play;
			}
			else if (music.IsUnLocks((int)MusicCfgId))
			{
				MusicState = MusicState.Stop;
			}
			else
			{
				MusicState = MusicState.Lock;
			}
		}

		/// <summary>
		/// Only the centered item with a set config id pushes its name, gift button and countdown
		/// to the manager; id 0 means Display has not run yet.
		/// </summary>
		public override void SetSelectState(bool isCenter)
		{
			_isCenter = isCenter;
			if (!isCenter) return;
			if (MusicCfgId == 0) return;
			MusicManager.Instance.RefreshCenterInfo(this);
		}

		/// <summary>
		/// The cover image gets the same alpha the base class applies, so faded side items fade
		/// their cover too.
		/// </summary>
		protected override void SetItemAlpha(float alpha)
		{
			base.SetItemAlpha(alpha);
			var color = _coverImg.color;
			color.a = alpha;
			_coverImg.color = color;
		}

		/// <summary>
		/// Clicks on items that are not centered are ignored. A locked item does nothing, a playing
		/// item stops, and a stopped item starts playing.
		/// </summary>
		public override void OnPointerClick(PointerEventData eventData)
		{
			if (!_isCenter)
				return;
			switch (_musciState)
			{
				case MusicState.Lock:
					break;
				case MusicState.Play:
					MusicState = MusicState.Stop;
					MusicManager.Instance.StopMusic();
					break;
				case MusicState.Stop:
					PlayMusic();
					break;
			}
		}

		/// <summary>
		/// Empty overrides: the item does no drag handling of its own.
		/// </summary>
		public override void OnDrag(PointerEventData eventData)
		{
		}

		public override void OnEndDrag(PointerEventData eventData)
		{
		}

		public void PlayMusic()
		{
			MusicState = MusicState.Play;
			MusicManager.Instance.PlayMusic(this, _musicAssetName);
		}

		/// <summary>
		/// Changes only the icon; the manager calls this on the previous item when another starts
		/// playing.
		/// </summary>
		public void StopMusic()
		{
			MusicState = MusicState.Stop;
		}
	}
}
