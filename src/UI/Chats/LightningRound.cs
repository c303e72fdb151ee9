/*
 * Runs a timed question-and-answer exchange between two players during a phone call. In the
 * questioner role the widget offers questions on the buttons, sends the pick to the server and
 * waits for a NoticeAnswerP. In the answerer role it waits for a NoticeAskQuestionP, offers that
 * question's answers and sends the pick. Questions go in the right chat bubble and answers in the
 * left, and each side has its own fill-image countdown. Display starts a round, Dispatch feeds the
 * server notices in, and the widget hides itself after LightningRoundTimes finished exchanges.
 */
using DG.Tweening;
using Logics.Players;
using NetMsg;
using System.Collections.Generic;
using System.Linq;
using UI.Dialog;
using UI.Phones;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;
using Extensions;
using Config.Script;
using Config.Untils;
using Auxiliary.Attribute;

namespace UI.Chats
{
    public class LightningRound : Widget, Logics.IMessageListener
    {
        /// <summary>
        /// Reports the Phone message set for this listener; Dispatch then tells the two notices
        /// apart by their tag.
        /// </summary>
        public MsgSetEnum MsgSetEnum => MsgSetEnum.Phone;

        public enum RoleType
        {
            Questioner,//提问者
            Answerer,//回答者
        }
        [SerializeField, FieldName("按钮区域")] private GameObject _buttonsBg;
        [SerializeField] private Button[] _chooseButtons;
        [SerializeField, FieldName("内容文本框")] private Text _contentText;
        [SerializeField, FieldName("提问者倒计时")] private Image _rightTimerImg;
        [SerializeField, FieldName("回答者的倒计时")] private Image _leftTimerImg;
        /// <summary>
        /// Supplies the left and right bubble pools and the scroll view that every bubble is
        /// appended to.
        /// </summary>
        [SerializeField] private CallingWithPlayerPanel _callingWithPlayerPanel;
        /// <summary>
        /// Countdown tweens; each is null while no countdown runs on that side, so the Reset
        /// methods can be called at any time.
        /// </summary>
        private Tweener _leftTimerTweener;
        private Tweener _rightTimerTweener;
        /// <summary>
        /// Question ids not yet offered in this round; filled only by Display, and each draw
        /// removes its id, so no question is offered twice until Display runs again.
        /// </summary>
        private List<int> _ranQidList;
        /// <summary>
        /// Ids currently on the buttons, in button order, so a button index maps straight to a
        /// question id.
        /// </summary>
        private List<int> _currIdList;
        /// <summary>
        /// Question in play for either role: the questioner sets it when choosing, the answerer
        /// when the notice arrives, and both read it to find the answer text.
        /// </summary>
        private int _currQuestionId;
        private RoleType _roleType;
        protected override void Awake()
        {
            base.Awake();
            _qAndaCfgs = new LazyScriptCfg<QAndACfgs>();
            _currIdList = new List<int>();
            _phoneCfg = PhoneManager.Instance.PhoneCfg;
            for (int i = 0; i < _chooseButtons.Length; i++)
            {
                // Copies the loop variable so each listener keeps its own button index; the
                // lambdas would otherwise all share i and see its final value.
                var index = i;
                _chooseButtons[i].onClick.AddListener(() =>
                {
                    OnChoseButtonClick(index);
                });
            }
        }

        private LazyScriptCfg<QAndACfgs> _qAndaCfgs;
        /// <summary>
        /// Exchanges finished since the widget was last enabled; CheckTurnCount compares it with
        /// LightningRoundTimes.
        /// </summary>
        private int _turnCount;
        protected override void OnEnable()
        {
            base.OnEnable();
            // Back navigation stays blocked while the round is shown and is released in OnDisable.
            FrameStack.BlockBacktrack = true;
            _turnCount = 0;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Killing both countdowns here keeps a pending timeout from choosing a question or
            // answer after the widget is closed.
            ResetLeftTimer();
            ResetRightTimer();
            FrameStack.BlockBacktrack = false;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _qAndaCfgs.Dispose();
        }

        private TextDialogItem _leftTextItem;
        private TextDialogItem _rightTextItem;
        private LazyScriptCfg<PhoneCfg> _phoneCfg;

        /// <summary>
        /// 提问者
        /// </summary>
        private void AskQuestion()
        {
            _currIdList.Clear();
            _contentText.text = _phoneCfg.Cont.PleseChose;
            _buttonsBg.SetActive(true); // shown first: SetText finds a label only on a shown button
            for (int i = 0; i < _chooseButtons.Length; i++)
            {
                Button btn = _chooseButtons[i];
                // Draws without replacement from _ranQidList, so the buttons within one turn and
                // across turns show distinct questions.
                var id = GetRandomId();
                btn.SetText(_qAndaCfgs.Cont[id].Question);
                _currIdList.Add(id);
            }
            //显示右侧输入
            StartAskTimer();
        }

