/*
 * Shows one shared modal message box, loaded from an asset bundle on first use and placed on the
 * UI canvas. Callers configure it through SetStyle, SetText, SetBackground, SetPicture and
 * SetButton, and then call Show. Show returns the box itself, which can be awaited through its
 * single awaiter. The await ends when an OK or Cancel press, a background click or the optional
 * timer hides the box and passes the chosen button to the awaiter. While the box is enabled, frame
 * backtracking is blocked. Disabling it resets the text colour, and Show restores the last colour
 * when the same Tag is shown again.
 */
using System;
using System.Runtime.CompilerServices;
using DG.Tweening;
using Logics.Auxiliary.TimeUtils;
using NetMsg;
using UI.Widgets;
using Auxiliary.Utils;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Color = UnityEngine.Color;
using Logics.Players;
using Logics.Auxiliary;
using Config.Manager;

namespace UI.Common
{
    public class MessageBox : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// Single reusable awaiter: IsCompleted is always false, so every await registers a
        /// continuation that SetResult drops with Clear and then invokes once.
        /// </summary>
        public class MessageBoxAwaiter : INotifyCompletion
        {
            private MessageBoxButton _result;
            private Action _continuation;
            public bool IsCompleted { get { return false; } }
            /// <summary>
            /// Only one continuation is stored, so if two callers await at the same time, only the
            /// one that registered last is resumed.
            /// </summary>
            public void OnCompleted(Action action)
            {
                _continuation = action;
            }
            public void SetResult(MessageBoxButton button)
            {
                _result = button;
                var continuation = _continuation;
                Clear();
                if (continuation != null)
                {
                    continuation();
                }
            }
            public MessageBoxButton GetResult()
            {                
                return _result;
            }
            /// <summary>
            /// Called by SetResult before it resumes the caller, so a later close does not resume a
            /// caller that already finished, while an await made by the resumed code is kept.
            /// </summary>
            public void Clear()
            {
                _continuation = null;
            }
        }

        /// <summary>
        /// Names the current layout, so ShowCommon can skip restyling when the box is already set
        /// up as a common message.
        /// </summary>
        public string Tag;
        public bool BGClickable;
        private readonly Vector2 _commonBackground = new Vector2(820f, 220f);
        private Image _background;
        private Image _picture;
        private Text _text;
        private GameObject _buttons;
        private Button _ok;
        private Button _cancel;
        private const float _commonTextwidth = 810f;
        private static MessageBox _instance;
        private MessageBoxAwaiter _awaiter;
        private LazyAssetBundle _assetBundle;
        private string _lastMsgTag;
        private Color _lastTextColor;
        /// <summary>
        /// Counts calls to Show, so a timer from an earlier showing can tell that the box has since
        /// been shown again.
        /// </summary>
        private int _shows;

        /// <summary>
        /// Creates the box on first access by loading the prefab from the bundle and parenting it
        /// to the canvas; OnDestroy clears this reference, so the next access reloads it.
        /// </summary>
        public static MessageBox Instance
        {
            get
            {
                if (_instance != null) { return _instance; }
                var asset = new LazyAssetBundle("ui", "MessageBox".ToLower());
                var obj = asset.LoadAsset<GameObject>("MessageBox");
                var go = Instantiate(obj, UICanvasHelper.Canvas.transform, false);
                _instance = go.GetComponent<MessageBox>();
                _instance.Initialize(asset);
                return _instance;
            }
        }

        private void Initialize(LazyAssetBundle assetBundle)
        {
            _assetBundle = assetBundle;
            // Widgets are found by child position: background, then picture, text and button
            // holder under it, and then OK and Cancel inside the holder.
            _background = transform.GetChild(0).GetComponent<Image>();
            var bgTransform = _background.transform;
            _picture = bgTransform.GetChild(0).GetComponent<Image>();
            _text = bgTransform.GetChild(1).GetComponent<Text>();
            _buttons = bgTransform.GetChild(2).gameObject;
            _awaiter = new MessageBoxAwaiter();
            var btnSockTransform = _buttons.transform;
            _ok = btnSockTransform.GetChild(0).GetComponent<Button>();
            _cancel = btnSockTransform.GetChild(1).GetComponent<Button>();
            _ok.onClick.AddListener(() => { OnButtonClick(); });
            _cancel.onClick.AddListener(() => { OnButtonClick(MessageBoxButton.Cancel); });
        }

        public void SetBackground(Sprite sprite, Vector2 size)
        {
            _background.sprite = sprite;
            _background.type = Image.Type.Sliced;
            _background.GetComponent<RectTransform>().sizeDelta = size;
        }

        public void SetPicture(Sprite sprite, Vector2 size)
        {
            _picture.sprite = sprite;
            _picture.GetComponent<RectTransform>().sizeDelta = size;
        }

