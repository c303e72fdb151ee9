/*
 * Forwards pointer releases on the slider to the WallpaperItem found up its parent chain at Awake,
 * which decides whether the slider opens.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.Wallpaper
{
    public class WallpaperSlider : MonoBehaviour, IPointerUpHandler
    {
        private WallpaperItem _wallpaperItem;
        private void Awake()
        {
            _wallpaperItem = GetComponentInParent<WallpaperItem>();
        }
        public void OnPointerUp(PointerEventData eventData)
        {
            _wallpaperItem.OnPointerUp(eventData);
        }
    }
}
