/*
 * Keeps this UI element above a character's head. Init must run first to find the "Bip001 HeadNub"
 * bone under the target. Each frame, Update projects that point, raised by the height (0.35 by
 * default), through the main camera onto the loader canvas.
 */
using Auxiliary.Algorithm;
using UnityEngine;

namespace UI.Fight
{
    public class HeadInfo : MonoBehaviour
    {
        private float _height;
        private Transform _head;
        public void Init(Transform target, float height= 0.35f)
        {
            _height = height;
            _head = FindDeepChild.Search(target, "Bip001 HeadNub");
        }

        void Update()
        {
            var finalPos = _head.position + Vector3.up * _height;
            var screenPos = Camera.main.WorldToScreenPoint(finalPos);

            RectTransformUtility.ScreenPointToWorldPointInRectangle(Loader.Instance.Canvas, screenPos, Camera.main,
                out var myWorldPos);

            transform.position = myWorldPos;
        }
    }
}
