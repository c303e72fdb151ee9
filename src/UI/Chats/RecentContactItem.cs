/*
 * A pooled button row showing one recent chat: head, name, room timer, last message and its time.
 * Initialize finds its widgets by child index (head image 0, red icon 1, name text 2 with the
 * timer text as its first child, message 3, time 4), so the prefab's child order must match.
 * Display fills the row and adds a click listener that opens the panel for the row's chat type.
 * Recycle hides and detaches the row, drops its listeners and blanks the message texts, so a
 * reused row starts clean. Dispose destroys the object.
 */
using System;
using System.Runtime.CompilerServices;
using Auxiliary.Algorithm;
using DataBases.Defines;
using Extensions;
using Logics.Auxiliary;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI.Chats
{
    public class RecentContactItem : Button, IRecyclable, IDisposable
    {
        private Text _nameText;
        private Image _head;
        private Text _roomTimer;
        private GameObject _redIcon;
        private Text _lastMsg;
        private Text _lastMsgTime;

        /// <summary>
        /// Returns itself so the pool factory can chain it after GetComponent.
        /// </summary>
        public RecentContactItem Initialize()
        {
            _head = transform.GetChildComponent<Image>(0);
            _redIcon = transform.GetChild(1).gameObject;
            _nameText = transform.GetChildComponent<Text>(2);
            _roomTimer = _nameText.GetChildComponent<Text>(0);
            _lastMsg = transform.GetChildComponent<Text>(3);
            _lastMsgTime = transform.GetChildComponent<Text>(4);
            return this;
        }

        /// <summary>
        /// Room rows take group head sprites; friend and NPC rows take person head sprites.
        /// </summary>
        public void Display(long id, int headId, string roleName, string lastMsg, long time, string roomTimer, ChatType type, RecentContact chat)
        {
            switch (type)
            {
                case ChatType.Room:
                    {
                        _head.sprite = ChatManager.Instance.GetGroupHeadSprite(headId);
                        break;
                    }
                default:
                    {
                        _head.sprite = ChatManager.Instance.GetHeadSprite(headId);
                        break;
                    }
            }

            _nameText.text = roleName;
            _roomTimer.text = roomTimer;
            // An empty message leaves both texts as they are, and Recycle has already blanked them
            // on a reused row.
            if (lastMsg != "")
            {
                _lastMsg.text = lastMsg;
                _lastMsgTime.text = ChatManager.Instance.GetTime(time);
            }

            // Listeners add up on each call; only Recycle removes them.
            onClick.AddListener(()=> 
            {
                OnContacetClick(id, type, chat);
            });
        }
        private static void OnContacetClick(long id, ChatType type, RecentContact chat)
        {
            switch (type)
            {
                case ChatType.Friend:
                    {
                        ChatManager.Instance.FriendChatPanel.Display(id);
                        break;
                    }
                case ChatType.Room:
                    {
                        // The long id is cast to uint for the room panel.
                        ChatManager.Instance.RoomChatPanel.Display((uint)id);
                        break;
                    }
                case ChatType.Npc:
                    {
                        // Ids below 3 are matched against the special-NPC enum, and an id there
                        // with no matching member opens nothing; larger ids open the NPC chat with
                        // the id cast to int.
                        if (id < 3)
                        {
                            switch ((Config.Script.SpecialNpcIdEnum)id)
                            {
                                case Config.Script.SpecialNpcIdEnum.SystemNotice:
                                    {
                                        ChatManager.Instance.Notification.Display();
                                        break;
                                    }
                                case Config.Script.SpecialNpcIdEnum.TalveRexServer:
                                    {
                                        ChatManager.Instance.TalverexServer.Display();
                                        break;
                                    }
                            }
                        }
                        else
                            ChatManager.Instance.ChatNpc.Display((int)id);
                        break;
                    }

            }

        }
        public void SetNotice(bool set)
        {
            _redIcon.SetActive(set);
        }

        public void Dispose()
        {
            Destroy(gameObject);
        }

        public void Recycle()
        {
            gameObject.SetActive(false);
            // Detaching with false removes the row from the grid layout while it waits in the
            // pool.
            transform.SetParent(null, false);
            onClick.RemoveAllListeners();
            // Blanked so that a row reused with an empty message shows no stale text.
            _lastMsg.text = "";
            _lastMsgTime.text = "";
        }
    }
}
