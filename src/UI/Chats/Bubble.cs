/*
 * Runs the scrolling chat barrage, where each Bubble slides left across its row at a constant
 * speed and then restarts or hands its row slot to another bubble allocated through ChatSocial.
 * Bubbles shown as Null are blank targets with an enabled collider. A Bullet that touches one
 * calls OnHit, which pauses the slide, moves the bubble to the middle and opens its text input.
 * OnSureClick sends the typed text as a barrage request and resumes the slide from the hit point.
 * Bubbles shown as Data carry received barrages and use a pass counter to pick the next barrage
 * for their row; Initialize must run before RefreshAnchorPos, which starts the first slide.
 */
using Config;
using Config.Manager;
using Config.Script;
using DG.Tweening;
using UI.Common;
using UI.Widgets;
using UI.Widgets.Radio.Tab;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using NetMsg;
using Logics.Players;
using Toggle = UnityEngine.UI.Toggle;

/// <summary>
/// Null marks a blank bubble that can be shot and filled in; Data marks one that displays a barrage
/// taken from ChatSocial.Barrages.
/// </summary>
public enum BubbleInfoType
{
    Null, Data
}

namespace UI.Chats
{
    public class Bubble : MonoBehaviour, Auxiliary.Algorithm.IRecyclable
    {
        public BubbleType BubbleType { get; private set; }

        public Button SureBt;
        public GameObject InputGo;
        public Text DesText;
        public float Speed;
        public float ScaleValue;
        public float ScaleValueSpecial;
        private RectTransform _rt;
        private Image _image;
        private Image _bgImg;
        private Image _animationImg;
        private Tweener _scaleTween;
        private Tweener _bubbleMoveTween;
        private Text _inputText;
        /// <summary>
        /// Row this bubble occupies, which is also the first index of that row's barrages in the
        /// Barrages list.
        /// </summary>
        private int _bubbleYIndex;
        /// <summary>
        /// Number of completed passes, used to step through the row's barrages one pass at a time.
        /// </summary>
        private int _wheelNumber;
        /// <summary>
        /// Start position that is restored at the end of every pass.
        /// </summary>
        private Vector2 _anchoredPosition;
        /// <summary>
        /// Position where a bullet hit the bubble; OnSureClick returns the bubble here before the
        /// slide resumes.
        /// </summary>
        private Vector2 _bubbleTrigglePoint;
        private BubbleInfoType _type;
        private bool _isInit;
        private ChatSocial _chatSocial;

        public Bubble Initialize(ChatSocial chatSocial, BubbleType bubbleType)
        {
            // Child order is fixed: children 0, 1 and 2 are the three images that ChangeColor
            // recolours together.
            _image = transform.GetChild(0).GetComponent<Image>();
            _bgImg = transform.GetChild(1).GetComponent<Image>();
            _animationImg = transform.GetChild(2).GetComponent<Image>();
            _rt = GetComponent<RectTransform>();

            _rt.SetAsFirstSibling();
            _inputText = InputGo.transform.GetChild(1).GetComponent<Text>();
            InputGo.SetActive(false);
            BubbleType = bubbleType;
            _chatSocial = chatSocial;

            SureBt.onClick.AddListener(OnSureClick);
            return this;
        }

        public void RefreshAnchorPos(int bubbleYIndex, Vector2 anchoredPosition)
        {
            _anchoredPosition = anchoredPosition;
            _rt.anchoredPosition = anchoredPosition;
            _bubbleYIndex = bubbleYIndex;
            _isInit = true;
            StartMove();
        }

        public void Display(string content, BubbleInfoType type = BubbleInfoType.Null, int wheelNumber = 0)
        {
            _wheelNumber = wheelNumber;
            _type = type;
            switch (_type)
            {
                case BubbleInfoType.Null:
                    // An enabled collider lets a Bullet trigger OnHit, while Data bubbles disable
                    // it, so only blank bubbles can be shot.
                    GetComponent<BoxCollider2D>().enabled = true;
                    DesText.text = content;
                    ChangeColor(new Color(0, 0, 0, 0.2f));
                    // Auto-kill is off so the finished tween can still be replayed instead of
                    // being discarded on completion.
                    _scaleTween = _rt.DOScale(ScaleValue, 0.1f).SetAutoKill(false);
                    _scaleTween.PlayForward();
                    break;
                case BubbleInfoType.Data:
                    GetComponent<BoxCollider2D>().enabled = false;
                    DesText.text = content;
                    ChangeColor(Color.white);
                    _scaleTween = _rt.DOScale(ScaleValueSpecial, 0.1f);
                    _scaleTween.PlayForward();
                    break;
            }
        }

        private void OnEnable()
        {
            // Only after RefreshAnchorPos has given a start position; a pooled bubble enabled
            // before that does not move.
            if (_isInit)
            {
                StartMove();
            }
        }

        private void OnDisable()
        {
            // Killing the slide keeps a recycled, deactivated bubble from moving on or reaching
            // OnMoveStop.
            _bubbleMoveTween?.Kill();
        }

        private void StartMove()
        {
            var width = _rt.rect.width;
            // The duration keeps the speed at Speed units per second over the distance to -width,
            // where the bubble has fully left: x = 800, width = 200 and Speed = 100 give 10 s.
            var time = (_rt.anchoredPosition.x + width) / Speed;
            _bubbleMoveTween = _rt.DOAnchorPosX(-width, time).OnComplete(OnMoveStop);
            _bubbleMoveTween.SetEase(Ease.Linear);
            _bubbleMoveTween.Play();
        }

