/*
 * Plays a full-screen task reminder animation with two lines of tip text. It is a lazily created
 * singleton whose prefab comes from an asset bundle. One DOTween sequence is built at creation and
 * kept alive, so that each ShowMessage can set the texts, show the object and restart it. When the
 * sequence completes, it hides the object.
 */
using Config.Manager;
using DG.Tweening;
using Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Common
{
    public class TaskReminder : MonoBehaviour
    {
        public RectTransform ImgBgLeft;
        public RectTransform ImgBgRight;
        public RectTransform ImgBai;
        public RectTransform ImgFen;
        public RectTransform ImgZhi;
        public RectTransform ObjLogoNumber;
        public AnimationCurve AnimCurve4Tip;
        public AnimationCurve AnimCurve4LogoNumber;
        
        //文本提示内容
        public RectTransform ObjTip;
        private const float _animDura01 = 0.1f;
        private const float _animDura03 = 0.3f;
        private const float _animDura07 = 0.7f;
        private Text _textTipTop;
        private Text _textTipBot;
        public Image ImgMaskBg;
        private Ease _animLogoEase = Ease.InQuart;
        private float _animTipDura = 1.5f;
        private static TaskReminder _instance;
        private LazyAssetBundle _uiAsset;
        private Sequence _seq;
        public static TaskReminder Instance
        {
            get
            {
                if (_instance != null) { return _instance; }
                var asset = new LazyAssetBundle("ui", "TaskReminder".ToLower());
                var obj = asset.LoadAsset<GameObject>("TaskReminder");
                var go = Instantiate(obj);
                go.transform.SetParent(UICanvasHelper.Canvas.transform, false);
                // Placing it last among the canvas children draws the reminder on top of the other
                // UI.
                go.transform.SetAsLastSibling();
                _instance = go.GetComponent<TaskReminder>();
                _instance._uiAsset = asset;
                _instance.Initialize();
                return _instance;
            }
        }

        private void Initialize()
        {
            _textTipTop = ObjTip.GetChildComponent<Text>(0);
            _textTipBot = ObjTip.GetChildComponent<Text>(1);
            // Timeline: both background halves slide to plus or minus 1000 during the first 0.3 s.
            // The three logo parts then fly in for 0.1 s each, ending at 0.6 s, and the logo
            // number scales up until 0.9 s. From 0.7 s the two tips move for 1.5 s, shifted by
            // delays of 0.1 and 0.3 s. At 2.2 s the halves leave to plus or minus 1800, and at 2.5
            // s the mask fades in, so the run ends at about 2.8 s.
            _seq = DOTween.Sequence();
            _seq.Insert(0f, ImgBgLeft.DOAnchorPosX(-1000f, _animDura03))
                .Insert(0f, ImgBgRight.DOAnchorPosX(1000f, _animDura03))
                .Append(ImgBai.DOAnchorPos(new Vector2(-472f, 298f), _animDura01).SetEase(_animLogoEase))
                .Append(ImgFen.DOAnchorPos(new Vector2(-314f, 300f), _animDura01).SetEase(_animLogoEase))
                .Append(ImgZhi.DOAnchorPos(new Vector2(-485f, 131f), _animDura01).SetEase(_animLogoEase))
                .Append(ObjLogoNumber.DOScale(new Vector3(1f, 1f, 1f), _animDura03).SetEase(AnimCurve4LogoNumber))
                .Insert(_animDura07, _textTipTop.GetComponent<RectTransform>().DOAnchorPos(new Vector2(209f, 42f), _animTipDura).SetEase(AnimCurve4Tip).SetDelay(_animDura01))
                .Insert(_animDura07, _textTipBot.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-140f, 99f), _animTipDura).SetEase(AnimCurve4Tip).SetDelay(_animDura03))
                .Insert(2.2f, ImgBgLeft.DOAnchorPosX(-1800f, _animDura03).SetEase(Ease.InBack))
                .Insert(2.2f, ImgBgRight.DOAnchorPosX(1800f, _animDura03).SetEase(Ease.InBack))
                .Insert(2.5f, ImgMaskBg.DOFade(1f, _animDura03))
                .SetAutoKill(false).OnComplete(() =>
                {
                    gameObject.SetActive(false);
                });            
        }

        private void OnDestroy()
        {
            _uiAsset.Dispose();
            _instance = null;
        }

        public void ShowMessage(string topTip, string botTip)
        {
            _textTipTop.text = topTip;
            _textTipBot.text = botTip;
            gameObject.SetActive(true);
            // Restart rewinds the sequence to its start values, so a message shown during a run
            // begins the animation again.
            _seq.Restart();
        }
    }
}
