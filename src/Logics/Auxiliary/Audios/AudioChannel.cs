/*
 * Wraps one AudioSource, playing either a named clip loaded from a "voice" bundle or a given clip.
 * It tracks its own Ready, Playing or Pause state. Awaiting a channel starts a coroutine that
 * checks every frame until playback ends, then fires every pending awaiter. The awaiters come from
 * the owning AudioManager's pool and are returned to it. Pausing stops the coroutine but keeps the
 * awaiters, and a later Play restarts it. Stop fires the awaiters at once and releases any bundle
 * the channel loaded.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Logics.Auxiliary.Audios {
    public class AudioChannel : MonoBehaviour {
        private string _audioName;
        private AudioSource _audioSource;
        private Config.Manager.LazyAssetBundle _audioAsset;
        private List<global::Auxiliary.Awaiters.ActionAwaiter> _awaiters;
        private Coroutine _timer;
        private AudioManager _audioManager;
        private PlayStateType _state;
        private bool _pausedByApp;

        public bool IsPlaying => _audioSource.isPlaying;
        
        /// <summary>
        /// Must be called before any other member, because it creates the AudioSource and awaiter
        /// list the rest use.
        /// </summary>
        public AudioChannel Initialize(AudioManager manager) {
            _state = PlayStateType.Ready;
            _audioManager = manager;
            _audioName = string.Empty;
            _audioSource = gameObject.AddComponent<AudioSource>();
            _audioSource.playOnAwake = false;
            _awaiters = new List<global::Auxiliary.Awaiters.ActionAwaiter>();
            return this;
        }

        /// <summary>
        /// Also resumes after a pause. With no clip it only changes state, so a pending awaiter
        /// finishes on the next check.
        /// </summary>
        public AudioChannel Play() {
            if (_state == PlayStateType.Pause) {
                ReStartTimer();
            }
            if (_audioSource.clip != null) {
                _audioSource.Play();
            }
            _state = PlayStateType.Playing;
            return this;
        }

        public void PlayNoWait() {
            Play();
        }

        public AudioChannel Play(string audioName, bool isLoop = false) {
            // The same name resumes the current clip without reloading its bundle.
            if (audioName == _audioName) {
                return Play();
            }
            Stop();
            // Stop only releases the bundle when the state was not Ready. This call covers the
            // Ready case, and when Stop already released it the field is null and nothing happens.
            _audioAsset?.Dispose();
            _audioName = audioName;
            // The bundle and the asset share the audio name.
            _audioAsset = new Config.Manager.LazyAssetBundle("voice", _audioName);
            _audioSource.loop = isLoop;
            _audioSource.clip = _audioAsset.LoadAsset<AudioClip>(_audioName);
            return Play();
        }

        public AudioChannel Play(AudioClip clip, bool isLoop = false) {
            // Passing the current clip resumes it rather than restarting it.
            if (clip == _audioSource.clip) {
                return Play();
            }
            Stop();
            _audioAsset?.Dispose();
            // A clip passed in directly has no bundle, so the empty name makes Stop skip the
            // release.
            _audioAsset = null;
            _audioName = string.Empty;
            _audioSource.loop = isLoop;
            _audioSource.clip = clip;
            return Play();
        }

        public void SetVolume(float volume) {
            _audioSource.volume = volume;
        }
        
        public void Pause() {
            _audioSource.Pause();
            _state = PlayStateType.Pause;
            PauseTimer();
        }

        public void Stop() {
            // In the Ready state nothing is stopped and pending awaiters are not fired.
            if (_state == PlayStateType.Ready) {
                return;
            }
            _state = PlayStateType.Ready;
            _audioSource.Stop();
            _audioSource.clip = null;
            StopTimer();
            // An empty name means the clip was passed in directly and there is no bundle to
            // release.
            if (_audioName == string.Empty) {
                return;
            }
            _audioAsset.Dispose();
            _audioAsset = null;
            _audioName = string.Empty;
        }
        
        public AsyncTools.Awaiter GetAwaiter() {
            // One timer coroutine serves every awaiter added while it runs.
            if (_timer == null) {
                _timer = StartCoroutine(StartTimer());
            }
            var actionAwaiter = _audioManager.AllocActionAwaiter();
            _awaiters.Add(actionAwaiter);
            return actionAwaiter;
        }

        private System.Collections.IEnumerator StartTimer() {
            // Waits at least one frame, so Play can be called after awaiting starts. It keeps
            // looping while the state is not Playing or the source still plays. For example, a
            // paused or Ready channel never ends the loop here.
            do {
                yield return null;
            } while (_state != PlayStateType.Playing || _audioSource.isPlaying);
            _timer = null;
            _state = PlayStateType.Ready;
            InvokeAwaiter();
        }

        private void ReStartTimer() {
            // The timer only restarts when someone is waiting, so a pause and resume with no
            // awaiters starts no coroutine.
            if (_awaiters is {Count: > 0}) {
                _timer = StartCoroutine(StartTimer());
            }
        }

        private void PauseTimer() {
            // The awaiters stay queued, so they fire after a later Play and not at the pause.
            if (_timer == null) {
                return;
            }
            StopCoroutine(_timer);
            _timer = null;
        }

        private void StopTimer() {
            if (_timer != null) {
                StopCoroutine(_timer);
                _timer = null;
            }
            // Stopping counts as finishing, so awaiting code resumes even when playback was cut
            // short.
            InvokeAwaiter();
        }

        private void OnApplicationPause(bool pause) {
            // Reads as (state is Pause) == pause, so it returns when the app is already in the
            // matching state. A pause the application did not make is left as it is on resume.
            if (_state == PlayStateType.Pause == pause || !pause && !_pausedByApp) {
                return;
            }
            // Only the timer and state change here; the AudioSource itself is not paused or
            // resumed.
            if (pause) {
                PauseTimer();
                _state = PlayStateType.Pause;
                _pausedByApp = true;
            } else {
                _pausedByApp = false;
                ReStartTimer();
                _state = PlayStateType.Playing;
            }
        }

        private void InvokeAwaiter() {
            // Each awaiter is invoked after its own await and then returned to the manager's pool.
            // Each lambda holds its own reference, so clearing the list straight away does not
            // affect them.
            _awaiters.ForEach(async awaiter => {
                await 0;
                awaiter.Invoke();
                _audioManager.FreeActionAwaiter(awaiter);
            });
            _awaiters.Clear();
        }


        private enum PlayStateType {
            Ready,
            Playing,
            Pause
        }
    }
}