        private void OnSureClick()
        {
            // Empty input keeps the input open and sends nothing.
            if (_inputText.text == string.Empty)
            {
                return;
            }
            // Disabling the collider stops further hits and also tells OnMoveStop that this blank
            // bubble was used, so it is replaced at the end of the pass.
            GetComponent<BoxCollider2D>().enabled = false;
            _chatSocial.DragonRect.GetComponent<Button>().enabled = true;
            transform.SetAsFirstSibling();

            DesText.text = _inputText.text;

            InputGo.SetActive(false);
            // The slide tween was paused in OnHit, so playing it again continues toward -width
            // from the restored hit point.
            _rt.DOAnchorPos(_bubbleTrigglePoint, 0.1f).OnComplete(() => { _bubbleMoveTween.Play(); });
            _rt.DOScale(ScaleValueSpecial, 0.1f);

            // The bubble's own type goes out as the shape id, which the Data path later maps back
            // to a bubble type.
            Player.Instance.Chat.LaunchBarrageReq(new BarrageInfo { ShapeId = (uint)BubbleType, Barrage = _inputText.text });
            // Lifts the back-navigation block set in OnHit.
            FrameStack.BlockBacktrack = false;
        }

        private void OnMoveStop()
        {
            _rt.anchoredPosition = _anchoredPosition;
            var socialBubble = GetComponentInParent<ChatSocial>();
            var bubble = this;
            switch (_type)
            {
                case BubbleInfoType.Null:
                    // A used blank bubble is freed and a blank bubble of a newly generated type
                    // takes its row; an unused one falls through and simply restarts its pass.
                    if (!GetComponent<BoxCollider2D>().enabled)
                    {
                        socialBubble.FreeBubble(this);
                        var bubbleType = socialBubble.GenBubbleType();
                        bubble = socialBubble.AllocBubble(bubbleType, _bubbleYIndex);
                        bubble.Display("");
                        return;
                    }
                    break;
                case BubbleInfoType.Data:
                    _wheelNumber++;
                    var socialCfg = ChatManager.Instance.SocialCfg.Cont;
                    var pointYCount = socialCfg.PointY.Length;
                    var barrageCountMax = socialCfg.BarrageCountMax;
                    // Each row owns every pointYCount-th barrage starting at its row index, with
                    // barrageCountMax / pointYCount slots: with 3 rows and a maximum of 12, row 1
                    // on pass 2 reads index 1 + 2 * 3 = 7. BarrageCountMax must be at least
                    // PointY.Length, or the divisor is zero and the % throws.
                    int index = _bubbleYIndex + (_wheelNumber % (barrageCountMax / pointYCount)) * pointYCount;
                    var barrages = socialBubble.Barrages;
                    // Past the end of the received list the row wraps back to its first barrage
                    // and restarts the count.
                    if (index >= barrages.Count)
                    {
                        _wheelNumber = 0;
                        index = _bubbleYIndex;
                    }

                    var barrageInfo = barrages[index];

                    // A barrage of another shape needs a bubble of that type, so this one is freed
                    // and the new bubble carries on with the same pass count.
                    if (bubble.BubbleType != (BubbleType)barrageInfo.ShapeId)
                    {
                        socialBubble.FreeBubble(this);
                        var bubbleType = (BubbleType)barrageInfo.ShapeId;
                        bubble = socialBubble.AllocBubble(bubbleType, _bubbleYIndex);
                    }

                    bubble.Display(barrageInfo.Barrage, BubbleInfoType.Data, _wheelNumber);
                    break;
            }
            // bubble may be the newly allocated one, so its own RectTransform is placed and
            // started rather than this one's.
            bubble._rt.anchoredPosition = _anchoredPosition;
            bubble.StartMove();
        }

        public void OnHit()
        {
            // Back navigation and the dragon button stay blocked while the input is open;
            // OnSureClick undoes both.
            FrameStack.BlockBacktrack = true;
            _chatSocial.DragonRect.GetComponent<Button>().enabled = false;
            transform.SetAsLastSibling();
            _bubbleMoveTween.Pause();
            _bubbleTrigglePoint = _rt.anchoredPosition;
            // X is half the screen width in canvas units minus half the enlarged width: a
            // 1080-pixel screen at scale factor 1, width 200 and ScaleValueSpecial 1.5 give 540 -
            // 150 = 390.
            _rt.DOAnchorPos(new Vector2(Screen.width / 2f / UICanvasHelper.Canvas.scaleFactor - _rt.rect.width / 2f * ScaleValueSpecial, 0), 1f).OnComplete(ChooseScale);
            _scaleTween = _rt.DOScale(ScaleValueSpecial, 0.1f);
        }

        private void ChooseScale()
        {
            // Reverses whichever tween _scaleTween holds at this point, then shows the input on a
            // white bubble.
            _scaleTween.PlayBackwards();
            ChangeColor(Color.white);
            InputGo.SetActive(true);
        }

        private void ChangeColor(Color color)
        {
            _image.color = color;
            _bgImg.color = color;
            _animationImg.color = color;
        }

        public void Dispose()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Recycle only deactivates the bubble for reuse, and deactivation runs OnDisable, which
        /// kills the slide; Dispose destroys it outright.
        /// </summary>
        public void Recycle()
        {
            gameObject.SetActive(false);
        }
    }




    /// <summary>
    /// Projectile that falls to y = -1300 in one second and destroys itself there, or earlier when
    /// it reaches a bubble.
    /// </summary>
    public class Bullet : MonoBehaviour
    {
        public RectTransform BulletRT;
        private void Start()
        {
            BulletRT.DOAnchorPosY(-1300, 1f).OnComplete(() =>
            {
                Destroy(gameObject);
            });
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // Only objects whose name starts with B count as bubbles, and disabled colliders raise
            // no triggers, so Data bubbles and used bubbles are never hit.
            if (other.name.StartsWith("B"))
            {
                other.GetComponent<Bubble>().OnHit();

                Destroy(gameObject);
            }
        }
    }
}
