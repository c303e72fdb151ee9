/*
 * Plays a sprite sequence on this object's Image, using a config loaded from an asset bundle named
 * after AnimationName. Awake hides the image and loads the config. Play shows the image and starts
 * a coroutine that either steps through the sprites once and then calls onPlayEnd, or cycles
 * through them forever, waiting the config's Duration between frames. Pause stops the coroutine,
 * and the bundle is disposed on destroy.
 */
using System;
using System.Collections;
using Config.Json;
using Config.Manager;
using Config.Script;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Common
{
    public class FrameAnimation : MonoBehaviour
    {
        public string AnimationName;
        public bool AutoPlay = true;
        public Action onPlayEnd;

        private int _index;
        private Image _image;
        private FrameAnimationCfg _cfg;
        private LazyAssetBundle _asset;

        private void Awake()
        {
            _image = GetComponent<Image>();
            // Vector4.zero converts to a fully transparent colour, so the image stays hidden until
            // Play sets it to white.
            _image.color = Vector4.zero;
            _asset = new LazyAssetBundle("fa", AnimationName);
            _cfg = _asset.LoadAsset<FrameAnimationCfg>(Helper.GetFrameAnimationCfgName(AnimationName));
            _index = 0;
        }

        private void OnEnable()
        {
            // OnEnable runs after Awake, so the config is already loaded when auto-play starts.
            if (AutoPlay)
            {
                Play();
            }
        }

        private void OnDestroy()
        {
            _asset?.Dispose();
        }

        private IEnumerator PlayOnce(WaitForSeconds duartion)
        {
            _index = 0;
            while (_index < _cfg.Sprites.Length)
            {
                _image.sprite = _cfg.Sprites[_index];
                // The index advances after the wait, so the last sprite stays on screen for a full
                // Duration before onPlayEnd fires.
                yield return duartion;
                _index += 1;
            }

            onPlayEnd?.Invoke();
        }

        private IEnumerator PlayLoop(WaitForSeconds duartion)
        {
            while (true)
            {
                // _index is kept across Pause and Play, so a resumed loop continues where it
                // stopped. With 4 sprites it shows 0, 1, 2, 3, 0 and so on.
                if (_index >= _cfg.Sprites.Length)
                {
                    _index = 0;
                }

                _image.sprite = _cfg.Sprites[_index];
                _index += 1;
                yield return duartion;
            }
        }

        public void Play(Action action = null)
        {
            // Passing null keeps the callback that was assigned earlier rather than clearing it.
            if (action != null)
            {
                onPlayEnd = action;
            }

            _image.color = Color.white;
            // A single WaitForSeconds is created per Play and reused for every frame of that run.
            var duartion = new WaitForSeconds(_cfg.Duration);
            StartCoroutine(_cfg.Type == AnimationType.One ? PlayOnce(duartion) : PlayLoop(duartion));
        }

        public void Pause()
        {
            StopAllCoroutines();
        }
    }
}
