/*
 * Show registers the player for matching. It then runs a coroutine that counts down CancelNeedTime
 * seconds on a draining fill bar and a text label. The cancel button appears only when the
 * countdown ends, and cancelling withdraws the match request and hides the panel. As a CardAction
 * message listener, the panel hands the enter-battlefield message to CardBattle and loads the
 * battle scene.
 */
using System.Collections;
using Auxiliary.Attribute;
using Config.Manager;
using Extensions;
using Logics;
using Logics.Players;
using NetMsg;
using NetWorkMsg;
using UI.CardBattle;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Duel
{
    /// <summary>
    /// Matching overlay. It blocks back navigation while visible. The enter-battlefield message
    /// while it is shown is the match found.
    /// </summary>
    public class MatchingPanel : Widget, IMessageListener
    {
        [SerializeField, FieldName("进度条")]
        private Image _processImage;

        [SerializeField, FieldName("倒计时文字")]
        private Text _timeText;

        [SerializeField, FieldName("取消按钮")]
        private Button _cancelBtn;

        private Animator _animator;

        private DuelManager _manager;

        protected override void Awake()
        {
            base.Awake();
            _animator = GetComponent<Animator>();
            _manager = DuelManager.Instance;
            _cancelBtn.AddListener(OnCancelClick);
        }

        public override void Show()
        {
            base.Show();
            // Back navigation stays blocked until Hide, and the cancel button starts hidden.
            FrameStack.BlockBacktrack = true;
            _cancelBtn.gameObject.SetActive(false);

            Player.Instance.Card.SignMatch();
            int matchingTime = _manager.DuelCfg.Cont.CancelNeedTime;
            float begin = Time.time;
            IEnumerator showAnim()
            {
                _timeText.text = string.Format(_manager.StrCfg.Cont.MatchingTime, matchingTime);
                while (true)
                {
                    yield return null;
                    // Seconds elapsed since Show. The fill drains from 1 to 0: with 10 s, the fill
                    // is 0.75 after 2.5 s.
                    float t = Time.time - begin;
                    if (t >= matchingTime)
                    {
                        _cancelBtn.gameObject.SetActive(true);
                        _timeText.text = string.Format(_manager.StrCfg.Cont.MatchingTime, 0);
                        yield break;
                    }

                    _processImage.fillAmount = 1f -( t / matchingTime);
                    // The text is refreshed only during the first tenth of each second; at t =
                    // 3.05 with 10 s it shows 10 - 3 = 7.
                    if(t - (int)t < 0.1)
                        _timeText.text = string.Format(_manager.StrCfg.Cont.MatchingTime, matchingTime - (int)t);
                }
            }
            StartCoroutine(showAnim());
        }

        public override void Hide()
        {
            base.Hide();
            FrameStack.BlockBacktrack = false;
        }

        private void OnCancelClick()
        {
            Player.Instance.Card.CancelMatch();
            Hide();
        }

        private void OnEnterBattleField(IUnPackable msg)
        {
            // Stored statically so CardBattle can read it after the scene load. Hide runs before
            // the load, which lifts the back-navigation block.
            CardBattle.CardBattle.EnterBattleMsg = msg;
            Hide();
            LoadScene.Load(LoadScene.CardBattle, false);
        }

        #region IMessageListener

        /// <summary>
        /// Subscribes this panel to the CardAction message set only.
        /// </summary>
        public MsgSetEnum MsgSetEnum
        {
            get { return MsgSetEnum.CardAction; }
        }

        public void Dispatch(MsgSetEnum a, uint messageTag, IUnPackable iUnPackable)
        {
            // Only the enter-battlefield message ends a match still being waited for.
            if (!IsVisible || !(iUnPackable is ActionEnterBattlefieldP)) return;
            OnEnterBattleField(iUnPackable);
        }

        #endregion
    }
}
