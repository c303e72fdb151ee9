/*
 * Guides the player toward a snipe target. Refresh stores the target, snipe animation and camera,
 * takes half the range width as the arrow radius and the player's viewport position as the origin,
 * then starts a per-frame coroutine. While the target is on screen, the arrow is hidden and every
 * SnipCheckFrame frames the view angle decides whether the snipe animation plays or stops. Off
 * screen, the arrow shows, the animation stops, and the arrow is placed on a circle around the
 * crosshair, pointing toward the target.
 */
using Config.Script;
using Config.Untils;
using Logics.Players;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace UI.Fight
{
    ///<summary>
    /// 狙击指引UI
    ///</summary >
    public class Indicator : MonoBehaviour
    {
        #region System_Method

        private Transform _target;
        private Vector2 _playerXyPos;
        private float _rangeRadius;
        private FightSnipe _snipe;
        private int _frame;
        private Camera _mainCamera;
        private LazyScriptCfg<FightCfg> _fightCfg;
        private RectTransform _rectTransform;
        private Image _image;
        private void Awake()
        {
            _image = GetComponent<Image>();
            _rectTransform = GetComponent<RectTransform>();
        }

        public void Refresh(RectTransform indicatorRange, Vector3 playerModelPos, Transform target, FightSnipe snipe,
            Camera mainCamera)
        {
            _target = target;
            _snipe = snipe;
            _frame = 0;
            _mainCamera = mainCamera;
            _fightCfg = Loader.Instance.Manager.FightCfg;
            // For example, a range 400 wide gives a radius of 200 units from the crosshair.
            _rangeRadius = indicatorRange.sizeDelta.x / 2;
            var playerPos = mainCamera.WorldToViewportPoint(playerModelPos);
            _playerXyPos = new Vector2(playerPos.x, playerPos.y);
           StartCoroutine(Tick());
        }

        #endregion
        
        #region Private_Method

        private IEnumerator Tick()
        {
            while (true)
            {
                var viewPosTarget = _mainCamera.WorldToViewportPoint(_target.position);
                if (IsOnScreen(viewPosTarget))
                {
                    _image.color = Color.clear;
                    _frame++;

                    // With SnipCheckFrame set to 5, the angle is checked on frames 5, 10, 15 and
                    // so on, and the count restarts whenever the target leaves the screen.
                    if (_frame % _fightCfg.Cont.SnipCheckFrame == 0) UpdateSnipe();
                }
                else
                {
                    _image.color = Color.white;
                    _frame = 0;
                    _snipe.StopAnimation();
                    UpdateArrow(viewPosTarget);
                }
                yield return null;
            }
        }
        /// <summary>
        /// 更新指示箭头 的方向跟位置.
        /// </summary>
        /// <param name="viewPos"></param>
        private void UpdateArrow(Vector3 viewPos)
        {
            var viewPosTargetXy = new Vector2(viewPos.x, viewPos.y);
            // For points behind the camera (negative z), x and y are negated before the direction
            // is taken.
            if (viewPos.z < 0) viewPosTargetXy *= -1;
            Vector2 dirVector = (viewPosTargetXy - _playerXyPos).normalized;

            // The arrow sits on a circle of _rangeRadius around Loader.CrosshairPos, along the
            // normalized direction. For example, a direction of (1,0) with a radius of 200 puts it
            // 200 units to the right of the crosshair.
            _rectTransform.anchoredPosition = Loader.CrosshairPos + dirVector * _rangeRadius;

            UiLookAt(dirVector, Vector3.right);
        }
        /// <summary>
        /// 更新瞄准动画 当目标在中央足够接近才有瞄准动作.
        /// </summary>
        private void UpdateSnipe()
        {
            // The angle between the camera's forward and the direction to the target is compared
            // with SnipCheckAngle, and an angle equal to the limit still plays the animation.
            if (Vector3.Angle(_mainCamera.transform.forward, _target.position - _mainCamera.transform.position) <=
                _fightCfg.Cont.SnipCheckAngle) _snipe.PlayAnimation();
            else _snipe.StopAnimation();
        }
        /// <summary>
        /// 控制UI朝向.
        /// </summary>
        ///<param name="dir">UI触发时指向方向</param> 
        ///<param name="lookAxis">UI平常指向方向</param>
        private void UiLookAt(Vector3 dir, Vector3 lookAxis)
        {
            // Rotates the UI so that its resting axis, right, points along dir.
            Quaternion temp = Quaternion.identity;
            temp.SetFromToRotation(lookAxis, dir);
            transform.rotation = temp;
        }

        private bool IsOnScreen(Vector3 point)
        {
            // The viewport bounds are strict, so a target exactly on an edge or behind the camera
            // counts as off screen.
            return (point.z > 0 && point.x > 0 && point.x < 1 && point.y > 0 && point.y < 1);
        }
        #endregion
    }
}
