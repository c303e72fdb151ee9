/*
 * Shows one of the player's dragons, picked by the static DragonId, with its 3D model, equipped
 * item, property panel, title and a background built from pieces. Awake creates the lazy config
 * and bundle holders, wires the buttons and caches child widgets by child index. OnEnable waits
 * for dragon data to sync before reading DragonInfo and calling Refresh, and OnDestroy disposes
 * every holder. The arrows step DragonId through DragonDict's value order. Uninstalling checks the
 * fighter list, asks for confirmation with a count, then sends the request. Other breed widgets
 * reach this window through the static Instance.
 */
using Config;
using Config.Manager;
using Config.Script;
using Config.Untils;
using DG.Tweening;
using Logics;
using Logics.Auxiliary.Audios;
using Logics.Players;
using System;
using System.Linq;
using UI.Common;
using UI.Component.Widgets;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;
using Auxiliary.Attribute;
using Auxiliary.Awaiters;
using Auxiliary.Utils;
using Extensions;

namespace UI.Breed
{
	public class BreedManager : Window
	{
        /// <summary>
        /// Bundle of the model now shown; it is null until the first model loads and is disposed
        /// and replaced when the model name changes.
        /// </summary>
        private LazyAssetBundle _dragonModelAsset;
        /// <summary>
        /// Compared in RefreshDragonModel so that switching to a dragon with the same model keeps
        /// the existing instance.
        /// </summary>
        private string _currentModelName;

        /// <summary>
        /// Added to the spawned model; destroyed with its GameObject when the model changes or the
        /// window backtracks.
        /// </summary>
        public Auxiliary.Utils.AnimatorBehaviour _dragonAnimator;

		/// <summary>
		/// Set in Awake and cleared in OnDestroy; BreedMessageBox reads StringCfgs through it in
		/// its own Awake, so this Awake has to run first.
		/// </summary>
		public static BreedManager Instance;
		/// <summary>
		/// Set before the window is enabled and changed by the arrows; OnEnable and Refresh look it
		/// up in DragonDict, so it must be a key there.
		/// </summary>
		public static uint DragonId;
		public Dragon DragonInfo { get; private set; }
        public LazyScriptCfg<DragonShareCfg> DragonShareCfg { get; private set; }
		public LazyScriptCfg<DragonCfgs> DragonCfg { get; private set; }
		public LazyScriptCfg<EquipCfgs> EquipCfgs { get; private set; }
		public LazyScriptCfg<EquipCostCfgs> EquipCostCfgs { get; private set; }
		public LazyScriptCfg<CardCfgs> CardCfgs { get; private set; }
		public LazyScriptCfg<DragonExpCfgs> DragonExpCfgs { get; private set; }
		public LazyScriptCfg<FoodCfgs> FoodCfgs { get; private set; }
		public LazyScriptCfg<StringCfg> StringCfgs { get; private set; }
		public LazyScriptCfg<SkillCfgs> SkillConfigs { get; private set; }
		/// <summary>
		/// Supplies the background music name and, keyed by model name, the local position and
		/// rotation of each model.
		/// </summary>
		public LazyScriptCfg<DragonBreedCfg> BreedCfg;

		public LazyAssetBundle DragonShareAsset { get; private set; }
		public LazyAssetBundle EquipAsset { get; private set; }
		public LazyAssetBundle CardAsset { get; private set; }
		public LazyAssetBundle FoodAsset { get; private set; }
		LazyAssetBundle _breedAsset;
		LazyAssetBundle _appIconAsset;
        LazyAssetBundle _backgroundMusicAsset;

		public Button SwitchToLeftBnt;
		public Button SwitchToRightBnt;
		public Transform DragonModParent;

		[FieldName("装备按钮")]
		public GameObject EquipObj;
		Image _equipImage;
		Text _equipLvlText;
		Text _equipNameText;
		Image _addEquipImage;
		Text _equipBtnDesc;
		public EquipPanel EquipPanel;

		public Button FoodBt;
		public FoodPanel FoodPanel;

		public PropertyItem HpPro;

		public Button HudongBt;

		public PropertyPanel PropertyPanel;

		public Button RetureBt;

		public Button UninstallBt;
		public BreedUninstallFinish UninstallFinish;
		public BreedMessageBox MessageBox;

		[SerializeField, FieldName("界面名称")]
		Transform _titleTransform;
		Button _changeNameBtn;
		Text _nameText;
		Image _dragonAttrImage;
		Text _equipIndexText;

		/// <summary>
		/// Goes through the CurrentPanelType setter, which re-runs UpdateBgAndTitle so arrows,
		/// title and background follow every panel change.
		/// </summary>
		PanelType _currenPanelType;
		public PanelType CurrentPanelType
		{
			get { return _currenPanelType; }
			set
			{
				_currenPanelType = value;
				UpdateBgAndTitle();
			}
		}