        /// <summary>
        /// 提问者倒计时
        /// </summary>
        private void StartAskTimer()
        {
            RightTextInputShow();
            // Fills the right timer image from 0 to 1 over LightningRoundInterval seconds; if no
            // button is clicked first, a random offered question is chosen, e.g. with three
            // buttons Random.Range(0, 3) yields 0, 1 or 2.
            _rightTimerTweener = _rightTimerImg.DOFillAmount(1f, _phoneCfg.Cont.LightningRoundInterval).OnComplete(
                () =>
                {
                    var index = Random.Range(0, _currIdList.Count);
                    ChoseQustion(index);
                });
        }

        /// <summary>
        /// 提问者选中问题
        /// </summary>
        /// <param name="index"></param>
        private void ChoseQustion(int index)
        {
            // Stopping the timer first means a click and the timeout can't both act: the killed
            // tween never runs its OnComplete.
            ResetRightTimer();
            _currQuestionId = _currIdList[index];
            // Only the question id goes to the server; the reply comes back as NoticeAnswerP and
            // is handled in OnNoticeAnswer.
            Player.Instance.Phone.AskQuestionReq(_currQuestionId);
            RightTextShow(_qAndaCfgs.Cont[_currQuestionId].Question);
            WaitAnswer();
        }

        /// <summary>
        /// 等待通知回答
        /// </summary>
        private void WaitAnswer()
        {
            LeftTextInputShow();
            _buttonsBg.SetActive(false);
            _contentText.text = _phoneCfg.Cont.PleseWaitAnswer;
            // No OnComplete here: this countdown only shows time, and the exchange moves on only
            // when the answer notice arrives.
            _leftTimerTweener = _leftTimerImg.DOFillAmount(1f, _phoneCfg.Cont.LightningRoundInterval);
        }

        /// <summary>
        /// 显示对方回答
        /// </summary>
        /// <param name="msg"></param>
        private void OnNoticeAnswer(NoticeAnswerP msg)
        {
            ResetLeftTimer();
            var cfg = _qAndaCfgs.Cont[_currQuestionId];
            // The notice carries the index of the chosen answer, looked up in the question sent
            // from ChoseQustion.
            LeftTextShow(cfg.Answers[(int)msg.Choose]);
            CheckTurnCount();
        }

        /// <summary>
        /// 回答者
        /// 等待通知询问
        /// </summary>
        private void WaitAsk()
        {
            // The answerer opens a right bubble as a waiting bubble, which OnNoticeAskQuestion
            // later fills with the question.
            RightTextInputShow();
            _buttonsBg.SetActive(false);
            _contentText.text = _phoneCfg.Cont.PleseWaitAsk;
            // Like the questioner's wait, this countdown never acts on its own.
            _rightTimerTweener = _rightTimerImg.DOFillAmount(1f, _phoneCfg.Cont.LightningRoundInterval);
        }

        /// <summary>
        /// 通知询问问题
        /// </summary>
        /// <param name="msg"></param>
        private void OnNoticeAskQuestion(NoticeAskQuestionP msg)
        {
            ResetRightTimer();
            // Stores the received id so StartAnswerTimer and ChoseAnswer look up the same
            // question.
            _currQuestionId = (int)msg.QuestionId;
            var cfg = _qAndaCfgs.Cont[_currQuestionId];
            _contentText.text = cfg.Question;
            RightTextShow(cfg.Question);
            _buttonsBg.SetActive(true); // shown first: SetText finds a label only on a shown button
            for (int i = 0; i < _chooseButtons.Length; i++)
            {
                var btn = _chooseButtons[i];
                // Button i shows answer i, so the clicked index is also the answer index sent
                // back; Answers must hold at least as many entries as there are buttons.
                btn.SetText(cfg.Answers[i]);
            }
            StartAnswerTimer();
        }

        /// <summary>
        /// 开始回答倒计时
        /// </summary>
        private void StartAnswerTimer()
        {
            LeftTextInputShow();
            _leftTimerTweener = _leftTimerImg.DOFillAmount(1f, _phoneCfg.Cont.LightningRoundInterval).OnComplete(
                () =>
                {
                    // On timeout an answer index is taken from the question's Answers via
                    // GetRandomIndex and submitted as if it had been clicked.
                    var index = _qAndaCfgs.Cont[_currQuestionId].Answers.GetRandomIndex();
                    ChoseAnswer(index);
                });
        }

        /// <summary>
        /// 选择答案
        /// </summary>
        /// <param name="index"></param>
        private void ChoseAnswer(int index)
        {
            ResetLeftTimer();
            // The answer index goes to the server, which reaches the questioner as NoticeAnswerP.
            Player.Instance.Phone.AnswerQuestionReq(index);
            var cfg = _qAndaCfgs.Cont[_currQuestionId];
            LeftTextShow(cfg.Answers[index]);
            CheckTurnCount();
        }

