/*
 * Shows a short tip anchored to a given transform and hides it after a set time. ShowMessage
 * measures the text, sizes the box to fit with padding, reparents it, shows it, and schedules its
 * deactivation on the UI timer.
 */
using Auxiliary.Utils;
using Logics.Auxiliary.TimeUtils;
using UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Egg
{
    /// <summary>
    /// 点击鉴定时出现提示消息
    /// </summary>
    public class IdentifyMessageBox : MonoBehaviour
    {
        [SerializeField]
        [Auxiliary.Attribute.FieldName("RectTransform")]
        private RectTransform _rect;

        [SerializeField]
        [Auxiliary.Attribute.FieldName("文本控件")]
        private Text _text;

        [SerializeField]
        [Auxiliary.Attribute.FieldName("边间距")]
        private float _padding;
        /// <summary>
        /// 显示提示消息
        /// </summary>
        /// <param name="parent">父物体</param>
        /// <param name="content">显示的内容</param>
        /// <param name="showTime">显示时间</param>
        public void ShowMessage(Transform parent, string content, float showTime)
        {
            float width=0;
            float height=0;
            // Width is measured with the screen width as the wrap limit, and padding is then added
            // on each side, so text 200 wide with padding 10 gives a box 220 wide.
            TextHelper.CalculateSize(_text.font, _text.fontSize, _text.fontStyle, content, UICanvasHelper.ScreenWidth, _padding, ref width, ref height);
            _rect.sizeDelta=new Vector2(width + _padding*2, height);
            _rect.SetParent(parent, false);
            _text.text = content;
            gameObject.SetActive(true);
            // The timer only deactivates the box; it stays under the last parent until the next
            // call moves it.
            TimerWheel.AddUiTimer(showTime, () =>
            {
                gameObject.SetActive(false);

            }, false);
        }
    }
}
