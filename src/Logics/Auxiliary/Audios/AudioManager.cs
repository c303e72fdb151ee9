/*
 * Owns three AudioChannel components on one GameObject, indexed by casting AudioChannelType to
 * int. It shares a pool of ActionAwaiter objects with them. Playing on the Mutex channel pauses
 * the channels from Background to Sound. When the Mutex channel finishes or stops, it resumes
 * them. Other calls pass straight through to the indexed channel.
 */
using System.Collections;
using System.Collections.Generic;
using Auxiliary.Awaiters;
using UnityEngine;

namespace Logics.Auxiliary.Audios {
    public class AudioManager {
        private AudioChannel[] _channels;
        private Stack<ActionAwaiter> _awaiterCaches;
        
        public AudioManager(GameObject gameObject) {
            _awaiterCaches = new Stack<ActionAwaiter>();
            // Each type is used as an index into this three-element array, so every value passed
            // must be 0 to 2.
            _channels = new AudioChannel[3];
            for (var i = 0; i < _channels.Length; i++) {
                var source = gameObject.AddComponent<AudioSource>(); 
                source.playOnAwake = false;
                // Each channel adds its own AudioSource in Initialize.
                _channels[i] = gameObject.AddComponent<AudioChannel>().Initialize(this);
            }
        }

        public AudioChannel Play(AudioChannelType type) {
            CheckIsMutex(type);
            // The mutex check runs first, so other channels are paused before the mutex clip
            // starts.
            return _channels[(int) type].Play();
        }

        public AudioChannel Play(AudioChannelType type, string audioName, bool isLoop = false) {
            CheckIsMutex(type);
            return _channels[(int) type].Play(audioName, isLoop);
        }
        
        /** 不等待的情况下播放声音 **/
        public void PlayNoWait(AudioChannelType type, string audioName, bool isLoop = false) {
            CheckIsMutex(type);
            _channels[(int) type].Play(audioName, isLoop);
        }

        public AudioChannel Play(AudioChannelType type, AudioClip audioClip, bool isLoop = false) {
            CheckIsMutex(type);
            return _channels[(int) type].Play(audioClip, isLoop);
        }

        /// <summary>
        /// Async void, so callers go on at once after the pauses while the rest waits for the Mutex
        /// channel. The loop assumes Background through Sound are the values that are not Mutex.
        /// The channel's timer waits a frame before checking, so the Play that follows this call
        /// has already set the Playing state.
        /// </summary>
        private async void CheckIsMutex(AudioChannelType type) {
            if (type == AudioChannelType.Mutex) {
                for (var i = AudioChannelType.Background; i <= AudioChannelType.Sound; ++i) {
                    _channels[(int) i].Pause();
                }
                await _channels[(int) AudioChannelType.Mutex];
                for (var i = AudioChannelType.Background; i <= AudioChannelType.Sound; ++i) {
                    // A channel with no clip only returns to the Playing state.
                    _channels[(int) i].PlayNoWait();
                }
            }
        }

        public void SetVolume(AudioChannelType type, float volume) {
            _channels[(int) type].SetVolume(volume);
        }
        
        public void Pause(AudioChannelType type) {
            _channels[(int) type].Pause();
        }

        public void Stop(AudioChannelType type) {
            _channels[(int) type].Stop();
        }

        public bool IsPlaying(AudioChannelType type) {
            return _channels[(int) type].IsPlaying;
        }

        public ActionAwaiter AllocActionAwaiter() {
            // Pooled awaiters are reused first; a new one is made only when the pool is empty.
            if (_awaiterCaches.Count != 0) {
                return _awaiterCaches.Pop();
            }
            return new ActionAwaiter();
        }

        public void FreeActionAwaiter(ActionAwaiter actionAwaiter) {
            _awaiterCaches.Push(actionAwaiter);
        }

        public void Clear() {
            // Stopping each channel fires its pending awaiters and releases any bundle it loaded.
            System.Array.ForEach(_channels, e => e.Stop());
        }
    }
}
