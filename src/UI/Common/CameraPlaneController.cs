using UnityEngine;

namespace UI.Common {
    /// <summary>
    /// The plane that shows the device camera's picture behind the UI. It is a long strip sized to
    /// the screen; the short side is stretched so the picture keeps its ratio and still fills the
    /// screen.
    /// </summary>
    public class CameraPlaneController : MonoBehaviour {
        private Vector3 _baseScale;

        private void Awake() {
            _baseScale = transform.localScale;
        }

        /// <summary>
        /// ratio is the screen's long-to-short ratio divided by the camera picture's.
        /// </summary>
        public void CorrectPlaneScale(float ratio) {
            transform.localScale = new Vector3(_baseScale.x * ratio, _baseScale.y, _baseScale.z);
        }
    }
}
