/*
 * Shows the end-of-fight result screen. The static Play instantiates the prefab and calls
 * PlayAnimation. PlayAnimation colours the screen for a win or a loss, fills the reward panel on a
 * win, and builds one DOTween sequence: the background halves open, the logo pieces move, the name
 * and result texts slide in, and the continue button scales up. Awake has to run first, because it
 * caches the child Text and Image components and creates the lazy loaders that the reward panel
 * reads. Clicking continue closes the screen and destroys the object, and OnDestroy then disposes
 * every loader and leaves for the map or the home page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Auxiliary.Attribute;
using Config.Manager;
using Config.Script;
using Config.Untils;
using DG.Tweening;
using Extensions;
using NetMsg;
using Logics.Players;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Fight
{
    public class FightResultAnimation : MonoBehaviour
    {
        //主背景部分
        [SerializeField][FieldName("主背景")] private Image _imgMainBkg;
        /// <summary>
        /// UpdateResultUi picks between these colours. The win text colour goes to both the name
        /// text and the result text, and a loss uses white for both.
        /// </summary>
        [SerializeField][FieldName("胜利背景颜色")] private Color _mainColorWin;
        [SerializeField][FieldName("失败背景颜色")] private Color _mainColorLose;
        [SerializeField][FieldName("胜利文字颜色")] private Color _textColorWin;

        /// <summary>
        /// These are assigned in the inspector. ImgBgLeft and ImgBgRight are the two background
        /// halves that slide apart at the start and off screen on continue, and ImgBai through
        /// ImgOnePercent are the logo pieces that the win or loss branch moves or rotates.
        /// </summary>
        public RectTransform ImgBgLeft;
        public RectTransform ImgBgRight;
        public RectTransform ImgBai;
        public RectTransform ImgFen;
        public RectTransform ImgZhi;
        public RectTransform ImgYi;
        public RectTransform ImgOnePercent;
        public RectTransform ObjLogoNumber;
        public RectTransform ObjLogoChinese;
        public Button ButtonContinue;
        public AnimationCurve AnimCurve4Tip;
        public AnimationCurve AnimCurve4LogoNumber;
        public RectTransform ObjTip;
        public RectTransform ObjAward;
        public Image ImgMaskBg;
        /// <summary>
        /// 标题动画的品质设定参数.
        /// </summary>
        private Ease _animLogoEase = Ease.InQuart;
        /// <summary>
        /// 动画参数.
        /// </summary>
        private const float _animDura01 = 0.1f;
        /// <summary>
        /// Durations in seconds that also serve as absolute start times inside the sequence: 0.3
        /// for the background split, 0.5 for the loss rotations and 0.7 for the text slide-in.
        /// </summary>
        private const float _animDura03 = 0.3f;
        private const float _animDura05 = 0.5f;
        private const float _animDura07 = 0.7f;
        /// <summary>
        /// 战斗提示时间.
        /// </summary>
        private float _animTipDura = 1;

        ///<summary>
        /// 玩家ID面板.
        /// </summary>
        private Text _textID;
        /// <summary>
        /// The second child Text of ObjTip, which shows the fight config's success or failure
        /// message.
        /// </summary>
        private Text _textIsSucc;

        [Header("奖励面板")] 
        public Image GoldImage;
        public Text GoldText;
        public Image ExpImg;
        public Text ExpText;

        [Header("额外奖励")] 
        public GameObject ExtraPanel;
        public Image ExtraRewardImg;
        public Text ExtraRawradText;
        public GameObject EggFullImg;
        public GameObject EggFullTip;
        
        /// <summary>
        /// Every lazy loader is added here so OnDestroy can dispose it, including the egg or food
        /// loaders that RefreshRewardPanel creates per reward.
        /// </summary>
        private List<IDisposable> _assetLoad;
        private LazyScriptCfg<MoneyCfg> _moneyCfg;
        private LazyAssetBundle _dragonHeadAsset;

        /// <summary>
        /// The Image components of the logo RectTransforms, cached in Awake so UpdateResultUi can
        /// recolour them.
        /// </summary>
        private Image _imgBai;
        private Image _imgFen;
        private Image _imgZhi;
        private Image _imgYi;
        private Image _imgOnePercent;
        private void Awake()
        {
            // ObjTip's children are read by index, with child 0 holding the player name and child
            // 1 the result text, so reordering them in the prefab would swap the two.
            _textID = ObjTip.GetChildComponent<Text>(0);
            _textID.text = Player.Instance.Name;
            _textIsSucc = ObjTip.GetChildComponent<Text>(1);
            _imgBai = ImgBai.GetComponent<Image>();
            _imgFen = ImgFen.GetComponent<Image>();
            _imgZhi = ImgZhi.GetComponent<Image>();
            _imgYi = ImgYi.GetComponent<Image>();
            _imgOnePercent = ImgOnePercent.GetComponent<Image>();
            _assetLoad = new List<IDisposable>();
            _moneyCfg = new LazyScriptCfg<MoneyCfg>();
            _dragonHeadAsset = new LazyAssetBundle("ui","dragonlittlehead");
            _assetLoad.Add(_moneyCfg);
            _assetLoad.Add(_dragonHeadAsset);
            // The gold icon is set from the money config even for a loss, where the reward panel
            // is not refreshed.
            GoldImage.sprite = _moneyCfg.Cont.Gold;
            ButtonContinue.onClick.AddListener(ButtonContinueClick); 
        }

        /// <summary>
        /// Entry point. It instantiates the prefab named FightResultAnimation from the manager's UI
        /// bundle under the loader canvas, keeping its local layout, and moves it last among its
        /// siblings so it draws on top of the other canvas children.
        /// </summary>
        public static void Play(FightManager manager, bool isWin,bool isEggFull=false) {
            var go = Instantiate(manager.UiAsset.LoadAsset<GameObject>("FightResultAnimation"), Loader.Instance.Canvas, false);
            go.transform.SetAsLastSibling();
            var uiResult = go.GetComponent<FightResultAnimation>();
            uiResult.PlayAnimation(manager,isWin, isEggFull);
        }


        ///<summary>
        /// 核心动画.
        ///</summary >
        private void PlayAnimation(FightManager manager,bool isWin,bool isEggFull) {
            UpdateResultUi(isWin);
            // Rewards are filled only for a win, and on a loss the award panel keeps its prefab
            // values.
            if (isWin) RefreshRewardPanel(manager,isEggFull);
            var seq = DOTween.Sequence();
            // Both halves slide out together over 0.3 s from time 0. Later steps are placed either
            // by Append, after everything so far, or by Insert at an absolute time.
            seq.Insert(0,ImgBgLeft.DOAnchorPosX(-1000,_animDura03))
                .Insert(0,ImgBgRight.DOAnchorPosX(1000,_animDura03));
            
            if (isWin)
            {
                _textIsSucc.text = manager.FightCfg.Cont.SuccessMessage;
                // For a win, the three logo pieces move into place one after another, 0.1 s each
                // with InQuart, starting after the 0.3 s split and ending at 0.6 s. The number
                // logo then scales to 1 along AnimCurve4LogoNumber and ends at 1.1 s.
                seq.Append(ImgBai.DOAnchorPos(new Vector2(-578,348), _animDura01).SetEase(_animLogoEase))
                   .Append(ImgFen.DOAnchorPos(new Vector2(-420,350),_animDura01).SetEase(_animLogoEase))
                   .Append(ImgZhi.DOAnchorPos(new Vector2(-591,181), _animDura01).SetEase(_animLogoEase))
                   .Append(ObjLogoNumber.DOScale(new Vector3(1,1,1), _animDura05).SetEase(AnimCurve4LogoNumber));
            } else {
                _textIsSucc.text = manager.FightCfg.Cont.FailedMessage;
                // For a loss, both logos start almost invisible and every piece is snapped
                // straight to its spot, using the same targets the win branch tweens to, plus
                // ImgYi and ImgOnePercent.
                ObjLogoChinese.localScale = new Vector3(.001f,.001f,1f);
                ObjLogoNumber.localScale = new Vector3(.001f,.001f,1f);
                ImgBai.anchoredPosition = new Vector2(-578,348);
                ImgFen.anchoredPosition = new Vector2(-420,350);
                ImgZhi.anchoredPosition = new Vector2(-591,181);
                ImgYi.anchoredPosition = new Vector2(-457,231);
                ImgOnePercent.anchoredPosition = new Vector2(-370,221);
                // At 0.3 s both logos reach full scale in 0.1 s. At 0.5 s the pieces tilt by
                // relative angles over 0.3 s and ImgZhi also drops 50 units, so the final pose
                // depends on the rotation the prefab starts with.
                seq.Insert(_animDura03, ObjLogoChinese.DOScale(new Vector3(1, 1, 1), _animDura01))
                   .Insert(_animDura03, ObjLogoNumber.DOScale(new Vector3(1, 1, 1),_animDura01))
                   .Insert(_animDura05,ImgBai.DOLocalRotate(new Vector3(0,0,30),_animDura03).SetRelative())
                   .Insert(_animDura05,ImgFen.DOLocalRotate(new Vector3(0,0,-20),_animDura03).SetRelative())
                   .Insert(_animDura05,ImgZhi.DOLocalRotate(new Vector3(0,0,30),_animDura03).SetRelative())
                   .Insert(_animDura05,ImgZhi.DOAnchorPosY(-50,_animDura01).SetRelative())
                   .Insert(_animDura05,ImgYi.DOLocalRotate(new Vector3(0,0,30),_animDura03).SetRelative())
                   .Insert(_animDura05,ImgOnePercent.DOLocalRotate(new Vector3(0,0,-20),_animDura03).SetRelative());
            }
            // The name and result texts slide in from 0.7 s for _animTipDura (1 s) along
            // AnimCurve4Tip, ending at 1.7 s.
            seq.Insert(_animDura07,_textID.rectTransform.DOAnchorPosX(-150,_animTipDura).SetEase(AnimCurve4Tip))
               .Insert(_animDura07,_textIsSucc.rectTransform.DOAnchorPosX(-140,_animTipDura).SetEase(AnimCurve4Tip));
            //填充奖励
            if (isWin)
                seq.Insert(_animTipDura+_animDura03,ObjAward.GetComponent<Image>().DOFillAmount(1,_animDura03));
            // On a win the award image fills from 1.3 s (1 + 0.3). The continue button scales to 1
            // from 1.6 s (1 + 0.6), before the text slide ends, starting from whatever scale the
            // prefab gives it.
            seq.Insert(_animTipDura + 0.6f, ButtonContinue.GetComponent<RectTransform>().DOScale(1, _animDura03))
               .PlayForward();
        }
        
        ///<summary>
        /// 按钮动画.
        ///</summary >
        private void ButtonContinueClick() {
            // Both halves fly out to ±1800 with InBack over 0.3 s, and then the mask fades to
            // opaque over the next 0.3 s. The object is destroyed only when the sequence
            // completes, and that destruction runs OnDestroy.
            DOTween.Sequence()
               .Insert(0,ImgBgLeft.DOAnchorPosX(-1800,_animDura03).SetEase(Ease.InBack))
               .Insert(0,ImgBgRight.DOAnchorPosX(1800,_animDura03).SetEase(Ease.InBack))
               .Insert(_animDura03,ImgMaskBg.DOFade(1,_animDura03))
               .OnComplete(()=>
                {
                    Destroy(gameObject);
                });
        }

        /// <summary>
        /// Fills the gold, experience and extra texts from manager.Reward. The experience icon
        /// comes from the centre fighter: its config id selects a RewardIcon name in the dragon
        /// configs, which is loaded from the dragonlittlehead bundle.
        /// </summary>
        private void RefreshRewardPanel(FightManager manager, bool isEggFull) {
            var reward = manager.Reward;
            GoldText.text = $"+{reward.Gold}";
            ExpText.text = $"+{reward.Exp}";
            ExtraRawradText.text = $"+{reward.Extra.Number}";
            var fighter = Player.Instance.Map.GetFighter(FighterPos.Centre);
            var iconName = manager.DragonCfgs.Cont[fighter.CfgId].RewardIcon;
            ExpImg.sprite = _dragonHeadAsset.LoadAsset<Sprite>(iconName);
            // None hides the extra panel and Diamond uses the money config icon. Egg and Food each
            // create a config loader and a bundle loader, register both for disposal, and load the
            // icon named by the config entry at reward.Extra.Param. Any other type leaves the
            // panel as the prefab has it.
            switch (reward.Extra.Type) {
                case MonsterExtraRawardType.None:
                    ExtraPanel.gameObject.SetActive(false);
                    break;
                case MonsterExtraRawardType.Diamond:
                    ExtraRewardImg.sprite = _moneyCfg.Cont.Diamond;
                    break;
                case MonsterExtraRawardType.Egg:
                    var eggCfg = new LazyScriptCfg<EggCfgs>();
                    _assetLoad.Add(eggCfg);
                    var eggIcon = eggCfg.Cont[reward.Extra.Param].Icon;
                    var eggAsset = new LazyAssetBundle("ui", "eggicon");
                    ExtraRewardImg.sprite = eggAsset.LoadAsset<Sprite>(eggIcon);
                    _assetLoad.Add(eggAsset);
                    // When the egg slot is full, the full marker and its tip are shown in place of
                    // the count text.
                    EggFullImg.SetActive(isEggFull);
                    EggFullTip.SetActive(isEggFull);
                    ExtraRawradText.gameObject.SetActive(!isEggFull);
                    break;
                case MonsterExtraRawardType.Food:
                    var foodCfg = new LazyScriptCfg<FoodCfgs>();
                    _assetLoad.Add(foodCfg);
                    var foodIcon = foodCfg.Cont[reward.Extra.Param].Icon;
                    var foodAsset = new LazyAssetBundle("ui", "foodicon");
                    ExtraRewardImg.sprite = foodAsset.LoadAsset<Sprite>(foodIcon);
                    _assetLoad.Add(foodAsset);
                    break;
            }
        }

        /// <summary>
        /// Loaders are disposed first and navigation follows. The home page is chosen only at the
        /// SecondCall guide step, and every other step returns to the map.
        /// </summary>
        private void OnDestroy() {
            _assetLoad.ForEach(e => e.Dispose());
            var manager = Loader.Instance.Manager;
            if (Player.Instance.GuideProcess != PlayerGuideFlag.SecondCall)
            {
                manager.ReturnToMapPlugin();
            }
            else
            {
                manager.ReturnToHomePage();
            }
        }

        /// <summary>
        /// A win shows white logo pieces on the win background with win-coloured texts, and a loss
        /// shows black pieces with white texts.
        /// </summary>
        private void UpdateResultUi(bool isWin)
        {
            _imgMainBkg.color = isWin ? _mainColorWin : _mainColorLose;
            _imgBai.color = isWin?Color.white:Color.black;
            _imgFen.color = isWin?Color.white:Color.black;
            _imgZhi.color = isWin?Color.white:Color.black;
            _imgYi.color = isWin?Color.white:Color.black;
            _imgOnePercent.color = isWin?Color.white:Color.black;
            _textID.color = isWin ? _textColorWin : Color.white;
            _textIsSucc.color = isWin ? _textColorWin : Color.white;
        }
    }
}
