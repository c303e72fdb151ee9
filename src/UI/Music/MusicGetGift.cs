/*
 * Shows the reward a song grants as an awaitable panel. Display fills in the name and icon and
 * returns the panel itself; GetAwaiter makes that return value awaitable, so callers can await the
 * player's choice. The OK button resolves the wait with Ok, and a click that reaches the panel
 * itself resolves it with Cancel; both hide the panel.
 */
using UI.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Music
{
	public class MusicGetGift : MonoBehaviour, IPointerClickHandler
	{
		public Image GiftIcon;
		public Text GiftNasme;
		public Button SureButton;

		private MessageBox.MessageBoxAwaiter _awaiter;

		private void Awake()
		{
			SureButton.onClick.AddListener(() => { OnChose(MessageBoxButton.Ok); });
		}

		private void OnChose(MessageBoxButton chose)
		{
			// If nothing has awaited the panel, there is no awaiter and only the hide happens.
			_awaiter?.SetResult(chose);
			gameObject.SetActive(false);
		}

		public MusicGetGift Display(string foodName, Sprite foodIcon)
		{
			gameObject.SetActive(true);
			GiftNasme.text = foodName;
			GiftIcon.sprite = foodIcon;
			return this;
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			OnChose(MessageBoxButton.Cancel);
		}

		public MessageBox.MessageBoxAwaiter GetAwaiter()
		{
			// Created once on first await and kept, so later displays reuse the same awaiter.
			return _awaiter ?? (_awaiter = new MessageBox.MessageBoxAwaiter());
		}
	}
}
