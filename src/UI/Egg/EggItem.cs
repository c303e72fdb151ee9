/*
 * Drives one egg card in the egg list, showing the egg's icon, name, description, sell price and
 * DNA slots, and switching its action buttons among three states. Display stores the EggInfo and
 * calls Refresh, which ends in RefreshButtonState. That method picks a state from the egg's config
 * id and Analyzed flag, and setting Type reapplies buttons and icons through ChangeEggButtonType.
 * Button clicks go to EggManager, which calls back into PlayIdentifyFrameAnimation to advance the
 * visuals, while OnAnalysisAnimationStop, when called, shows the flash sweep and recomputes the
 * state. Initialize must run once before Display, because it wires the buttons and finds the child
 * widgets that Refresh writes to.
 */
using System;
using Auxiliary.Algorithm;
using Config.Manager;
using Config.Script;
using Config.Untils;
using Newtonsoft.Json.Linq;
using NetMsg;
using UI.Common;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Button = UnityEngine.UI.Button;
using UnityEngine;
using Extensions;
using Logics.Players;
using UI.Install;
using UI.Widgets;
using DG.Tweening;

namespace UI.Egg
{
    public class EggItem : UnityEngine.UI.Selectable, IRecyclable, IDisposable
    {
        /// <summary>
        /// DNA翻转过度的时间值
        /// </summary>
        public float DNARollTime;

        public UnityEngine.UI.Image EggIcon;
        public UnityEngine.UI.Image PropertyIcon;
        public UnityEngine.UI.Text NameText;
        public UnityEngine.UI.Text DescribeText;

        public FrameAnimation IdentifyFrameAnimation;
        public FrameAnimation DNARollEffectFrame;

        public GameObject PropertyIconList;
        public GameObject FlashBg;

        /// <summary>
        /// One image per possible DNA slot; the array must be at least as long as any egg's slot
        /// list, because DisplayDnaIconList indexes it by slot position.
        /// </summary>
        public UnityEngine.UI.Image[] DNAs;

        [UnityEngine.HeaderAttribute("按钮")]
        public GameObject ButtonPanel;

        public UnityEngine.UI.Button IdentifyBt;
        public UnityEngine.UI.Button HatchBt;
        public UnityEngine.UI.Button SellBt;

        private UnityEngine.UI.Text _identifyBtName;

        private UnityEngine.UI.Text _identifyCost;

        private UnityEngine.UI.Image _expendIcon;
        private UnityEngine.UI.Image _identifyBg;

        /// <summary>
        /// DNA间隔
        /// </summary>
        public float DNAItemWight;

        // 出售按钮上得值
        private UnityEngine.UI.Text _getGoldCountText;

        // 鉴定过程的光圈特效
        private UnityEngine.UI.Image _dnaRollEffect;

        /// <summary>
        /// Looping fade tween for the DNA roll ring; ShowDnaRoll and HideDnaRoll replace it in
        /// turn, and it is paused when the item is disabled or identification ends.
        /// </summary>
        private DG.Tweening.Tweener _dnaRollTween;
        private EggStateType _type;
        /// <summary>
        /// Read through EggManager.Instance on every access, so it only works while the manager
        /// window exists.
        /// </summary>
        private StringCfg _strCfg
        {
            get { return EggManager.Instance.StrCfgs.Cont;}
        }

        public EggInfo EggInfo { get; private set; }