        public void SetText(string text, float widthLimit)
        {
            float totalWidth = 0f, maxHeight = 0f;
            // The text rect is sized to the measured size of the string wrapped at widthLimit, so
            // the box fits its content.
            TextHelper.CalculateSize(_text.font, _text.fontSize, _text.fontStyle, text, widthLimit, 0f, ref totalWidth, ref maxHeight);
            _text.text = text;
            _text.GetComponent<RectTransform>().sizeDelta = new Vector2(totalWidth, maxHeight);
        }

        public void SetTextColor(Color color)
        {
            _lastTextColor = color;
            _text.color = color;
        }

        /// <summary>
        /// Only buttons already switched on are restyled, so SetStyle must run before this; an
        /// empty name keeps the button's current label.
        /// </summary>
        public void SetButton(Sprite sprite, Vector2 size, Color color, string ok = "", string cancel = "")
        {
            if (_ok.gameObject.activeSelf)
            {
                SetButtonInfo(_ok, sprite, size, ok, color);
            }
            if (_cancel.gameObject.activeSelf)
            {
                SetButtonInfo(_cancel, sprite, size, cancel, color);
            }
        }

        private void SetButtonInfo(Button button, Sprite sprite, Vector2 size, string buttonName, Color color)
        {
            button.image.sprite = sprite;
            button.image.color = color;
            button.GetComponent<RectTransform>().sizeDelta = size;
            if (buttonName != string.Empty)
            {
                // The box may still be hidden here, so its inactive label is looked up too.
                button.GetComponentInChildren<Text>(true).text = buttonName;
            }
        }

        /// <summary>
        /// Style is a flag set. With neither OK nor Cancel set, for example Text alone, the button
        /// row is hidden and a click on the background closes the box instead.
        /// </summary>
        public void SetStyle(MessageBoxStyle style)
        {
            _picture.gameObject.SetActive((style & MessageBoxStyle.Picture) != 0);
            _text.gameObject.SetActive((style & MessageBoxStyle.Text) != 0);
            var hasOk = style & MessageBoxStyle.Ok;
            var hasCancel = style & MessageBoxStyle.Cancel;
            if(((int)hasOk + (int)hasCancel) == 0)
            {
                _buttons.SetActive(false);
                BGClickable = true;
                return;
            }
            _buttons.SetActive(true);
            BGClickable = false;
            _ok.gameObject.SetActive(hasOk != 0);
            _cancel.gameObject.SetActive(hasCancel != 0);
        }

        public MessageBox Show(float timer = 0f)
        {
            // OnDisable resets the text to white, so a box reopened with the same Tag gets back
            // the colour last set through SetTextColor.
            if (Tag == _lastMsgTag)
            {
                _text.color = _lastTextColor;
            }
            _lastMsgTag = Tag;
            // Moving the box to the last sibling draws it above everything else on the canvas.
            transform.SetAsLastSibling();
            gameObject.SetActive(true);
            var shown = ++_shows;
            if (timer > 0f)
            {
                // Auto-close after the timer counts as an OK press, unless the box was shown again
                // meanwhile.
                TimerWheel.AddUiTimer(timer, () => { if (shown == _shows) OnButtonClick(); });
            }
            return this;
        }

        private void OnButtonClick(MessageBoxButton button = MessageBoxButton.Ok)
        {
            // The box is hidden before the caller resumes, so code after the await can show the
            // box again without it being hidden afterwards.
            gameObject.SetActive(false);
            _awaiter.SetResult(button);
        }

        /// <summary>
        /// Text is set on every call, while style, background and white text are applied only when
        /// switching from another Tag; the text wraps at 810 units.
        /// </summary>
        public static MessageBox ShowCommon(string content, float time = 0f)
        {
            Instance.SetText(content, _commonTextwidth);
            if (Instance.Tag != "Common")
            {
                Instance.SetStyle(MessageBoxStyle.Text);
                var background = Instance._assetBundle.LoadAsset<Sprite>("o_message_01");
                Instance.SetBackground(background, Instance._commonBackground);
                Instance.Tag = "Common";
                Instance.SetTextColor(Color.white);
            }
            return Instance.Show(time);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!BGClickable)
            {
                return;
            }
            // A background click counts as OK, so awaiting callers get the same result as from an
            // OK press or a timeout.
            gameObject.SetActive(false);
            OnButtonClick();
        }

        private void OnEnable()
        {
            FrameStack.BlockBacktrack = true;
        }

        private void OnDisable()
        {
            FrameStack.BlockBacktrack = false;
            // The colour reset happens on every hide, which is why Show restores _lastTextColor
            // for a repeated Tag.
            _instance._text.color = Color.white;
        }

        private void OnDestroy()
        {
            _assetBundle.Dispose();
            _instance = null;
        }

        public MessageBoxAwaiter GetAwaiter()
        {
            return _awaiter;
        }
    }
}
