/*
 * Appends this key's label to the shared dial display on each click, stopping once the number
 * reaches 12 characters.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Phones
{
    public class PhoneDialButton : MonoBehaviour
    {
        /// <summary>
        /// 电话号码
        /// </summary>
        public Text PhoneText;

        private Text _text;
        private Button _phoneButton;
        /// <summary>
        /// Maximum length of the dialed text; with 12 characters shown, further presses change
        /// nothing.
        /// </summary>
        private int _textNumber = 12;

        private void Start()
        {
            _text = transform.GetChild(0).GetComponent<Text>();
            _phoneButton = transform.GetComponent<Button>();
            _phoneButton.onClick.AddListener(OnPhoneClick);
        }

        /// <summary>
        /// 左侧拨号显示文件添加电话
        /// </summary>
        private void OnPhoneClick()
        {
            // The first key sets the text outright, and later keys append only while the text is
            // below the cap.
            if (PhoneText.text == string.Empty)
            {
                PhoneText.text = _text.text;
                return;
            }
            if (PhoneText.text.Length < _textNumber)
            {
                PhoneText.text += _text.text;
            }
        }
    }
}
