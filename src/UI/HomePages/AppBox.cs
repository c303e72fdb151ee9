/*
 * Renders one app slot on a home page and lets the player open it or move it to another slot.
 * SetApp looks up the app on the player and takes its name and icon from a dragon or egg config
 * (for Breed and Hatch apps) or from the app config. Pointer and drag events are routed by the
 * home page's MenuState. In Normal and Slide they go to the page scroller, or, in Normal, a
 * release opens the app. In OnDrag they drive a floating AppBoxDragItem and drop the app into
 * whatever PageBox was last passed to DragIn.
 */
using Config;
using Config.Script;
using Logics;
using Logics.Auxiliary;
using Logics.Players;
using NetMsg;
using UI.Widgets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.HomePages
{
    public class AppBox : Selectable, IEndDragHandler, IDragHandler, IBeginDragHandler
    {
        /// <summary>
        /// Zero means the slot is empty. It is also zeroed while this box's app is being dragged
        /// away.
        /// </summary>
        public int AppId { get; private set; }

        private Text _appName;
        private Image _image;
        private GameObject _noticePointObj;
        /// <summary>
        /// Copied from SetApp. It gates whether OnDrag in Slide state forwards movement to the page
        /// scroller.
        /// </summary>
        private bool _isCanSlide;

        private PageBox _parent;
        /// <summary>
        /// Drop target for the current drag. DragIn and DragOut set it, OnBeginDrag seeds it with
        /// the owning page, and OnEndDrag reads it.
        /// </summary>
        private PageBox _dragIn;
        /// <summary>
        /// True only between a drag start in OnDrag state and its OnEndDrag. OnPointerUp uses it to
        /// tell a real drag from a bare release.
        /// </summary>
        private bool _isInDragging;

        /// <summary>
        /// Must run before any other call. It caches the child Text, the Image on this object and
        /// the second child (index 1) as the notice marker, so the prefab needs at least two
        /// children.
        /// </summary>
        public void Initialize(PageBox parent)
        {
            _appName = GetComponentInChildren<Text>();
            _image = GetComponent<Image>();

            _noticePointObj = transform.GetChild(1).gameObject;

            AppId = 0;
            _parent = parent;
            _isInDragging = false;
        }

        public void SetApp(int appId, bool isSlide)
        {
            AppId = appId;
            _isCanSlide = isSlide;

            // An id of 0 hides the whole box rather than drawing an empty slot.
            if (appId == 0)
            {
                Clear();
                return;
            }

            HomePage homePage = WindowManager.HomePage;

            App app = Player.Instance.AppSets.GetApplication(AppId);
            switch ((AppType)app.CfgId)
            {
                case AppType.Breed:
                {
                    // Breed and Hatch apps show the dragon or egg chosen in Params[1], not the
                    // generic app entry.
                    DragonCfg breed = homePage.GetDragonCfg((int)app.Params[1]);
                    _appName.text = breed.Name;
                    _image.sprite = homePage.GetAppSprite(breed.AppIcon);
                    break;
                }
                case AppType.Hatch:
                {
                    EggCfg egg = homePage.GetEggCfg((int) app.Params[1]);
                    _appName.text = egg.Name;
                    _image.sprite = homePage.GetAppSprite(egg.AppIcon);
                    break;
                }

                default:
                {
                    AppCfg appCfg = homePage.GetAppCfg(app.CfgId);
                    _appName.text = appCfg.Name;
                    _image.sprite = homePage.GetAppSprite(appCfg.Icon);
                    break;
                }
            }

            gameObject.SetActive(true);

            RefreshNotice(app.CfgId);
        }

        /// <summary>
        /// Returns true only when this box holds an app whose config id matches. A caller can offer
        /// the same notice to every box and learn which one took it.
        /// </summary>
        public bool SetNotice(int cfgId, bool @set)
        {
            if (AppId == 0)
                return false;

            App app = Player.Instance.AppSets.GetApplication(AppId);
            if (cfgId != app.CfgId)
                return false;

            _noticePointObj.SetActive(@set);
            return true;
        }

        public void ShowGuideNotice(bool isShow)
        {
            HomePage homePage = WindowManager.HomePage;

            if (isShow)
            {
                // The guide effect is parented under the notice marker, so it is shown and hidden
                // together with that marker.
                Instantiate(homePage.UIAsset.LoadAsset<GameObject>(homePage.HomePageCfg.Cont.GuideEffect),
                    _noticePointObj.transform, false);
            }
            else
            {
                // Only the first child is removed, so one hide call undoes one show call.
                if (_noticePointObj.transform.childCount > 0)
                    Destroy(_noticePointObj.transform.GetChild(0).gameObject);
            }
        }

        #region UI

        private void Clear()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Color channels all go to zero, which makes the box fully transparent but keeps it active
        /// so it still receives drag events. AlphaShow restores opaque white but does not turn the
        /// notice marker back on.
        /// </summary>
        private void AlphaHide()
        {
            _image.color = Vector4.zero;
            _appName.color = Vector4.zero;
            _noticePointObj.SetActive(false);
        }

        private void RefreshNotice(int cfgId)
        {
            if (cfgId == 0)
                return;

            _noticePointObj.SetActive(Notifier.CheckNotice(cfgId));
        }

        private void AlphaShow()
        {
            _image.color = Vector4.one;
            _appName.color = Vector4.one;
        }

        #endregion

        #region DragOperation

        public void DragIn(PageBox box)
        {
            _dragIn = box;
        }

        public void DragOut()
        {
            _dragIn = null;
        }

        /// <summary>
        /// In Normal state the gesture is handed to the page scroller. In OnDrag state the app is
        /// lifted out of the slot.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            HomePage homePage = WindowManager.HomePage;

            switch (homePage.State)
            {
                case HomePage.MenuState.Normal:
                {
                    homePage.OnBeginSp(eventData);
                    break;
                }
                case HomePage.MenuState.OnDrag:
                {
                    _isInDragging = true;

                    AlphaHide();
                    _dragIn = _parent;
                    // Show copies this box's AppId into the drag item, so it must run before AppId
                    // is cleared on the next line.
                    AppBoxDragItem.Instance.Show(this, _appName.text, _image.sprite);
                    AppId = 0;
                    _parent.ShowAnchor();
                    break;
                }
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            HomePage homePage = WindowManager.HomePage;
            switch (homePage.State)
            {
                case HomePage.MenuState.OnDrag:
                {
                    AppBoxDragItem.Instance.UpdatePositionAsync(eventData);
                    break;
                }
                case HomePage.MenuState.Slide:
                {
                    // Slots whose page can't slide ignore scroll movement in Slide state.
                    if (_isCanSlide)
                        homePage.OnDragSp(eventData);
                    break;
                }
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            HomePage homePage = WindowManager.HomePage;
            switch (homePage.State)
            {
                case HomePage.MenuState.OnDrag:
                {
                    _isInDragging = false;
                    AppBoxDragItem item = AppBoxDragItem.Instance;
                    item.Hide();
                    // With a target: if the target is a different page box, this box first takes
                    // the target's current app, then the target receives the dragged app, so the
                    // two trade places. Without a target, the dragged id is put back into this
                    // box.
                    if (_dragIn != null)
                    {
                        if (_dragIn != _parent)
                        {
                            SetApp(_dragIn.AppId, _parent.IsSlide);
                        }
                        _dragIn.SetApp(item.AppId);
                        _dragIn = null;
                    }
                    else
                    {
                        AppId = item.AppId;
                    }

                    
                    AlphaShow();
                    homePage.ChangeState(HomePage.MenuState.Normal);
                    // Marks the page for refresh after the rearrangement.
                    homePage.MarkDirty();
                    break;
                }
                case HomePage.MenuState.Slide:
                {
                    homePage.OnEndDragSp(eventData);
                    break;
                }
            }
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            HomePage homePage = WindowManager.HomePage;
            homePage.OnPointerDown(eventData);
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            HomePage homePage = WindowManager.HomePage;
            homePage.OnPointerUp(eventData);
            switch (homePage.State)
            {
                case HomePage.MenuState.Normal:
                {
                    OnAppBoxClick();
                    break;
                }
                case HomePage.MenuState.OnDrag:
                {
                    // Entering OnDrag without an actual drag would otherwise leave the page stuck.
                    // The end-of-drag path hides the item and returns the page to Normal.
                    if (!_isInDragging)
                        OnEndDrag(eventData);

                    break;
                }
            }
        }

        #endregion

        #region EventProcess

        /// <summary>
        /// Opens the window for the app this slot holds, looked up by AppId.
        /// </summary>
        private void OnAppBoxClick()
        {
            var app = Player.Instance.AppSets.GetApplication(AppId);
            WindowManager.Show(app);
        }

        #endregion
    }
}
