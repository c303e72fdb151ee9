/*
 * Provides a single floating copy of an app icon that follows the pointer while an AppBox is being
 * moved. It is created on first access from the home page's UI bundle under the page canvas.
 * OnDestroy clears the static reference so a later access builds it again. Each drag step moves it
 * to the pointer, and pointer positions near either screen edge flip the home page to the previous
 * or next page.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Config;
using UI.Widgets;

namespace UI.HomePages
{
    public class AppBoxDragItem : MonoBehaviour
    {
        private static AppBoxDragItem _item;
        public static AppBoxDragItem Instance
        {
            get
            {
                if (_item == null)
                    _item = Init();
                return _item;
            }
        }

        /// <summary>
        /// Copied from the source box in Show. AppBox reads it back on drop.
        /// </summary>
        public int AppId { get; private set; }

        private Text _appName;
        private Image _image;
        private RectTransform _mainRTrans;

        /// <summary>
        /// Half the item's width in screen units. For example, a width of 160 gives an 80-unit edge
        /// zone on each side.
        /// </summary>
        private float _dragSwitchRange;
        private static AppBoxDragItem Init()
        {
            var homePage = WindowManager.HomePage;
            return Instantiate(homePage.UIAsset.LoadAsset<GameObject>("AppBoxDragItem"), homePage.ParentCanvas.transform, false).GetComponent<AppBoxDragItem>().Initialize();
        }
        private AppBoxDragItem Initialize()
        {
            _appName = GetComponentInChildren<Text>();
            _image = GetComponent<Image>();
            // The parent's rectangle is used as the plane for converting screen points to world
            // positions.
            _mainRTrans = transform.parent.GetComponent<RectTransform>();

            _dragSwitchRange = GetComponent<RectTransform>().rect.width * 0.5f;
            return this;
        }

        public void Show(AppBox appbox, string appName,  Sprite image)
        {
            gameObject.SetActive(true);
            _appName.text = appName;
            _image.sprite = image;
            transform.position = appbox.transform.position;

            AppId = appbox.AppId;
        }

        public async void UpdatePositionAsync(PointerEventData eventData)
        {
            HomePage homePage = WindowManager.HomePage;
            Vector2 pos = eventData.position;
            // Pointer in the left edge zone turns to the previous page, and in the right zone it
            // awaits the next page. Between them, only the icon moves.
            if (pos.x <= _dragSwitchRange)
            {
                homePage.DragToPrevPage();
            }
            else if (pos.x >= Screen.width - _dragSwitchRange)
            {
                await homePage.DragToNextPageAsync(true);
            }

            //DragItem自身的改变
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(_mainRTrans, pos, eventData.pressEventCamera,
                out Vector3 position))
            {
                this.transform.position = position;
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            _item = null;
        }
    }
}
