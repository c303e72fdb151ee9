/*
 * A button that, when clicked, passes its current text and the stored choice type to the callback
 * set by Refresh. Refresh must run before the first click because the callback starts unset.
 * SetEnable toggles only the Button component.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Phones
{
    public class ChooseButton : MonoBehaviour
    {
        public Text DesText;
        NetMsg.NpcChatChoseType _type;
        Action<string, NetMsg.NpcChatChoseType> _callBack;
        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(() =>
            {
                _callBack(DesText.text, _type);
            });
        }
        public void Refresh(NetMsg.NpcChatChoseType type, string answer, Action<string, NetMsg.NpcChatChoseType> onClick)
        {
            _type = type;
            _callBack = onClick;
            DesText.text = answer;
        }
        public void SetEnable(bool isEnabled)
        {
            GetComponent<Button>().enabled = isEnabled;
        }
    }
}
