/*
 * Shows one photo frame slot in one of three looks (locked, plain, or in use) by toggling child
 * objects. Clicking any slot shows a fixed message from the settings strings.
 */
using UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Set
{
    public class PhotoFrameItem : MonoBehaviour
    {
        private Button _photoFrameBt;
        private GameObject _photoFrameObj;
        private GameObject _frameLockObj;
        private GameObject _useHeadObj;
        private Image _photoFrameIcon;

        private bool _isInit;

        private FrameState _state;

        /// <summary>
        /// Runs once, on the first Display, guarded by _isInit. It expects child 0 to be the frame,
        /// child 1 the lock overlay, and the frame's first child the in-use marker.
        /// </summary>
        private void Init()
        {
            if (_isInit) return;
            _photoFrameObj = transform.GetChild(0).gameObject;
            _frameLockObj = transform.GetChild(1).gameObject;
            _useHeadObj = _photoFrameObj.transform.GetChild(0).gameObject;
            _photoFrameIcon = _photoFrameObj.GetComponent<Image>();
            _photoFrameBt = GetComponent<Button>();

            _photoFrameBt.onClick.AddListener(OnPhotoFrameClick);
            _isInit = true;
        }

        public void Display(FrameState state, int frameId)
        {
            Init();
            _state = state;
            switch (state)
            {
                case FrameState.Lock:
                    _frameLockObj.SetActive(true);
                    _photoFrameObj.SetActive(false);
                    break;
                case FrameState.Head:
                    _frameLockObj.SetActive(false);
                    _photoFrameObj.SetActive(true);
                    _useHeadObj.SetActive(false);
                    break;
                case FrameState.UseHead:
                    _frameLockObj.SetActive(false);
                    _photoFrameObj.SetActive(true);
                    _useHeadObj.SetActive(true);
                    break;
                // Any other state shows the frame but leaves the in-use marker as it was last set.
                default:
                    _frameLockObj.SetActive(false);
                    _photoFrameObj.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// The same message appears whatever state the slot is in.
        /// </summary>
        private void OnPhotoFrameClick()
        {
            MessageBox.ShowCommon(SetManager.Instance.StrCfgs.Cont.PhotoFrame);
            
        }
    }
}
