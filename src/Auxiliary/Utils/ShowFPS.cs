/*
 * Shows an on-screen frame rate. Update counts frames, and once at least UpdateFPSTime seconds
 * have passed it divides the count by the elapsed time and restarts the count. OnGUI draws the
 * latest value in green at font size 50.
 */
using UnityEngine;

namespace Auxiliary.Utils
{
    public class ShowFPS : MonoBehaviour
    {
        private float _lastTime;
        private int _frame;
        private float _fps;
        public const float UpdateFPSTime = 0.5f; // 每0.5秒刷新一次FPS数值

        private GUIStyle _style;

        private void Start()
        {
            _style = new GUIStyle
            {
                fontSize = 50
            };
            _style.normal.textColor = Color.green;
            _frame = 0;
            _fps = 0;
            _lastTime = Time.time;
        }

        private void Update()
        {
            _frame++;
            float timeNow = Time.time;
            var deltaTime = timeNow - _lastTime; // 获取每次Time.time更新的时间间隔
            if (deltaTime >= UpdateFPSTime)
            {
                // Example: 31 frames over 0.52 s gives about 59.6.
                _fps = _frame / deltaTime;
                _frame = 0; // 恢复计数值
                _lastTime = Time.time;
            }
        }

        private void OnGUI()
        {
            // A 400 by 400 box whose top-left corner sits 200 px up and left of the screen center.
            GUI.Label(
                new Rect(Screen.width / 2 - 200, Screen.height / 2 - 200, 400, 400), "FPS: " + _fps, _style);
        }
    }
}
