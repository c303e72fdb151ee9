/*
 * Runs the music window: a cycling row of song covers, playback controls, volume, and a per-song
 * gift countdown. Creator instantiates the prefab and Initialize wires the buttons. OnRefresh
 * waits for the player's music data and the scroll view, then sets the starting config index,
 * which redraws every item. It then fills in the center info. The centered item's record sets the
 * remaining play time. A one-second coroutine counts it down for the playing song and shows the
 * gift button at zero. GetGift confirms through MusicGetGift and then asks the server for the
 * reward.
 */
using Auxiliary.Attribute;
using Config.Manager;
using Config.Script;
using Config.Untils;
using Logics.Players;
using NetMsg;
using System.Collections;
using System.Collections.Generic;
using UI.Common;
using UI.Widgets;
using UI.Widgets.CycleScrollViews;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Music
{
	public class MusicManager : Widgets.Window
	{
		public static MusicManager Instance;

		public CycleScrollView CycleScrollView;
		public Button LeftButton;
		public Text LockText;
		public MusicGetGift MusicGetGift;

		[SerializeField]
		[FieldName("领取礼物倒计时")]
		private Text _giftCoolDownText;

		[SerializeField]
		[FieldName("领取礼物按钮")]
		private Button _giftButton;
		[SerializeField]
		[FieldName("音乐名称")]
		private Text _musicNameText;
		public Button RetureBt;
		public Button RightButton;
		public Slider VolumeSlider;
		public MusicWaveAnim WaveAnim;

		private LazyAssetBundle _uiAsset;

		private LazyScriptCfg<MusicCfgs> _musicCfg;
		private LazyScriptCfg<FoodCfgs> _foodCfgs;
		private LazyAssetBundle _foodIconAsset;

		/// <summary>
		/// Config offset shown by the first sorted item; item i shows the config at (offset + i)
		/// wrapped into 1..count.
		/// </summary>
		private int _currBeginCfgIndex;
		private Coroutine _coolDonwCoroutine;
		private WaitForSeconds _waitForSeconds;
		/// <summary>
		/// Seconds of play still needed before the centered song's gift is due; it can go negative,
		/// and RefreshTimer clamps it for display.
		/// </summary>
		private int _coolDownTime;
		/// <summary>
		/// The item whose song is playing, so a new play can reset its icon; null when nothing
		/// plays from this window.
		/// </summary>
		private MusicCoverItem _lastPlayItem;

		/// <summary>
		/// Setting the offset redraws every item immediately.
		/// </summary>
		private int CurrBeginCfgIndex
		{
			get { return _currBeginCfgIndex; }
			set
			{
				_currBeginCfgIndex = value;
				RefreshItems();
			}
		}

		/// <summary>
		/// Order matters: the scroll view must have settled before the begin index is computed and
		/// the center item is read.
		/// </summary>
		protected override async void OnRefresh(App app)
		{
			base.OnRefresh(app);
			UICanvasHelper.SetFixedLayerColor(_musicCfg.Cont.FixedLayerColor);

			var music = await Player.Instance.Music.GetMusicAsync();
			await CycleScrollView.GetAwaiter();
			CalcBeginCfgIndex(music);
			var currCenterItem = (MusicCoverItem)CycleScrollView.CurrentCenterItem;
			// Opening claims nothing: the gift is claimed only from the gift button once it is due.
			RefreshCenterInfo(currCenterItem);
		}

		/// <summary>
		/// The countdown coroutine is stopped on close and the playing-item reference is dropped.
		/// </summary>
		protected override void OnDisable()
		{
			base.OnDisable();
			_lastPlayItem = null;
			StopTimer();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			_uiAsset.Dispose();
			_musicCfg.Dispose();
			_foodCfgs.Dispose();
			_foodIconAsset.Dispose();
			Instance = null;
		}

		/// <summary>
		/// The bundle created here is owned by the window from then on and disposed in OnDestroy;
		/// the window is moved last among its siblings so it draws above them.
		/// </summary>
		public static Window Creator()
		{
			var uiAsset = new LazyAssetBundle("ui", "music");
			var go = Instantiate(uiAsset.LoadAsset<GameObject>("MusicManager"), UICanvasHelper.WindowsLayer, false);
			go.transform.SetAsLastSibling();
			return go.GetComponent<MusicManager>().Initialize(uiAsset);
		}

		private MusicManager Initialize(LazyAssetBundle asset)
		{
			Instance = this;
			_uiAsset = asset;
			_musicCfg = new LazyScriptCfg<MusicCfgs>();
			_foodCfgs = new LazyScriptCfg<FoodCfgs>();
			_foodIconAsset = new LazyAssetBundle("ui", "foodicon");
			_giftButton.onClick.AddListener(GetGift);
			RetureBt.onClick.AddListener(FrameStack.Backtrack);
			VolumeSlider.onValueChanged.AddListener(WindowManager.HomePage.SetMusicVolume);
			LeftButton.onClick.AddListener(OnLeftClick);
			RightButton.onClick.AddListener(OnRightClick);
			return this;
		}

		/// <summary>
		/// The offset changes only after the scroll animation finishes, then all items are redrawn
		/// for the new positions.
		/// </summary>
		private async void OnLeftClick()
		{
			CycleScrollView.SwitchToPrevious();
			await CycleScrollView.GetAwaiter();
			CurrBeginCfgIndex++;
		}

		private async void OnRightClick()
		{
			CycleScrollView.SwitchToNext();
			await CycleScrollView.GetAwaiter();
			CurrBeginCfgIndex--;
		}

		/// <summary>
		/// Example with 5 configs and offset -2: item 0 gives -2%5=-2, plus 5 is 3, so config 4;
		/// item 1 gives config 5; item 2 gives 0, so config 1.
		/// </summary>
		private void RefreshItems()
		{
			var items = CycleScrollView.ListSortedItems;
			var count = _musicCfg.Cont.Length;
			for (var i = 0; i < items.Count; i++)
			{
				var item = (MusicCoverItem)items[i];
				var index = (_currBeginCfgIndex + i) % count;
				if (index < 0)
					index += count;
				var cfgIndex = index + 1;
				if (cfgIndex == 0) cfgIndex = count;
				item.Display(_musicCfg.Cont[cfgIndex], _uiAsset);
			}
		}

		/// <summary>
		/// Does nothing until the player's play records are loaded. Otherwise it resets the
		/// countdown, shows the song name, and sets the gift button and remaining time from the
		/// record, or the full play time when the song has no record.
		/// </summary>
		public void RefreshCenterInfo(MusicCoverItem item)
		{
			var music = Player.Instance.Music;
			var records = music.PlayRecords;
			if (records == null) return;

			StopTimer();
			_musicNameText.text = item.MusicName;
			var cfg = _musicCfg.Cont[(int)item.MusicCfgId];

			MusicInfo record;
			if (records.TryGetValue(item.MusicCfgId, out record))
			{
				// The gift is available once recorded play time exceeds the configured time and it
				// has not been claimed.
				var canGet = cfg.PlayTime < record.Time;
				var geted = record.Geted;
				_giftButton.gameObject.SetActive(canGet && !geted);
				_coolDownTime = cfg.PlayTime - (int)record.Time;
				if (music.LastPlayTime >= 0 && item.MusicCfgId == music.MusicId)
				{
					// For the playing song, time elapsed since LastPlayTime is subtracted.
					// Example: play time 300, recorded 120, 30 seconds since start gives 150,
					// shown as 02:30.
					_coolDownTime -= (int)(Time.realtimeSinceStartup - music.LastPlayTime);
				}
			}
			else
			{
				_giftButton.gameObject.SetActive(false);
				_coolDownTime = cfg.PlayTime;
			}

			RefreshTimer();
			// Only the currently playing song counts down; others show a fixed remaining time.
			if (item.MusicCfgId == music.MusicId)
			{
				StartTimer();
			}
		}

		/// <summary>
		/// The target is the playing song's id, or otherwise the first index whose Unlocks entry is
		/// true.
		/// </summary>
		private void CalcBeginCfgIndex(Logics.Players.Music music)
		{
			var index = 0;
			if (music.MusicId != 0)
			{
				index = (int)music.MusicId;
			}
			else
			{
				for (var i = 0; i < music.Unlocks.Count; i++)
				{
					if (!music.Unlocks[i]) continue;
					index = i;
					break;
				}
			}

			// The offset puts the target on the centered item. Example: target 3 and CenterIndex 2
			// give offset 0, and item 2 shows config 3. A target of 0 keeps offset 0.
			CurrBeginCfgIndex = index == 0 ? 0 : (index - CycleScrollView.CenterIndex - 1);
		}

		/// <summary>
		/// Repeated plays of the same item are ignored. The previous item is switched to its
		/// stopped icon before the request is sent and the home page plays the asset.
		/// </summary>
		public void PlayMusic(MusicCoverItem item, string assetName)
		{
			if (_lastPlayItem == item) return;
			if (_lastPlayItem != null)
				_lastPlayItem.StopMusic();

			_lastPlayItem = item;
			Player.Instance.Music.PlayMusicReq(item.MusicCfgId);
			WindowManager.HomePage.PlayMusic(true, assetName);
			StartTimer();
		}

		/// <summary>
		/// Clears the playing item, stops the countdown, sends the stop request, silences the home
		/// page and stops the wave bars.
		/// </summary>
		public void StopMusic()
		{
			_lastPlayItem = null;
			StopTimer();
			Player.Instance.Music.StopMusicReq();
			WindowManager.HomePage.PlayMusic(false, "");
			WaveAnim.StopAnimation();
		}

		/// <summary>
		/// The wave animation starts even when no countdown is left; the coroutine starts only for
		/// positive time.
		/// </summary>
		private void StartTimer()
		{
			WaveAnim.PlayAnimation();
			if (_coolDownTime <= 0) return;
			if (_waitForSeconds == null)
				_waitForSeconds = new WaitForSeconds(1);
			_coolDonwCoroutine = StartCoroutine(DBenin());
		}

		private void StopTimer()
		{
			if (_coolDonwCoroutine == null) return;
			StopCoroutine(_coolDonwCoroutine);
			_coolDonwCoroutine = null;
		}

		/// <summary>
		/// Ticks once per second, always at least once, updating the text. When the time reaches
		/// zero it shows the gift button and clears its own handle.
		/// </summary>
		private IEnumerator DBenin()
		{
			do
			{
				yield return _waitForSeconds;
				_coolDownTime--;
				RefreshTimer();
			} while (_coolDownTime > 0);
			_giftButton.gameObject.SetActive(true);
			_coolDonwCoroutine = null;
		}

		/// <summary>
		/// Negative time shows as 00:00. Example: 125 seconds gives 2 minutes and 5 seconds, shown
		/// as 02:05.
		/// </summary>
		private void RefreshTimer()
		{
			var coolDownTime = Mathf.Max(0, _coolDownTime);
			var m = coolDownTime / 60;
			var s = coolDownTime % 60;

			_giftCoolDownText.text = string.Format("{0:D2}:{1:D2}", m, s);
		}

		/// <summary>
		/// Needs a play record for the centered song. The reward food's name and icon come from the
		/// song's RewardId and are shown for confirmation before the request is sent.
		/// </summary>
		private async void GetGift()
		{
			var records = Player.Instance.Music.PlayRecords;
			var cfgId = ((MusicCoverItem)CycleScrollView.CurrentCenterItem).MusicCfgId;
			MusicInfo record;
			if (!records.TryGetValue(cfgId, out record)) return;
			var rewardCfgId = _musicCfg.Cont[(int)cfgId].RewardId;
			var rewardCfg = _foodCfgs.Cont[rewardCfgId];
			var icon = _foodIconAsset.LoadAsset<Sprite>(rewardCfg.Icon);
			var chose = await MusicGetGift.Display(rewardCfg.Name, icon);
			// Cancel comes from clicking the panel itself instead of its OK button.
			if (chose == MessageBoxButton.Cancel) return;
			var result = await Player.Instance.Music.GetRewardAsync(cfgId);
			switch (result.Result)
			{
				case GetMusicRewardResult.Success:
					// Success marks the local record claimed and hides the button; NoReward and
					// Again change nothing here.
					record.Geted = true;
					_giftButton.gameObject.SetActive(false);
					break;
				case GetMusicRewardResult.NoReward:
					break;
				case GetMusicRewardResult.Again:
					break;
			}
		}
	}
}
