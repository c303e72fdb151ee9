/*
 * A drop slot on a home page that owns the AppBox in its first child. Awake wires the AppBox back
 * to this slot, the setters forward to it, and pointer enter and exit during a drag tell the
 * dragged AppBox which slot it is over, while the anchor image marks an empty slot as a drop
 * target.
 */
using UI.Hatch;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.HomePages
{
    public class PageBox : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private Image _anchor;

        private AppBox _appBox;

        /// <summary>
        /// Set through Initialize and passed to the AppBox on every SetApp call.
        /// </summary>
        public bool IsSlide { get; private set; }

        public int AppId
        {
            get
            {
                return _appBox.AppId;
            }
        }

        private void Awake()
        {
            _anchor = GetComponent<Image>();
            _appBox = transform.GetChild(0).GetComponent<AppBox>();
            _appBox.Initialize(this);
        }

        public void Initialize(bool isSlide)
        {
            IsSlide = isSlide;
        }

        public void ShowAnchor()
        {
            // An AppId of 0 means the slot is empty; an occupied slot keeps its anchor hidden.
            if (_appBox.AppId != 0)
            {
                return;
            }
            _anchor.color = new Color(1, 1, 1, 1);
        }

        public void HideAnchor()
        {
            _anchor.color = new Color(1, 1, 1, 0);
        }

        public void SetApp(int appId)
        {
            _appBox.SetApp(appId, IsSlide);
        }

        public bool SetNotice(int cfgId, bool set)
        {
            return _appBox.SetNotice(cfgId, set);
        }

        public void ShowGuideNotice(bool isShow)
        {
            _appBox.ShowGuideNotice(isShow);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            var dragGo = eventData.pointerDrag;
            // pointerDrag is null when nothing is being dragged, so plain hovering is ignored;
            // only dragged objects carrying an AppBox are notified.
            if (dragGo == null)
            {
                return;
            }

            var dragApp = dragGo.GetComponent<AppBox>();
            if (dragApp != null)
            {
                dragApp.DragIn(this);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            var dragGo = eventData.pointerDrag;
            if (dragGo == null)
            {
                return;
            }

            var dragApp = dragGo.GetComponent<AppBox>();
            if (dragApp != null)
            {
                dragApp.DragOut();
            }
        }
    }
}