		[SerializeField, FieldName("拼接背景")]
		Transform _bgTransform;
		/// <summary>
		/// Children of _bgTransform in sibling order; UpdateBgAndTitle toggles them by index.
		/// </summary>
		Transform[] _bgchildTransforms;

		void OnDragonClick()
		{
			_dragonAnimator.PlayInteractAnimation();
		}

		/// <summary>
		/// Confirm action of the uninstall box. On Success the server's experience gain is added to
		/// the player and the finish frame shows the dragon's name and icon; on IsFighter a common
		/// message box shows for 2; any other result shows nothing.
		/// </summary>
		async void OnUnInstallDragonClick()
		{
			var player = Player.Instance;
			var result = await player.Dragons.UninstallReq((uint)DragonInfo.Id);
			switch (result.Result)
			{
				case NetMsg.UnInstallDragonResult.Success:
					player.ModifyDataExp((int)result.ExpInc);
					var cfg = DragonCfg.Cont[DragonInfo.CfgId];
					// The config comes from the DragonInfo this window still holds, so the name
					// and icon are those of the dragon just removed.
					UninstallFinish.Display(cfg.Name, _appIconAsset.LoadAsset<Sprite>(cfg.AppIcon));
					break;
				case NetMsg.UnInstallDragonResult.IsFighter:
					await UI.Common.MessageBox.ShowCommon(StringCfgs.Cont.CanNotUnInstallFighter, 2);
					break;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			Instance = this;

			DragonShareCfg = new LazyScriptCfg<DragonShareCfg>();
			DragonCfg = new LazyScriptCfg<DragonCfgs>();
			EquipCfgs = new LazyScriptCfg<EquipCfgs>();
			EquipCostCfgs = new LazyScriptCfg<EquipCostCfgs>();
			CardCfgs = new LazyScriptCfg<CardCfgs>();
			DragonExpCfgs = new LazyScriptCfg<DragonExpCfgs>();
			FoodCfgs = new LazyScriptCfg<FoodCfgs>();
			StringCfgs = new LazyScriptCfg<StringCfg>();
			SkillConfigs = new LazyScriptCfg<SkillCfgs>();
			BreedCfg = new LazyScriptCfg<DragonBreedCfg>();


			DragonShareAsset = new LazyAssetBundle("ui", "dragonshare");
			EquipAsset = new LazyAssetBundle("ui", "equip");
			CardAsset = new LazyAssetBundle("ui", "cardbackground");
			FoodAsset = new LazyAssetBundle("ui", "foodicon");
			_breedAsset = new LazyAssetBundle("ui", "breed");
			_appIconAsset = new LazyAssetBundle("ui", "appicon");
            // Reads BreedCfg.Cont, so BreedCfg must be created above; OnEnable plays the same
            // music name.
            _backgroundMusicAsset = new LazyAssetBundle("voice", BreedCfg.Cont.BackgroundMusic);

			HudongBt.AddListener(OnDragonClick);
			RetureBt.AddListener(FrameStack.Backtrack);
			SwitchToLeftBnt.AddListener(() => OnDragonSwitchClick(-1));
			SwitchToRightBnt.AddListener(() => OnDragonSwitchClick(1));
			UninstallBt.AddListener(OnUninstallClick);
			EquipObj.GetComponent<Button>().AddListener(EquipPanel.Show);

			// Children of EquipObj and _titleTransform are taken by child index, so their sibling
			// order in the prefab must match these numbers.
			_addEquipImage = EquipObj.transform.GetChildComponent<Image>(0);
			_equipImage = EquipObj.transform.GetChildComponent<Image>(1);
			_equipLvlText = EquipObj.transform.GetChildComponent<Text>(2);
			_equipNameText = EquipObj.transform.GetChildComponent<Text>(3);
			_equipBtnDesc = EquipObj.transform.GetChildComponent<Text>(4);

			_changeNameBtn = _titleTransform.GetChildComponent<Button>(0);
			_nameText = _titleTransform.GetChildComponent<Text>(1);
			_dragonAttrImage = _titleTransform.GetChildComponent<Image>(2);
			_equipIndexText = _titleTransform.GetChildComponent<Text>(3);

			// The length fixed here is how many background pieces UpdateBgAndTitle toggles.
			_bgchildTransforms = new Transform[_bgTransform.childCount];
			for (int i = 0; i < _bgTransform.childCount; i++)
			{
				_bgchildTransforms[i] = _bgTransform.GetChild(i);
			}
		}

		/// <summary>
		/// The music starts without waiting, then the method awaits CheckDragonSynchronized, so
		/// DragonInfo, the property panel and Refresh all see synced dragon data.
		/// </summary>
		protected override async void OnEnable()
		{
			base.OnEnable();
            Logic.Instance.AudioManager.PlayNoWait(AudioChannelType.Background, BreedCfg.Cont.BackgroundMusic, true);
            await Player.Instance.Dragons.CheckDragonSynchronized();
			var dragons = Player.Instance.Dragons.DragonDict;
			DragonInfo = dragons[DragonId];
			// DragonInfo is set above as well as in Refresh, so it is already in place when
			// PropertyPanel.Show runs.
			PropertyPanel.Show();
			Refresh();
		}


        protected override void OnDestroy()
		{
			base.OnDestroy();
            DragonShareCfg.Dispose();
            DragonCfg.Dispose();
            EquipCfgs.Dispose();
            EquipCostCfgs.Dispose();
            CardCfgs.Dispose();
            DragonExpCfgs.Dispose();
            FoodCfgs.Dispose();
            StringCfgs.Dispose();
            SkillConfigs.Dispose();
            BreedCfg.Dispose();
            FoodAsset.Dispose();
            _breedAsset.Dispose();
            CardAsset.Dispose();
            EquipAsset.Dispose();
            DragonShareAsset.Dispose();
            // The model bundle stays null if no model was ever loaded.
            _dragonModelAsset?.Dispose();
            _appIconAsset.Dispose();
            _backgroundMusicAsset.Dispose();
			Instance = null;
		}

		public override void OnPause()
		{
			PropertyPanel.Hide();
		}

		public override void OnResume()
		{
			PropertyPanel.Show();
		}

		/// <summary>
		/// The animator is tested with Unity's object bool check, so a model that was never made or
		/// is already destroyed is skipped.
		/// </summary>
		public override void OnBacktrack()
		{
            if (_dragonAnimator)
            {
                Destroy(_dragonAnimator.gameObject);
            }
			LoadScene.Load(LoadScene.MainScene);
		}

		/// <summary>
		/// Re-reads DragonInfo because the arrows may have changed DragonId; the title update runs
		/// last and reads DragonInfo.CfgId.
		/// </summary>
		void Refresh()
		{
			var dragons = Player.Instance.Dragons.DragonDict;
			DragonInfo = dragons[DragonId];

			RefeshDragonSwitchArrow(dragons.Values.ToArray());
            RefreshDragonModel();
			RefreshEquipBox();
		    PropertyPanel.Refresh();
			UpdateBgAndTitle();
		}

		/// <summary>
		/// Arrows follow the position in DragonDict.Values: with 3 dragons, index 0 shows only the
		/// right arrow and index 2 only the left. If DragonId is missing, FindIndex gives -1, which
		/// hides the left arrow and shows the right.
		/// </summary>
		void RefeshDragonSwitchArrow(Dragon[] dragons)
		{
			int index = Array.FindIndex(dragons, e => e.Id == DragonId);
			SwitchToLeftBnt.gameObject.SetActive(index > 0);
			SwitchToRightBnt.gameObject.SetActive(index < dragons.Length - 1);
		}

       
		/// <summary>
		/// Returns early when the new dragon uses the current model name. Otherwise the old model
		/// and bundle are released, a bundle named after the model is opened from "mod", and its
		/// prefab of the same name is instantiated under DragonModParent with scale 1 and the
		/// position and Euler rotation BreedCfg stores for that model.
		/// </summary>
		void RefreshDragonModel()
		{
			var cfg = DragonCfg.Cont[DragonInfo.CfgId];
		    if (_currentModelName == cfg.Model)
		    {
		        return;
		    }
            _currentModelName = cfg.Model;

		    if (_dragonAnimator != null)
		    {
                Destroy(_dragonAnimator.gameObject);
            }

            _dragonModelAsset?.Dispose();
            _dragonModelAsset = new LazyAssetBundle("mod", cfg.Model);
            var dragonBase = Instantiate((_dragonModelAsset.LoadAsset<GameObject>(cfg.Model)));
		    dragonBase.SetActive(true);
            // SetParent keeps the world transform by default, so the local scale, position and
            // rotation are set after it.
            dragonBase.transform.SetParent(DragonModParent);
		    var nameToPos = BreedCfg.Cont[cfg.Model];
            dragonBase.transform.localScale = Vector3.one;
            dragonBase.transform.localPosition = nameToPos.Position;
            dragonBase.transform.localRotation = Quaternion.Euler(nameToPos.Rotation);
		    _dragonAnimator = dragonBase.AddComponent<AnimatorBehaviour>();
		}

		void RefreshEquipBox()
		{
			// An EquipId of 0 means nothing is equipped; the box goes back to its empty state.
			if (DragonInfo.Equip.EquipId == 0)
			{
				_equipImage.gameObject.SetActive(false);
				_equipLvlText.text = _equipNameText.text = string.Empty;
				_addEquipImage.gameObject.SetActive(true);
				_equipBtnDesc.gameObject.SetActive(true);
				return;
			}
			// The config is keyed by the equip's CfgId, while EquipId only tells whether anything
			// is equipped.
			var cfg = EquipCfgs.Cont[(int)DragonInfo.Equip.CfgId];
			_equipImage.sprite = EquipAsset.LoadAsset<Sprite>(cfg.Icon);
            _equipImage.gameObject.SetActive(true);
			_equipLvlText.text = string.Format(StringCfgs.Cont.EquipLv, DragonInfo.Equip.Level);
			_equipNameText.text = cfg.Name;
			_addEquipImage.gameObject.SetActive(false);
			_equipBtnDesc.gameObject.SetActive(false);
		}


		/// <summary>
		/// dir is -1 or +1. Stepping uses the same DragonDict.Values order as
		/// RefeshDragonSwitchArrow, which hides the arrow at each end and so keeps index + dir in
		/// range; e.g. at index 1 of 3, +1 moves to index 2 and the right arrow then hides.
		/// </summary>
		void OnDragonSwitchClick(int dir)
		{
			var dragons = Player.Instance.Dragons.DragonDict.Values.ToArray();
			int index = Array.FindIndex(dragons, e => e.Id == DragonId);
			DragonId = (uint)dragons[index + dir].Id;
			Refresh();
		}

		/// <summary>
		/// A current fighter is refused: the button's second child shows the refusal text for 2
		/// seconds. Otherwise the confirm box opens with the computed count and
		/// OnUnInstallDragonClick as its action.
		/// </summary>
		async void OnUninstallClick()
		{
		    var fightDragonIs = await Player.Instance.Map.GetInfoFightersAsync();
            if (fightDragonIs.Contains(BreedManager.DragonId))
            {
                var uiObj = UninstallBt.transform.GetChild(1).gameObject;
                uiObj.GetChildComponent<Text>(0).text = StringCfgs.Cont.CanNotUnInstallFighter;
                uiObj.SetActive(true);
                await AsyncTools.GetAwaiter(2f); // seconds: an int would count frames
                uiObj.SetActive(false);
            }
            else
            {
                int count = GetUninstallDatas();
                MessageBox.Show(BreedMessageType.Uninstall, count, OnUnInstallDragonClick);
            }
        }

		/// <summary>
		/// Count shown in the uninstall box, from HappyExp: 10 + the truncated square of exp / 5 +
		/// exp / 2 with integer division. E.g. exp 12: 2.4 squared is 5.76, giving 5; 12 / 2 is 6;
		/// total 21.
		/// </summary>
		int GetUninstallDatas()
		{	    
			var exp = DragonInfo.HappyExp;
            return 10 + (int)Math.Pow(exp / 5f, 2) + exp / 2;
		}

		public T GetAsset<T>(string assetName) where T : UnityEngine.Object
		{
			return _breedAsset.LoadAsset<T>(assetName);
		}

		/// <summary>
		/// The arrows stay visible but can only be clicked on the Property panel. Each panel hides
		/// some background pieces by index: Property hides 3; Equipment hides 1, 3, 4 and 6; Food
		/// hides 2, 4, 5 and 7. Property titles with the dragon's config name, the others with a
		/// fixed page name; any other PanelType leaves background and name unchanged.
		/// </summary>
		void UpdateBgAndTitle()
		{
			var str = StringCfgs.Cont;
			SwitchToLeftBnt.interactable = CurrentPanelType == PanelType.Property;
			SwitchToRightBnt.interactable = CurrentPanelType == PanelType.Property;
			_changeNameBtn.gameObject.SetActive(CurrentPanelType == PanelType.Property);
			_dragonAttrImage.gameObject.SetActive(CurrentPanelType == PanelType.Property);
			_equipIndexText.gameObject.SetActive(CurrentPanelType == PanelType.Equipment);
			switch (CurrentPanelType)
			{
				case PanelType.Property:
					for (int i = 0; i < _bgchildTransforms.Length; i++)
					{
						_bgchildTransforms[i].gameObject.SetActive(i != 3);
					}
					_nameText.text = DragonCfg.Cont[DragonInfo.CfgId].Name;
					break;
				case PanelType.Equipment:
					for (int i = 0; i < _bgchildTransforms.Length; i++)
					{
						_bgchildTransforms[i].gameObject.SetActive(i != 1 && i != 3 && i != 4 && i != 6);
					}
					_nameText.text = str.EquipPageName;
					break;
				case PanelType.Food:
					for (int i = 0; i < _bgchildTransforms.Length; i++)
					{
						_bgchildTransforms[i].gameObject.SetActive(i != 2 && i != 4 && i != 5 && i != 7);
					}
					_nameText.text = str.FoodPageName;
					break;
			}
		}
	}
}
