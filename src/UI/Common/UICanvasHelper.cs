/*
 * Gives static, cached access to the scene's root canvas, found by the object name "Canvas", and
 * to its three layer children, picked by position. Each getter looks its object up again whenever
 * the cached value is null. Unity's null check is also true for destroyed objects, so stale layers
 * are fetched again. Clear drops only the canvas reference.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Common
{
    public static class UICanvasHelper
    {
        private static Canvas _canvas;
        private static Transform _pagebg;
        private static Transform _windowsLayer;
        private static Transform _fixedLayer;
        public static Canvas Canvas
        {
            get
            {
                if (_canvas == null)
                {
                    _canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
                }
                return _canvas;
            }
        }

        public static Transform BackGroundLayer
        {
            get
            {
                if (_pagebg == null)
                {
                    // Layers are picked by child position, so the canvas must keep page
                    // background, windows and fixed background as children 0, 1 and 2.
                    _pagebg = Canvas.transform.GetChild((int)LayerOrder.Pagebg);
                }
                return _pagebg;
            }
        }

        public static Transform WindowsLayer
        {
            get
            {
                if (_windowsLayer == null)
                {
                    _windowsLayer = Canvas.transform.GetChild((int)LayerOrder.Windows);
                }
                return _windowsLayer;
            }
        }

        public static Transform FixedLayer
        {
            get
            {
                if (_fixedLayer == null)
                {
                    _fixedLayer = Canvas.transform.GetChild((int)LayerOrder.Fixedbg);
                }
                return _fixedLayer;
            }
        }

        public static void SetFixedLayerColor(Color clr)
        {
            // The fixed layer's own image and its first two child images all get the same colour.
            var post = FixedLayer.GetChild(0).GetComponent<Image>();
            var mask = FixedLayer.GetChild(1).GetComponent<Image>();
            FixedLayer.GetComponent<Image>().color = clr;
            post.color = clr;
            mask.color = clr;
        }

        private static float ScaleFactor { get { return Canvas.scaleFactor; } }

        /// <summary>
        /// Converts screen pixels to canvas units; for example, 1920 pixels at scale factor 1.5
        /// gives a width of 1280.
        /// </summary>
        public static float ScreenWidth { get { return Screen.width / ScaleFactor; } }
        
        public static void Clear()
        {
            _canvas = null;
        }

        private enum LayerOrder
        {
            Pagebg = 0,
            Windows = 1,
            Fixedbg = 2,
        }
    }
}
