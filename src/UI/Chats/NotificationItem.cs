/*
 * A pooled row showing one notification: head image, name, description and creation date and time,
 * with optional action buttons. Initialize must run before Display, since it looks up the five
 * child components. Recycle hides and detaches the row for reuse and Dispose destroys it.
 */
using Auxiliary.Algorithm;
using Extensions;
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;
using Auxiliary.Attribute;

namespace UI.Chats
{
    public class NotificationItem : MonoBehaviour,IRecyclable,IDisposable
    {
        /// <summary>
        /// Found by child index 0 to 4 in Initialize, so the prefab's child order must match.
        /// </summary>
        Image _head;
        Text _name;
        Text _des;
        Text _date;
        Text _time;
        ChatType _chatType;

        [SerializeField,Header("按钮")]
        Button[] _buttons;

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize()
        {
            _head = this.GetChildComponent<Image>(0);
            _name = this.GetChildComponent<Text>(1);
            _des = this.GetChildComponent<Text>(2);
            _date = this.GetChildComponent<Text>(3);
            _time = this.GetChildComponent<Text>(4);
            // Date and time are stamped once, at Initialize, and Display does not change them;
            // e.g. "HH:mm" gives 14:05.
            _date.text = DateTime.Now.ToString("M");
            _time.text = DateTime.Now.ToString("HH:mm");
        }

        /// <summary>
        /// 展示
        /// </summary>
        /// <param name="head">头像</param>
        /// <param name="itemName">昵称</param>
        /// <param name="des">通知说明</param>
        /// <param name="callbacks">回调</param>
        public void Display(int head, string itemName, string des, List<(string, UnityAction)> callbacks = null)
        {
            _head.sprite = ChatManager.Instance.GetHeadSprite(head);
            _name.text = itemName;
            _des.text = des;
            if (callbacks == null)
            {
                return;
            }
            // Callback i goes to button i, so the list must not be longer than _buttons; buttons
            // past the list keep their previous state.
            for(int i = 0; i < callbacks.Count; i++)
            {
                (string,UnityAction) info = callbacks[i];
                Button button = _buttons[i];
                // Clears listeners from a previous use so a reused button runs only the new
                // action.
                button.onClick.RemoveAllListeners();
                // A recycled item and its buttons are hidden, and a hidden button yields no Text.
                gameObject.SetActive(true);
                button.gameObject.SetActive(true);
                button.SetText(info.Item1);
                button.AddListener(() => { To(info.Item2); });
            }
        }

        /// <summary>
        /// 数据重置
        /// </summary>
        public void ReSet(string des)
        {
            // Replaces the description and hides all buttons; head, name and time stay as they
            // are.
            _des.text = des;
            for(int i = 0; i < _buttons.Length; i++)
            {
                _buttons[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// 回收
        /// </summary>
        public void Recycle()
        {
            gameObject.SetActive(false);
            transform.SetParent(null, false);
            for (int i = 0; i < _buttons.Length; i++)
            {
                _buttons[i].gameObject.SetActive(false);
            }
        }

        private void To(UnityAction action)
        {
            // Every button is hidden before the action runs, so one click ends the choice offered
            // by the row.
            Array.ForEach(_buttons, e => { e.gameObject.SetActive(false); });
            action();
        }
    }
}
