using UnityEngine;

namespace UI.Fight {
    /// <summary>
    /// Turns the camera with the device's gyroscope while enabled.
    /// </summary>
    public class GyroController : MonoBehaviour {
        private void OnEnable() {
            Input.gyro.enabled = true;
        }

        private void OnDisable() {
            Input.gyro.enabled = false;
        }

        private void Update() {
            // The gyroscope's attitude is right-handed; flipping z and w and turning the result 90
            // degrees about x makes it Unity's left-handed camera rotation, looking out of the
            // back of the phone.
            var q = Input.gyro.attitude;
            transform.localRotation = Quaternion.Euler(90f, 0f, 0f) * new Quaternion(q.x, q.y, -q.z, -q.w);
        }
    }
}
