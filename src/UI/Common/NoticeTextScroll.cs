/*
 * Scrolls a one-line system notice leftward through its parent's area and loops it. On Awake it
 * registers itself as the static instance, waits for the chat system notices, and displays the
 * newest one if the current time is within its start and end. Refresh sets the text, widens the
 * rect to the measured text width, and works out how far to scroll before wrapping. Update moves
 * the text each frame and wraps it back to the start.
 */
using System;
using Logics.Auxiliary.TimeUtils;
using Logics.Players;
using NetMsg;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Common
{
    public class NoticeTextScroll : MonoBehaviour
    {
        public float MoveSpeed;        
        private float _distance;
        RectTransform _rTransform;
        Text _textUI;
        public static NoticeTextScroll Instance;
        private async void Awake()
        {
            Instance = this;

            _textUI = GetComponent<Text>();

            _rTransform = GetComponent<RectTransform>();

            // The list is read once the request has been answered.
            await Player.Instance.Chat.GetSystemNoticeAsync();
            // Only the last entry in the list is used, and it is shown only while now is within
            // its start and end times, inclusive.
            List<SystemNoticeInfo> lst = Player.Instance.Chat.SystemNoticeInfos;
            //lst没有数据问题处理
            if (lst == null||lst.Count == 0)
                return;

            SystemNoticeInfo item = lst[lst.Count-1];
            DateTime now = DateTime.Now;
            DateTime start = TimerWheel.GetDateTime(item.StartTime);
            DateTime end = TimerWheel.GetDateTime(item.EndTime);
            if (now>= start && now<=end)
            {
                Refresh(item.Notice);
            }
        }
        private void OnDestroy()
        {
            Instance = null;
        }
        public void Refresh(string info)
        {
            // Repeating the same notice returns early, so the scroll position is not disturbed.
            if (info == _textUI.text)
                return;

            _textUI.text = info;
            Font font = _textUI.font;            
            // The glyphs must be in the font texture before GetCharacterInfo can report their
            // advances.
            font.RequestCharactersInTexture(info, _textUI.fontSize, _textUI.fontStyle);

            float totalWidth = 0.0f;
            for (int i = 0; i < info.Length; i++)
            {                
                CharacterInfo characterInfo;
                font.GetCharacterInfo(info[i], out characterInfo, _textUI.fontSize);
                totalWidth += characterInfo.advance;
            }

            Vector2 rtSize = _rTransform.sizeDelta;
            rtSize.x = totalWidth;
            _rTransform.sizeDelta = rtSize;

            RectTransform rt = transform.parent.GetComponent<RectTransform>();
            // The wrap distance is the text width plus the visible width; text 300 wide in a 500
            // wide parent wraps after 800 units, which at MoveSpeed 100 takes 8 seconds.
            _distance = totalWidth + rt.rect.width;
        }

        void Update()
        {
            Vector2 anchPos = _rTransform.anchoredPosition;
            anchPos.x -= MoveSpeed * Time.deltaTime;            
            // Once the text has fully passed out on the left, it jumps back to position 0.
            if (anchPos.x <= -_distance)
                anchPos.x = 0;            
            _rTransform.anchoredPosition = anchPos;
        }
    }
}