        /// <summary>
        /// 左侧文本输入框
        /// </summary>
        private void LeftTextInputShow()
        {
            // Takes a bubble from the left pool, starts its waiting animation and appends it to
            // the scroll; LeftTextShow later fills this same item, so the two calls must come in
            // that order.
            _leftTextItem = _callingWithPlayerPanel.LeftTextList.Alloc();
            _leftTextItem.DisplayAnimation();
            _callingWithPlayerPanel.Scroll.AddNewItem(_leftTextItem);
        }

        /// <summary>
        /// 文本框显示
        /// </summary>
        /// <param name="des"></param>
        private void LeftTextShow(string des)
        {
            // Replaces the waiting animation with the final text, then resizes the bubble as the
            // last scroll entry so it fits.
            _leftTextItem.StopAnimation();
            _leftTextItem.Display(des);
            // A pooled item comes back inactive, so it is activated before it is resized.
            _leftTextItem.gameObject.SetActive(true);
            _callingWithPlayerPanel.Scroll.ResizeLastItem(_leftTextItem);
        }

        /// <summary>
        /// 右侧文本输入框
        /// </summary>
        private void RightTextInputShow()
        {
            _rightTextItem = _callingWithPlayerPanel.RightTextList.Alloc();
            _rightTextItem.DisplayAnimation();
            _callingWithPlayerPanel.Scroll.AddNewItem(_rightTextItem);
        }

        /// <summary>
        /// 文本框显示
        /// </summary>
        /// <param name="des"></param>
        private void RightTextShow(string des)
        {
            _rightTextItem.StopAnimation();
            _rightTextItem.Display(des);
            // Activated before the resize, as on the left side.
            _rightTextItem.gameObject.SetActive(true);
            _callingWithPlayerPanel.Scroll.ResizeLastItem(_rightTextItem);
        }

        /// <summary>
        /// 重置右侧倒计时
        /// </summary>
        private void ResetRightTimer()
        {
            // Kill without completing skips OnComplete; nulling the field makes a second reset a
            // no-op, and the zero fill readies the image for the next DOFillAmount.
            _rightTimerTweener?.Kill();
            _rightTimerTweener = null;
            _rightTimerImg.fillAmount = 0;
        }

        /// <summary>
        /// 重置左侧倒计时
        /// </summary>
        private void ResetLeftTimer()
        {
            _leftTimerTweener?.Kill();
            _leftTimerTweener = null;
            _leftTimerImg.fillAmount = 0;
        }

        /// <summary>
        /// 获取随机id
        /// </summary>
        /// <returns></returns>
        private int GetRandomId()
        {
            // Removing the drawn entry is what keeps ids from repeating; the pool shrinks by one
            // per button per turn.
            var index = _ranQidList.GetRandomIndex();
            var id = _ranQidList[index];
            _ranQidList.RemoveAt(index);
            return id;
        }

        /// <summary>
        /// 显示界面
        /// </summary>
        /// <param name="type"></param>
        public void Display(RoleType type)
        {
            Show();
            _roleType = type;
            switch (_roleType)
            {
                case RoleType.Questioner:
                    // Question ids run from 1 to the config length, e.g. a length of 20 gives ids
                    // 1 to 20; the pool is rebuilt only here, once per round.
                    _ranQidList = Enumerable.Range(1, _qAndaCfgs.Cont.Length).ToList();
                    AskQuestion();
                    break;
                case RoleType.Answerer:
                    WaitAsk();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Buttons hold questions for the questioner and answers for the answerer, so the same
        /// index goes to ChoseQustion or ChoseAnswer by role.
        /// </summary>
        private void OnChoseButtonClick(int index)
        {
            switch (_roleType)
            {
                case RoleType.Questioner:
                    ChoseQustion(index);
                    break;
                case RoleType.Answerer:
                    ChoseAnswer(index);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 判断是否结束
        /// </summary>
        private void CheckTurnCount()
        {
            // Called once per finished exchange, from OnNoticeAnswer or ChoseAnswer; with
            // LightningRoundTimes 3 the third call hides the widget, and earlier calls start the
            // next turn in the same role.
            _turnCount++;
            if (_turnCount >= _phoneCfg.Cont.LightningRoundTimes)
            {
                Hide();
            }
            else {
                switch (_roleType)
                {
                    case RoleType.Questioner:
                        AskQuestion();
                        break;
                    case RoleType.Answerer:
                        WaitAsk();
                        break;
                    default:
                        break;
                }
            }
        }


        #region 消息服
        public void Dispatch(MsgSetEnum messageSet, uint messageTag, NetWorkMsg.IUnPackable messageData)
        {
            // The tag picks the notice type and the payload is cast with as to the matching class;
            // any other Phone message is ignored.
            switch ((PhoneEnum)messageTag)
            {
                case PhoneEnum.NoticeAskQuestionP:
                    OnNoticeAskQuestion(messageData as NoticeAskQuestionP);
                    break;
                case PhoneEnum.NoticeAnswerP:
                    OnNoticeAnswer(messageData as NoticeAnswerP);
                    break;
                default:
                    break;
            }
        }

        #endregion
    }
}
