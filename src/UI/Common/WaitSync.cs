/*
 * Shows a waiting overlay that blocks frame backtracking and raises a connection-lost notice if
 * the socket stays down too long. The overlay is a lazily created singleton loaded from an asset
 * bundle. Show and Hide are static, switch it on and off, and record when waiting began. Update
 * runs only while the overlay is active, and it dispatches the lost notice once the configured
 * wait time has passed without a connection.
 */
using UnityEngine;
using UnityEngine.UI;
using Config.Manager;
using static Logics.Gates.Gate;
using Logics.Auxiliary;
using UI.Widgets;

namespace UI.Common
{
    public class WaitSync : MonoBehaviour
    {
        private float _timeStamp;
        private LazyAssetBundle _asset;
        private static WaitSync _waitSync;
        private static WaitSync Instance
        {
            get
            {
                if (_waitSync != null)
                {
                    return _waitSync;
                }
                var asset = new LazyAssetBundle("ui", "waitsync");
                var obj = asset.LoadAsset<GameObject>("WaitSync");
                var go = Instantiate(obj, UICanvasHelper.Canvas.transform, false);
                _waitSync = go.GetComponent<WaitSync>();
                _waitSync.Initialize(asset);
                return _waitSync;
            }
        }

        private void Initialize(LazyAssetBundle asset)
        {
            _asset = asset;
        }

        /// <summary>
        /// Recording the time here starts the wait-time measurement anew for each showing.
        /// </summary>
        public static void Show()
        {
            FrameStack.BlockBacktrack = true;
            Instance.transform.SetAsLastSibling();
            Instance.gameObject.SetActive(true);
            Instance._timeStamp = Time.time;
        }

        /// <summary>
        /// Calling this before any Show creates the overlay through Instance just to hide it.
        /// </summary>
        public static void Hide()
        {
            Instance.gameObject.SetActive(false);
            FrameStack.BlockBacktrack = false;
        }

        protected void OnDestroy()
        {
            _waitSync = null;
            _asset.Dispose();
        }

        private void Update()
        {
            //经过了等待时间，发布断线通知
            if (!Socket.Connected && (Time.time - _timeStamp) >= GateCfg.Cont.WaitTime)
            {
                Notifier.Dispatch(Notice.Lost);
                // Setting the stamp to infinity makes the elapsed time negative infinity, so the
                // notice fires only once until Show records a new time.
                _timeStamp = float.PositiveInfinity;
            }
        }
    }
}
