/*
 * Camera scan frame. While enabled it hides the main UI canvas, shows the shared camera plane and
 * streams a webcam texture onto it. Every ScanInterval frames, Update reads a centred square of
 * pixels on the main thread and decodes it with ZXing on a background thread. The thread reports
 * back through _decodeText and _isDecodeSucc, which Update checks on a later frame. A decoded text
 * equal to the expected value closes the frame and starts the manager's unlock animation.
 * DelayInit sizes the sample square and the plane scale 0.1 s after Awake.
 */
using Auxiliary.Utils;
using DG.Tweening;
using Logics.Auxiliary.TimeUtils;
using UI.Common;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;
using ZXing;
using Debug = UnityEngine.Debug;
using Thread = System.Threading.Thread;


namespace UI.Duel
{
    public class DuelScan : Frame
    {
        private DuelManager _duelManager;
        public Button BackButton;

        #region 扫描线控制

        public RectTransform LineAnim;

        #endregion

        #region 扫描控制

        private CameraPlaneController camPlane;

        /// <summary>
        /// Resolved lazily from the home page on first use, so the home page has to exist before
        /// InitScanner runs.
        /// </summary>
        public CameraPlaneController CamPlane
        {
            get
            {
                if (camPlane == null)
                {
                    camPlane = WindowManager.HomePage.CameraPlane;
                }

                return camPlane;
            }
        }

        private Material _material;
        private WebCamTexture _webCamTex;

        private int _posX;
        private int _posY;
        /// <summary>
        /// Counts frames since OnEnable; a decode starts only on frames where the count is a
        /// multiple of ScanInterval.
        /// </summary>
        private int _frame;
        private int _blockSize;
        /// <summary>
        /// Set on the main thread before a decode thread starts and cleared by that thread. At most
        /// one decode runs at a time, and the frames in between are skipped.
        /// </summary>
        private bool _isDecoding;
        private Color32[] _target;

        #endregion

        #region 扫描线控制

        private Tweener _lineTween;

        #endregion

        private string _decodeText;
        private bool _isDecodeSucc;

        /// <summary>
        /// Requested capture size and decode interval in frames; at 60 fps an interval of 8 gives
        /// about 7.5 decode attempts per second.
        /// </summary>
        private const int RequestedWidth = 640;
        private const int RequestedHeight = 480;
        private const int ScanInterval = 8;

        protected override void Awake()
        {
            base.Awake();
            InitScanner();
            BackButton.onClick.AddListener(FrameStack.Backtrack);

            // The scan line loops from its current anchor Y to 0 over 5 s with no end; it stays
            // paused until OnEnable.
            _lineTween = LineAnim.DOAnchorPosY(0f, 5f).SetLoops(-1);
            _lineTween.Pause();
        }

        public void Init(DuelManager duel)
        {
            _duelManager = duel;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UICanvasHelper.Canvas.gameObject.SetActive(false);
            CamPlane.gameObject.SetActive(true);

            _webCamTex.Play();
            // Resets the frame count and decode flags so that a result from an earlier session is
            // not replayed.
            _frame = 0;
            _isDecoding = false;
            _isDecodeSucc = false;
            _lineTween.Play();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            UICanvasHelper.Canvas.gameObject.SetActive(true);
            _lineTween.Pause();
            _webCamTex.Stop();
            CamPlane.gameObject.SetActive(false);
        }

        private BarcodeReader _barReader;

        private void Update()
        {
            _material.mainTexture = _webCamTex;

            ++_frame;
            if (_isDecoding)
            {
                return;
            }

            // A result posted by the decode thread is handled here on the main thread, on a frame
            // after the thread set it.
            if (_isDecodeSucc)
            {
                _isDecodeSucc = false;
                OnScanFinished(_decodeText);
                return;
            }

            if (_frame % ScanInterval != 0)
                return;
            _isDecoding = true;
            // The sample region comes from DelayInit. If a decode starts before DelayInit has
            // run, _blockSize and _target are still unset. The pixels are read here: the texture
            // can only be read on the main thread.
            var colors = _webCamTex.GetPixels(_posX, _posY, _blockSize, _blockSize);
            // The thread converts each float channel to a byte in the shared _target buffer (0.5
            // becomes 127) and then decodes. Decode exceptions are swallowed and treated like
            // finding no code.
            new Thread(() =>
            {
                for (int x = 0; x != _blockSize; ++x)
                {
                    for (int y = 0; y != _blockSize; ++y)
                    {
                        int i = x + y * _blockSize;

                        _target[i].r = (byte)(colors[i].r * 255);
                        _target[i].g = (byte)(colors[i].g * 255);
                        _target[i].b = (byte)(colors[i].b * 255);
                        _target[i].a = 255;
                    }
                }

                try
                {
                    var result = _barReader.Decode(_target, _blockSize, _blockSize);
                    if (result != null)
                    {
                        _decodeText = result.Text;
                        _isDecodeSucc = true;
                    }
                }
                catch
                {
                }

                // Cleared whether or not a code was found, so the next interval can start another
                // decode.
                _isDecoding = false;

            }).Start();
        }

        private void OnScanFinished(string qrMessage)
        {
            // Only this exact text triggers the unlock. Any other decoded text is dropped, and
            // scanning continues on later intervals.
            if (qrMessage == "雷神龙001")
            {
                FrameStack.Backtrack();
                _duelManager.PanelShow();
            }
        }

        private void InitScanner()
        {
            // AutoRotate and TryInverted make ZXing also try rotated and colour-inverted versions
            // of the sample.
            _barReader = new BarcodeReader()
            {
                AutoRotate = true,
                TryInverted = true,
            };
            _webCamTex = new WebCamTexture(RequestedWidth, RequestedHeight, 30);

            _material = CamPlane.GetComponent<Renderer>().material;
          
            // The sample geometry and the plane scale are set up 0.1 s later by DelayInit.
            TimerWheel.AddUiTimer(0.1f, DelayInit);
        }

        private void DelayInit()
        {
            // 创建一块取样区域，不能用全部大小的图来识别（太慢了亲测）
            // 故此，导致了无法通过横竖屏来控制扫描
            int width = _webCamTex.width;
            int height = _webCamTex.height;

            // The square's side is two thirds of the shorter side. For a 640x480 texture that is
            // 320, giving a 320x320 buffer at (160, 80).
            _blockSize = (int) (System.Math.Min(width, height) / 3f * 2f);
            _target = new Color32[_blockSize * _blockSize];

            _posX = (width - _blockSize) >> 1;
            _posY = (height - _blockSize) >> 1;
            Debug.Log($">>> {_posX} {_posY} {_blockSize}");
            CorrectScreenRatio();
        }

        private void CorrectScreenRatio()
        {
            // 准备摄像机屏幕，让其正好填充全屏
            int width = _webCamTex.width;
            int height = _webCamTex.height;
            float webCamRatio = width * 1f / height;
            // CameraPlane 默认是长条的，所以要保证长边再长边上，短边也一样
            int longSide = Mathf.Max(Screen.width, Screen.height);
            int shortSide = Mathf.Min(Screen.width, Screen.height);
            // Screen aspect (long side over short side) divided by the webcam aspect. For example,
            // a 1920x1080 screen with a 640x480 feed gives 1.778 / 1.333 = 1.333, which is passed
            // to the plane's scale correction.
            float screenRatio = longSide * 1f / shortSide / webCamRatio;

            CamPlane.CorrectPlaneScale(screenRatio);
        }
    }
}
