/*
 * Toggles a two-choice gift menu. Clicking the gift button shows the Golist objects and plays
 * their DOTween animations forward, while the decline choice tells the NPC to play its choose-bar
 * animation. Start hides the choices and rewinds their animations, and Init must supply the NPC
 * before decline is pressed.
 */
using DG.Tweening;
using Logics.Players;
using UI.Common;
using UnityEngine;
using UnityEngine.UI;

using UI.Widgets;
using System.Collections.Generic;

namespace UI.Chats
{
    public class ChatGiftButton : MonoBehaviour
    {
        /// <summary>
        /// Golist[0] is the send choice and Golist[1] the decline choice, so at least two entries
        /// must be assigned.
        /// </summary>
        public List<GameObject> Golist;
        private Button _giftBt;
        private Button _sendBt;
        private Button _notSendBt;
        private ChatNPC _npc;
        private List<DOTweenAnimation> _sendDAList;

        private void Start()
        {
            _giftBt = transform.GetComponent<Button>();
            _sendBt = Golist[0].transform.GetComponent<Button>();
            _notSendBt = Golist[1].transform.GetComponent<Button>();

            _sendDAList = new List<DOTweenAnimation>();
            for (int i = 0; i < Golist.Count; i++)
            {
                // One animation per Golist entry, kept in the same order.
                _sendDAList.Add(Golist[i].transform.GetComponent<DOTweenAnimation>());
            }

            _giftBt.onClick.AddListener(OnGiftClick);
            _sendBt.onClick.AddListener(OnSendClick);
            _notSendBt.onClick.AddListener(OnNotSendClick);

            PlaySendAnimaton(false, PlayState.Normal);
        }

        public void Init(ChatNPC npc, int id, Sprite giftIcon, string name)
        {
            _npc = npc;
        }


        private void OnGiftClick()
        {
            PlaySendAnimaton(true, PlayState.Play);
        }

        private void OnSendClick()
        {
        }

        private void OnNotSendClick()
        {
            // Both arguments are false, passed on to the NPC's choose-bar animation.
            _npc.PlayChooseBarAnimation(false, false);
        }

        /// <summary>
        /// 播放发出礼物动画
        /// </summary>
        private void PlaySendAnimaton(bool isActive, PlayState playState)
        {
            for (int i = 0; i < Golist.Count; i++)
            {
                Golist[i].SetActive(isActive);
            }

            // Normal rewinds every animation and Play runs it forward; any other state only
            // changes visibility.
            switch (playState)
            {
                case PlayState.Normal:
                    for (int i = 0; i < _sendDAList.Count; i++)
                    {
                        _sendDAList[i].DOPlayBackwards();
                    }
                    break;

                case PlayState.Play:
                    for (int i = 0; i < _sendDAList.Count; i++)
                    {
                        _sendDAList[i].DOPlayForward();
                    }
                    break;
            }

        }
    }
}
