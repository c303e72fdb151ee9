/*
 * Drives one group label button through four states. The private State setter applies the matching
 * sprite and tint, and for the no-data state it also clears the text. OnClick either opens the
 * label selection panel or toggles selection and reports it to MainSetting. Refresh sets label,
 * state and index together, while the bool overload only changes the selected look.
 */
using Auxiliary.Attribute;
using Config.Manager;
using UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Chats
{
    /// <summary>
    /// 群标签
    /// </summary>
    public class GroupLabelItem : MonoBehaviour, Auxiliary.Algorithm.IRecyclable
    {
        /// <summary>
        /// 可选状态
        /// </summary>
        public enum StateType
        {
            NoDate, //没有数据，显示为提示
            Clickable, //可点击状态
            Selected, //已经选中
            UnSelected, //未选中
        }

        private StateType _state;
        private StateType State
        {
            get { return _state; }
            set
            {
                _state = value;
                var img = _button.image;
                var cfg = ChatManager.Instance.ChatCfg.Cont;
                switch (value)
                {
                    case StateType.NoDate:
                        img.sprite = cfg.LabelNoData;
                        img.color = Color.white;
                        // Clearing here overrides any label passed to Refresh, because Refresh
                        // assigns the text before the state.
                        _labelText.text = string.Empty;
                        break;
                    case StateType.UnSelected:
                        img.sprite = cfg.LabelHasData;
                        img.color = Color.white;
                        break;
                    case StateType.Clickable:
                    case StateType.Selected:
                        img.sprite = cfg.LabelHasData;
                        img.color = Color.green;
                        break;
                    default: break;
                }
            }
        }
        private int _lableIndex;
        private Button _button;
        private Text _labelText;
        private MainSetting _mainSetting;
        public GroupLabelItem Initialize(MainSetting mainSetting)
        {
            _mainSetting = mainSetting;
            _button = GetComponent<Button>();
            _labelText = GetComponentInChildren<Text>();
            _button.onClick.AddListener(OnClick);
            return this;
        }

        /// <summary>
        /// index defaults to -1, and OnClick passes that value on to OnLabelClick if the item was
        /// never given an index.
        /// </summary>
        public void Refresh(string label, StateType type,int index = -1)
        {
            _labelText.text = label;
            State = type;
            _lableIndex = index;
        }
        /// <summary>
        /// Only the look changes here; unlike a click it does not call OnLabelClick, so MainSetting
        /// is not notified.
        /// </summary>
        public void Refresh(bool isSelected)
        {
            State = isSelected ? StateType.Selected : StateType.UnSelected;
        }
        private void OnClick()
        {
            switch (State)
            {
                //没有数据，点击后如果在ClickAble状态直接切换到标签选择界面。
                case StateType.NoDate:
                    // NoDate and Clickable behave the same on click: both open the label selection
                    // panel and leave the state unchanged.
                    _mainSetting.ShowLabelSelectPanel.Invoke();
                    break;
                case StateType.Clickable:
                    _mainSetting.ShowLabelSelectPanel.Invoke();
                    break;
                //可选状态，点击后切换到Selected状态
                case StateType.UnSelected:
                    // The visuals switch before OnLabelClick runs, and the stored index together
                    // with the new selection is what MainSetting receives.
                    State = StateType.Selected;
                    _mainSetting.OnLabelClick(_lableIndex, true);
                    break;
                //已经选中，点击后变为不选中状态
                case StateType.Selected:
                    State = StateType.UnSelected;
                    _mainSetting.OnLabelClick(_lableIndex, false);
                    break;
                default: break;
            }
        }
        /// <summary>
        /// 销毁
        /// </summary>
        public void Dispose()
        {
            Destroy(gameObject);
        }

        public void Recycle()
        {
            this.gameObject.SetActive(false);
            this.transform.SetParent(null, false);
        }
    }
}
