/*
 * Rotates a target transform from a drag joystick. Dragging places the knob along the pointer
 * direction, within _radius, and stores that direction and the fraction of the radius reached.
 * Each Update adds the direction, scaled by the speed curve at that fraction, to the target's
 * local Euler angles. Releasing recentres the knob, stops the rotation and raises OnClick.
 */
using Auxiliary.Attribute;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Fight {
    /// <summary>
    /// 虚拟摇杆
    /// </summary>
    public class VirtualJoystick : Selectable, IDragHandler {
        [SerializeField]
        [FieldName("控制的目标")]
        private Transform _targetTransform;
        [SerializeField]
        [FieldName("最大移动距离")]
        private int _radius;
        [SerializeField]
        [FieldName("速度曲线")]
        private AnimationCurve _speedCurve;

        private Vector2 _initAnchorPos;
        /// <summary>
        /// Kept separately and accumulated, so each frame builds on the stored angles rather than
        /// re-reading the transform.
        /// </summary>
        private Vector3 _eulerAngles;
        private Vector2 _direction;
        private float _distanceFactor;
        private RectTransform _rectTransform;
        public Button.ButtonClickedEvent OnClick { get; } = new Button.ButtonClickedEvent();

        protected override void Awake() {
            this._rectTransform = GetComponent<RectTransform>();
            this._initAnchorPos = this._rectTransform.anchoredPosition;
            this._eulerAngles = _targetTransform.localEulerAngles;
            _direction = Vector2.zero;
        }

        void Update() {
            if(_direction == Vector2.zero) return;
            // Horizontal drag turns the target about y, and vertical drag turns it about x in the
            // opposite sense. The step is per frame and is not scaled by frame time.
            var forward = _direction * _speedCurve.Evaluate(_distanceFactor);
            _eulerAngles.x = (_eulerAngles.x - forward.y) % 360f;
            _eulerAngles.y = (_eulerAngles.y + forward.x) % 360f;
            _targetTransform.localEulerAngles = _eulerAngles;
        }

        public override void OnPointerUp(PointerEventData eventData) {
            base.OnPointerUp(eventData);
            this._rectTransform.anchoredPosition = _initAnchorPos;
            _direction = Vector2.zero;

            this.OnClick?.Invoke();
        }
        public void OnDrag(PointerEventData eventData) {
            var ip = this._initAnchorPos;
            var move = eventData.position - ip;
            this._direction = move.normalized;
            var distence = move.magnitude;
            // Clamps the knob: with _radius 100, a 150-unit drag places it 100 units out and sets
            // the factor to 1.
            if(distence > _radius) {
                distence = _radius;
            }
            this._rectTransform.anchoredPosition = ip + _direction * distence;
            this._distanceFactor = distence / this._radius;
        }
    }
}
