/*
 * A modal box with two layouts: a surrender prompt with give-up and cancel buttons, and tutorial
 * messages with a demo object and a single confirm button. _lastShowType remembers which layout is
 * set, so repeated shows rebuild only what changes. While shown it sets FrameStack.BlockBacktrack,
 * and Hide destroys any demo object and runs the callback passed to the tutorial Display.
 */
using System;
using System.Text.RegularExpressions;
using Auxiliary.Attribute;
using Auxiliary.Utils;
using Config.Script;
using Extensions;
using Logics.Players;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace UI.CardBattle
{
    public class MessagePanel: Widget
    {
        private enum ShowType
        {
            Exit,
            Tuto
        }
        
        [SerializeField, FieldName("提示框")]    private Transform           _msgBox;
        [SerializeField,FieldName("标题框")]    private RectTransform       _titleBkgRect;
        [SerializeField,FieldName("标题")]      private Text                _title;
        [SerializeField,FieldName("内部文本")]  private Text                _innerText;
        [SerializeField,FieldName("认输框按钮组")]private Transform          _buttons;
        [SerializeField,FieldName("确认按钮")]  private Button              _confirmBtn;

        private CardBattle          _manager;
        private Button              _giveUpButton,
                                    _cancelButton;
        private GameObject          _demoItem;
        private CardBattleCfg.TutoMsgBoxCfg[]
                                    _tutoMsgBoxCfgs;
        private Action              _action;
        private const int           _siblingIndex = 1;
        private const float         _titleWidthExit = 300,
                                    _titleWidthTip = 420;
        private ShowType            _lastShowType;

        protected override void Awake()
        {
            base.Awake();
            _manager = CardBattle.Instance;
            _tutoMsgBoxCfgs = _manager.CardBatCfg.Cont.TutoMsgBoxCfgs;
            // The give-up and cancel buttons are the first and second children of _buttons.
            _giveUpButton = _buttons.GetChildComponent<Button>(0);
            _cancelButton = _buttons.GetChildComponent<Button>(1);
            // -1 matches neither mode, so the first Display of either kind builds its layout.
            _lastShowType = (ShowType) (-1);
            
            _cancelButton.AddListener(Hide);
            _giveUpButton.AddListener(OnGiveUpClick);
            // Confirm only hides, and Hide runs the tutorial callback.
            _confirmBtn.AddListener(Hide);
        }

        public override void Show()
        {
            base.Show();
            FrameStack.BlockBacktrack = true;
            // Clears the callback from the previous show; the tutorial Display sets its own
            // callback after calling Show.
            _action = null;
        }

        public override void Hide()
        {
            base.Hide();
            FrameStack.BlockBacktrack = false;
            if(_demoItem != null)
                Destroy(_demoItem);
            // The callback runs after the demo object has been destroyed.
            _action?.Invoke();
        }

        public void Display()
        {
            Show();
            // The exit texts and layout never change, so once set they stay until a tutorial
            // message changes them.
            if(_lastShowType == ShowType.Exit)
                return;
            _lastShowType = ShowType.Exit;
            
            var strCfg = _manager.StrCfg.Cont;
            _title.text = strCfg.CardExitTitle;
            _titleBkgRect.sizeDelta = new Vector2(_titleWidthExit,_titleBkgRect.sizeDelta.y);
            _innerText.text = strCfg.CardSurrenderDes;
            _innerText.alignment = TextAnchor.MiddleCenter;
            _innerText.gameObject.SetActive(true);
            _buttons.gameObject.SetActive(true);
            _confirmBtn.gameObject.SetActive(false);
            SetTextRectWidth(_innerText);
        }
        
        public void Display(int msgIndex, Action action)
        {
           
            Show();
            _action = action;
            var msgCfg = _manager.CardBatCfg.Cont.TutoMsgBoxCfgs[msgIndex];
            _title.text = msgCfg.Title;
            var demoAsset = _manager.GetTutoAsset<GameObject>(msgCfg.DemoItem);
            _demoItem = Instantiate(demoAsset, _msgBox, false);
            // Index 1 places the demo just after the box's first child.
            _demoItem.transform.SetSiblingIndex(_siblingIndex);
            // An empty description hides the text and skips measuring it.
            if (msgCfg.InnerDesc == string.Empty)
            {
                _innerText.gameObject.SetActive(false);
            }
            else
            {
                _innerText.text = msgCfg.InnerDesc;
                _innerText.gameObject.SetActive(true);
                SetTextRectWidth(_innerText);
            }

            // Title, demo and text change with each message, but alignment, title width and
            // buttons depend only on the mode, so they are skipped when the mode is unchanged.
            if(_lastShowType == ShowType.Tuto)
                return;
            _lastShowType = ShowType.Tuto;
            _innerText.alignment = TextAnchor.MiddleLeft;
            _titleBkgRect.sizeDelta = new Vector2(_titleWidthTip,_titleBkgRect.sizeDelta.y);
            _buttons.gameObject.SetActive(false);
            _confirmBtn.gameObject.SetActive(true);
        }

        private void OnGiveUpClick()
        {
            // Surrender is sent first. Hide then runs no callback, because Display() cleared it
            // through Show. The hint comes last.
            Player.Instance.Card.Surrender();
            Hide();
            _manager.ShowSurrenderHint(FighterType.Player, true);
        }

        private void SetTextRectWidth(Text text)
        {
            float width  = 0;
            float height = 0;
            var rect = text.rectTransform;
            // The text is measured with the pattern's matches removed, at the rect's current
            // width.
            var cleanStr = Regex.Replace(text.text, @"<[/?color[=#[\w\d]+]?>", string.Empty);
            TextHelper.CalculateSize(text.font, text.fontSize, text.fontStyle,
                cleanStr, rect.sizeDelta.x, 0, ref width, ref height);
            // Keeps the width and sets the height to the measured value.
            rect.sizeDelta = new Vector2(rect.sizeDelta.x,height);
        }
    }
}//end of namespace UI.CardBattle
