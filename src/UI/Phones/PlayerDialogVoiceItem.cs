/*
 * A pooled dialog bubble that holds recorded voice samples and plays them when tapped. The State
 * setter carries all side effects: InInput shows the input animation, Playing starts playback and
 * PlayEnd stops it, while Normal only stores the value. Taps toggle between playing and stopped,
 * and losing selection also stops playback. Recycle clears the data and clip so the item can be
 * reused. The remaining members report position, padding and height for the dialog layout.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UI.Dialog;
using Logics;
using Logics.Auxiliary.Audios;
using UI.Common;
using Auxiliary.Algorithm;
using Auxiliary.Utils;

namespace UI.Phones
{
    public class PlayerDialogVoiceItem : Selectable, IDialogItem, IRecyclable
    {
        private enum StateType
        {
            Normal = 0,
            InInput,
            Playing,
            PlayEnd,
        }

        public float Padding;
        public DialogItemPos Pos;
        public Text Time;
        public GameObject InputAnimation;
        public ChatVoiceAnimation VoiceAnimation;

        //语音数据
        private float[] _data;
        /// <summary>
        /// Built lazily from _data on first playback and reused afterwards; Recycle drops it.
        /// </summary>
        private AudioClip _clip;
        private StateType _state;
        private GameObject _lastShowItem;

        private StateType State
        {
            get { return _state; }
            set
            {
                switch (value)
                {
                    case StateType.InInput:
                        ShowAnimation(InputAnimation);
                        break;
                    case StateType.Playing:
                        PlayVoice();
                        break;
                    case StateType.PlayEnd:
                        StopVoice();
                        break;
                }

                // The stored value changes only after the side effect, so code run by the switch
                // still sees the previous state.
                _state = value;
            }
        }

        private AudioClip Clip
        {
            get
            {
                if (_clip == null)
                {
                    // Uses the recorder's channel count and frequency, so _data must be in that
                    // format.
                    _clip = AudioClip.Create("", _data.Length, VoiceRecorder.Channels, VoiceRecorder.RecordFrequency, false);
                    _clip.SetData(_data, 0);
                }

                return _clip;
            }
        }

        public void DisplayInputAnimation()
        {
            State = StateType.InInput;
        }

        public void SetData(float[] data)
        {
            _data = data;
            // Receiving data swaps the input animation for the voice animation.
            ShowAnimation(VoiceAnimation.gameObject);
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);

            // A tap while playing stops playback; in any other state it plays, but only if data
            // has been set.
            switch (State)
            {
                case StateType.Playing:
                    State = StateType.PlayEnd;
                    break;
                default:
                    if (_data != null)
                        State = StateType.Playing;
                    break;
            }
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            switch (State)
            {
                case StateType.Playing:
                    State = StateType.PlayEnd;
                    break;
            }
        }

        private async void PlayVoice()
        {
            ShowAnimation(VoiceAnimation.gameObject);
            VoiceAnimation.PlayAnimation();
            // After the clip ends, _state is set directly to bypass the setter, so StopVoice is
            // not run again. If the user stopped playback earlier, the state is already PlayEnd
            // and is left as it is.
            await Logic.Instance.AudioManager.Play(AudioChannelType.Mutex, Clip, false);
            VoiceAnimation.StopAnimation();
            if (_state == StateType.Playing)
                _state = StateType.PlayEnd;
        }

        private void StopVoice()
        {
            VoiceAnimation.StopAnimation();
            Logic.Instance.AudioManager.Stop(AudioChannelType.Mutex);
        }

        private void ShowAnimation(GameObject obj)
        {
            // Only the most recently shown animation object stays active.
            _lastShowItem?.SetActive(false);
            obj.SetActive(true);
            _lastShowItem = obj;
        }

        public DialogItemPos GetItemPos()
        {
            return Pos;
        }

        public float GetPadding()
        {
            return Padding;
        }

        public Transform GetTransform()
        {
            return transform;
        }

        public void SetPosition(float xPos, float yPos)
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(xPos, yPos);
        }

        public void SetRectTransform(Vector2 min, Vector2 max, Vector2 pivot)
        {
            var rectTrasnform = GetComponent<RectTransform>();
            rectTrasnform.anchorMin = min;
            rectTrasnform.anchorMax = max;
            rectTrasnform.pivot = pivot;
        }

        public float GetHeight()
        {
            return GetComponent<RectTransform>().sizeDelta.y;
        }

        public void Dispose()
        {
            Destroy(gameObject);
        }

        public void Recycle()
        {
            gameObject.SetActive(false);
            transform.SetParent(null, false);
            _data = null;
            _clip = null;
            // Normal matches no case in the setter, so this only resets the stored state.
            State = StateType.Normal;
            _lastShowItem?.SetActive(false);
        }
    }
}
