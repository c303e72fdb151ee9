/*
 * Shows an incoming phone call screen during the novice guide. Create builds it on the UI canvas
 * and wires the answer button, and Display starts the shaking animation and the looping ring.
 * Answering stops the shake and starts a call timer, then plays a talk clip to its end. After the
 * clip it asks the player to advance the guide step, flags the next app and destroys itself.
 * Display must run before the answer click, because StopAnimation stops the coroutine that
 * PlayAnimation stored.
 */
using Auxiliary.Attribute;
using Config.Manager;
using Config.Script;
using Config.Untils;
using Extensions;
using Logics;
using Logics.Auxiliary;
using Logics.Auxiliary.Audios;
using Logics.Players;
using UI.Common;
using UnityEngine;
using UnityEngine.UI;
using NetMsg;
using System.Collections;
using UI.Widgets;

namespace UI.NoviceTurial
{
    public class NoviceTurialCallIn : MonoBehaviour
    {
        public Text TimeText;
        public GameObject CallInGo;
        public GameObject AudioGo;
        public GameObject RuningGo;
        public RectTransform PhoneCallRT;
        public Button AnswerBt;

        [SerializeField]
        [FieldName("动画曲线")]
        private AnimationCurve _curve;
        [SerializeField]
        [FieldName("动画角度")]
        private float _animationAngle;
        
        private Coroutine _animationCoroutine;
        private float _beginTime;
        private LazyScriptCfg<PhoneCfg> _phoneCfg;

        public static NoviceTurialCallIn Create()
        {
            var asset = new LazyAssetBundle("ui", "phone");
            // Instantiated under the canvas with worldPositionStays false, so the prefab keeps its
            // own layout values rather than being converted to world space.
            var obj = Object.Instantiate(asset.LoadAsset<GameObject>("NoviceTurialCallIn"), UICanvasHelper.Canvas.transform, false);
            return obj.GetComponent<NoviceTurialCallIn>().Initialize(asset);
        }

        private NoviceTurialCallIn Initialize(LazyAssetBundle asset)
        {
            _phoneCfg = new LazyScriptCfg<PhoneCfg>();
            AnswerBt.onClick.AddListener(OnAnswerClick);
            // Moving to the last sibling draws the call above the canvas's other children.
            transform.SetAsLastSibling();
            return this;
        }

        private void OnDestroy()
        {
            _phoneCfg.Dispose();
        }

        public void Display()
        {
            gameObject.SetActive(true);
            RuningGo.SetActive(true);
            CallInGo.SetActive(true);
            AudioGo.SetActive(false);
            PlayAnimation();
            // The ring loops on the Mutex channel, and the talk clip started on answering uses the
            // same channel.
            Logic.Instance.AudioManager.Play(AudioChannelType.Mutex, _phoneCfg.Cont.CallIn, true);
        }

        private async void OnAnswerClick()
        {
            StopAnimation();
            CallInGo.SetActive(false);
            AudioGo.SetActive(true);
            _beginTime = Time.realtimeSinceStartup;
            StartCoroutine(TimerUpdate());
            // Players still at PlayerGuideFlag.None hear the Help clip; every other guide stage
            // hears ChatCallIn.
            var talk = Player.Instance.GuideProcess == PlayerGuideFlag.None ? _phoneCfg.Cont.Help : _phoneCfg.Cont.ChatCallIn;
            // Awaiting the non-looping clip holds back the guide upgrade and self-destruction
            // until playback completes, while the call timer keeps ticking.
            await Logic.Instance.AudioManager.Play(AudioChannelType.Mutex, talk, false);
            Player.Instance.UpgragdeGuideReq();
            // GuideProcess is read again after UpgragdeGuideReq, so the switch sees the value held
            // at that point: FirstFight flags the map app and the home page guide effect, and
            // ReqAddNpc flags the chat app.
            switch(Player.Instance.GuideProcess)
            {
                case PlayerGuideFlag.FirstFight:
                   Notifier.SetNotice(AppType.Map);
                   WindowManager.HomePage.SetGuideEffect(PlayerGuideFlag.FirstFight,true);
                   break;
                case PlayerGuideFlag.ReqAddNpc:
                   Notifier.SetNotice(AppType.Chat);
                   break;
            }
            // Destroying the object also ends TimerUpdate, which has no exit of its own.
            Destroy(gameObject);
        }

        private void PlayAnimation()
        {
            _animationCoroutine = StartCoroutine(AnimationUpdate());
        }

        private void StopAnimation()
        {
            StopCoroutine(_animationCoroutine);
        }
        private IEnumerator TimerUpdate()
        {
            var waitSecond = new WaitForSeconds(0.1f);
            while (true)
            {
                // Real time since answering, truncated to whole seconds: 125.7 s becomes 125 and
                // shows "02:05". realtimeSinceStartup keeps advancing when the time scale is zero.
                var time = (int)(Time.realtimeSinceStartup - _beginTime);
                TimeText.text = string.Format("{0:D2}:{1:D2}", time / 60, time % 60);
                yield return waitSecond;
            }
        }

        private IEnumerator AnimationUpdate()
        {
            while (true)
            {
                // Waits one frame, then sets z to the curve sampled at scaled game time times the
                // angle: a curve value of 0.5 and an angle of 20 give 10 degrees. X and y keep
                // their current values.
                yield return null;
                var angle = PhoneCallRT.localEulerAngles;
                angle.z = _curve.Evaluate(Time.time) * _animationAngle;
                PhoneCallRT.localEulerAngles = angle;
            }
        }
    }
}
