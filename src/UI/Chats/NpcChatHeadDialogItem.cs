/*
 * Shows one NPC chat bubble as text, picture, URL or voice, and makes a tap on it act on that
 * content. Each Display method records the content type, and that type later decides what a tap
 * does. Taps on the picture or the bubble go to Selected, which passes the item to the parent
 * ChatNPC through NotifySelected. OnSelected and OnUnSelected then act on the stored type: they
 * play or stop the voice, hand the picture to the parent, or open the text as a URL. Voice
 * playback uses the audio manager's Mutex channel, which other items share.
 */
using UI.Dialog;

namespace UI.Chats
{
    using global::Logics;
    using UI.Widgets.Radio.Radios;
    using UnityEngine;
    using UnityEngine.Audio;
    using Logics.Auxiliary;
    using Logics.Auxiliary.Audios;

    public class NpcChatHeadDialogItem : HeadDialogItem, IRadioItemable
    {
        /// <summary>
        /// Set by each Display overload; until one runs it holds the enum's zero value.
        /// </summary>
        private ContentType _contentType;
        private string _voiceName;
        private ChatNPC _parent;

        /// <summary>
        /// 对玩家与npc的信息初始化
        /// </summary>
        public void Initialize(ChatNPC parent, Sprite head, string playerName)
        {
            Initialize();
            _parent = parent;
            SetRoleInfo(head, playerName);
            // Both buttons lead to the same handler, so a tap on the head picture or on the bubble
            // behaves the same.
            PictureButton.onClick.AddListener(Selected);
            BubbleButton.onClick.AddListener(Selected);
        }

        /// <summary>
        /// 显示正在输入
        /// </summary>
        public void DisplayInputAnimation()
        {
            InputAnimation.gameObject.SetActive(true);
        }

        /// <summary>
        /// 停止显示正在输入
        /// </summary>
        public void StopInputAnimation()
        {
            InputAnimation.gameObject.SetActive(false);
        }

        /// <summary>
        /// 显示buble文本
        /// </summary>
        public void Display(ContentType type, string info)
        {
            _contentType = type;
            // URL content also comes through here; OnSelected later reads the address back from
            // Content.text.
            Display(info);
        }

        /// <summary>
        /// 显示图片
        /// </summary>
        public void DisplayPicture(ContentType type, Sprite picture)
        {
            _contentType = type;
            // The bubble is hidden so the picture stands alone; its sprite stays on Picture, and
            // OnSelected passes that sprite to the parent.
            BubbleRect.gameObject.SetActive(false);
            Picture.gameObject.SetActive(true);
            Picture.sprite = picture;
        }
        /// <summary>
        /// 显示语音
        /// </summary>
        public void DisplayVoice(ContentType type, string voiceName)
        {
            _contentType = type;
            _voiceName = voiceName;
            // This only shows the voice widget; the clip plays when the item is selected.
            VoiceAnim.gameObject.SetActive(true);
        }
        /// <summary>
        /// 语音按钮被点击
        /// </summary>
        private async void PlayVoiceClick()
        {
            StopAllCoroutines();
            VoiceAnim.PlayAnimation();
            // Awaits the end of playback, so the animation on the next line stops when the clip
            // finishes.
            await Logic.Instance.AudioManager.Play(AudioChannelType.Mutex, _voiceName, false);
            VoiceAnim.StopAnimation();
        }

        private void StopVoice()
        {
            VoiceAnim.StopAnimation();
            // Stops whatever is playing on the shared Mutex channel, not just this item's clip.
            Logic.Instance.AudioManager.Stop(AudioChannelType.Mutex);
        }

        /// <summary>
        /// Plain text content has no case here, so selecting it does nothing.
        /// </summary>
        public void OnSelected()
        {
            switch (_contentType)
            {
                case ContentType.Voice:
                    {
                        PlayVoiceClick();
                        break;
                    }
                case ContentType.Picture:
                    {
                        _parent.DisplayPicture(Picture.sprite);
                        break;
                    }
                case ContentType.URL:
                    {
                        Application.OpenURL(Content.text);
                        break;
                    }
            }
        }

        /// <summary>
        /// Voice items are the only ones that react to losing selection, by stopping playback.
        /// </summary>
        public void OnUnSelected()
        {
            switch (_contentType)
            {
                case ContentType.Voice:
                    {
                        StopVoice();
                        break;
                    }
            }
        }

        private void Selected()
        {
            switch (_contentType)
            {
                case ContentType.Voice:
                    {
                        // A second tap on the selected voice item while the channel plays stops
                        // the sound; once the clip has ended, the same tap goes through
                        // NotifySelected again.
                        if ((_parent.LastSelected == this)
                            && Logic.Instance.AudioManager.IsPlaying(AudioChannelType.Mutex))
                            StopVoice();
                        else
                            _parent.NotifySelected(this);
                        break;
                    }
                default:
                    {
                        _parent.NotifySelected(this);
                        break;
                    }
            }
        }
    }
}