        public EggStateType Type
        {
            get { return _type; }
            // Every assignment, even of the same value, reapplies the layout through
            // ChangeEggButtonType; _type is stored first so that method and DisplayDnaIconList see
            // the new state.
            set
            {
                _type = value;
                ChangeEggButtonType();
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize()
        {
            hideFlags = HideFlags.DontSave;
            // The identify button is taken from ButtonPanel's first child, replacing any Inspector
            // value; its children 0, 1 and 2 are expected to be the label, cost icon and cost
            // text.
            IdentifyBt = ButtonPanel.GetChildComponent<Button>(0);
            _identifyBg = IdentifyBt.GetComponent<UnityEngine.UI.Image>();

            _identifyBtName = _identifyBg.GetChildComponent<UnityEngine.UI.Text>(0);
            _expendIcon = _identifyBg.GetChildComponent<UnityEngine.UI.Image>(1);
            _identifyCost = _identifyBg.GetChildComponent<UnityEngine.UI.Text>(2);

            _dnaRollEffect = DNARollEffectFrame.GetComponent<UnityEngine.UI.Image>();

            var eggManager = EggManager.Instance;
            // The lambdas capture this item, so EggManager knows which egg each click is for.
            IdentifyBt.onClick.AddListener(() => { eggManager.OnIdentifyClick(this); });
            HatchBt.onClick.AddListener(() => { eggManager.OnHatchClick(this); });
            SellBt.onClick.AddListener(() => { eggManager.OnSellClick(this); });
            // On the sell button, the third child shows the sell price and the second child the
            // gold icon.
            _getGoldCountText = SellBt.GetChildComponent<UnityEngine.UI.Text>(2);
            SellBt.GetChildComponent<UnityEngine.UI.Image>(1).sprite = eggManager.MoneyCfg.Cont.Gold;

        }


        protected override void OnDisable()
        {
            base.OnDisable();
            // Pausing keeps the tween object; ShowDnaRoll later kills it and starts a new one,
            // because a paused tween does not count as playing.
            _dnaRollTween?.Pause();
        }

        /// <summary>
        /// 当操作该UI时功能列表自动打开
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnSelect(UnityEngine.EventSystems.BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ButtonPanel.SetActive(true);
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            GameObject target = eventData.pointerCurrentRaycast.gameObject;
            // Releasing the pointer over another object clicks its Button directly, so a press on
            // the card released over an action button in the opened panel still triggers that
            // action; releasing over the card itself does nothing here.
            if(target != null && target != gameObject)
            target.GetComponent<Button>()?.onClick.Invoke();
        }

        /// <summary>
        /// 当不操作该UI时功能列表关闭
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnDeselect(UnityEngine.EventSystems.BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            ButtonPanel.SetActive(false);
        }

        /// <summary>
        /// 根据提供的EggInfo数据填充卡牌
        /// </summary>
        /// <param name="eggInfo"></param>
        public void Display(EggInfo eggInfo)
        {
            EggInfo = eggInfo;
            Refresh();
        }

        /// <summary>
        /// 播放鉴定龙蛋时的动画
        /// </summary>
        public void PlayIdentifyFrameAnimation()
        {
            IdentifyFrameAnimation.gameObject.SetActive(true);
            // When the identify frames finish, the item is set to Analysis and redrawn; Refresh
            // then recomputes the state from EggInfo, so the final state depends on that data
            // rather than on this assignment.
            IdentifyFrameAnimation.Play(() =>
            {
                Type = EggStateType.Analysis;
                IdentifyFrameAnimation.gameObject.SetActive(false);
                DNARollEffectFrame.gameObject.SetActive(false);
                _dnaRollTween?.Pause();
                Refresh();
            });
        }

        /// <summary>
        /// 鉴定动画播放结束后，逐个播放DNA获得的动画
        /// </summary>
        public void OnAnalysisAnimationStop()
        {
            _dnaRollTween?.Pause();
            DNARollEffectFrame.gameObject.SetActive(false);
            DNARollEffectFrame.Pause();
            PropertyIconList.SetActive(true);
            FlashBg.SetActive(true);
            var flash = FlashBg.transform.GetChild(0).GetComponent<RectTransform>();
            // The flash bar moves one DNAItemWight per slot at 0.3 s per slot: with 4 slots it
            // slides to 4 × DNAItemWight over 1.2 s, then hides and snaps back to zero for the
            // next run.
            flash.DOAnchorPosX(EggInfo.Slot.Count * DNAItemWight, EggInfo.Slot.Count * 0.3f).OnComplete(() =>
            {
                FlashBg.gameObject.SetActive(false);
                flash.anchoredPosition = Vector2.zero;
            });

            // Recomputes the state from EggInfo, which redraws the DNA icons to match the analysed
            // egg.
            RefreshButtonState();
        }

        private void ShowDnaRoll()
        {
            // This guard keeps repeated entries into the Identify state from restarting a running
            // cycle.
            if (_dnaRollTween != null && _dnaRollTween.IsPlaying()) return;
            _dnaRollTween?.Kill();
            // Fades the ring to 10% alpha over DNARollTime; HideDnaRoll then fades it back to full
            // over half that time and calls ShowDnaRoll again, looping until paused or killed.
            // SetAutoKill(false) keeps a finished tween valid so IsPlaying can still be queried.
            _dnaRollTween = _dnaRollEffect.DOFade(0.1f, DNARollTime).SetEase(Ease.Linear).SetAutoKill(false).OnComplete(HideDnaRoll);
        }

        private void HideDnaRoll()
        {
            _dnaRollTween?.Kill();
            _dnaRollTween = _dnaRollEffect.DOFade(1f, DNARollTime / 2).SetEase(Ease.Linear).SetAutoKill(false).OnComplete(ShowDnaRoll);
        }

        /// <summary>
        /// 刷新单个卡牌
        /// </summary>
        private void ChangeEggButtonType()
        {
            var eggMgr = EggManager.Instance;
            var eggCfg = eggMgr.GetEggConfig((int)EggInfo.CfgId);

            // Identify shows only the identify button, priced in gold, with the fading ring.
            // Analysis reuses that button for diamond analysis, adds hatch, and shows placeholder
            // DNA icons. None shows only hatch, with the real DNA icons.
            switch (_type)
            {
                case EggStateType.Identify:
                    IdentifyBt.gameObject.SetActive(true);
                    HatchBt.gameObject.SetActive(false);
                    PropertyIconList.SetActive(false);
                    DNARollEffectFrame.gameObject.SetActive(true);
                    ShowDnaRoll();
                    _expendIcon.sprite = eggMgr.MoneyCfg.Cont.Gold;
                    _identifyBtName.text = _strCfg.Identify;
                    _identifyCost.text = eggCfg.IdentifyGold.ToString();
                    break;
                case EggStateType.Analysis:
                    DNARollEffectFrame.gameObject.SetActive(false);
                    IdentifyBt.gameObject.SetActive(true);
                    HatchBt.gameObject.SetActive(true);
                    _expendIcon.sprite = eggMgr.MoneyCfg.Cont.Diamond;
                    _identifyBtName.text = _strCfg.EggAnalysis;
                    _identifyCost.text = eggCfg.AnalyzeDiamond.ToString();
                    DisplayDnaIconList();
                    PropertyIcon.sprite = eggMgr.GetPropertySprite(eggCfg.EggType);

                    break;
                case EggStateType.None:
                    DNARollEffectFrame.gameObject.SetActive(false);
                    IdentifyBt.gameObject.SetActive(false);
                    HatchBt.gameObject.SetActive(true);

                    DisplayDnaIconList();

                    break;
            }
        }

        private void DisplayDnaIconList()
        {
            PropertyIconList.SetActive(true);
            var slot = EggInfo.Slot;
            var eggManager = EggManager.Instance;
            int i = 0;
            for (; i < slot.Count; i++)
            {
                // Real DNA types appear only in the None state; otherwise each slot shows the
                // Undefined icon. Example: 3 slots with 5 images fills and shows images 0 to 2 and
                // hides images 3 and 4.
                DNAs[i].sprite = eggManager.SearchDnaIcon(Type == EggStateType.None ? slot[i] : EggType.Undefined);
                DNAs[i].gameObject.SetActive(true);
            }
            for (; i < DNAs.Length; i++)
            {
                DNAs[i].gameObject.SetActive(false);
            }
        }

        public void Refresh()
        {
            var eggManager = EggManager.Instance;
            // CfgId is narrowed to int for the config lookup.
            int eggId = (int)EggInfo.CfgId;
            var eggCfg = eggManager.GetEggConfig(eggId);
            EggIcon.sprite = eggManager.GetEggSprite(eggCfg.Icon);
            NameText.text = eggCfg.Name;
            DescribeText.text = eggCfg.Describe;
            _getGoldCountText.text = eggCfg.SellGold.ToString();
            RefreshIdentify();
        }

        public void RefreshIdentify()
        {
            var eggManager = EggManager.Instance;
            int eggId = (int)EggInfo.CfgId;
            var eggCfg = eggManager.GetEggConfig(eggId);
            // Config id 1 hides the property icon; any other id shows the icon for its egg type.
            if (eggId == 1)
            {
                PropertyIcon.gameObject.SetActive(false);
            }
            else
            {
                PropertyIcon.gameObject.SetActive(true);
                PropertyIcon.sprite = eggManager.GetPropertySprite(eggCfg.EggType);
            }

            RefreshButtonState();
        }

        public void RefreshButtonState()
        {
            // Priority: an undefined config id means the egg is not yet identified; otherwise the
            // Analyzed flag chooses between fully analysed (None) and awaiting analysis.
            if (EggInfo.CfgId == EggCfgs.UndefinedCfgId)
            {
                Type = EggStateType.Identify;
            }
            else if (EggInfo.Analyzed)
            {
                Type = EggStateType.None;
            }
            else
            {
                Type = EggStateType.Analysis;
            }
        }

        /// <summary>
        /// 销毁自身
        /// </summary>
        public void Dispose()
        {
            // Destroys the whole GameObject, not just this component.
            GameObject.Destroy(gameObject);
        }

        public void Recycle()
        {
            gameObject.SetActive(false);
            // Detaching takes the item out of the scroll grid's layout, and closing the panel
            // makes a reused item start collapsed.
            transform.SetParent(null, false);
            ButtonPanel.SetActive(false);
        }
    }
}
