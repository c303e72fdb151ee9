/*
 * Runs character creation as an ordered series of steps: sex, partner, dream, name, question and
 * end. ChangeState reverses the current step's DOTween animations, starts the next step's
 * animations, swaps panels and fades the new panel in. The leaving step's paths play 2 seconds
 * later. ToNextState advances by enum order, the dream panel's two buttons set the sex and jump to
 * Name, and the name confirm button jumps to Question. The End step types a configured message and
 * then sends the create request with the account from Refresh, the entered name and the chosen
 * sex. A Gate CreateP reply of Again returns to the login panel.
 */
using System.Collections.Generic;
using Auxiliary.Attribute;
using Config.Script;
using Config.Untils;
using Extensions;
using Logics;
using Logics.Auxiliary.Audios;
using Logics.Auxiliary.TimeUtils;
using Logics.Gates;
using NetMsg;
using NetWorkMsg;
using UI.Common;
using UI.Widgets.Radio;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace UI.Login
{
    public class CreateRoleChose : MutexShowItem , IMessageListener
    {
        [FieldName("随机角色名")]
        public Button RandomBt;
        [FieldName("角色名确认")]
        public Button SureBt;
        public InputField NameInput;

        public GameObject NameBG;
        public GameObject SexBG;
        public GameObject PartnerBG;
        public GameObject DreamBG;
        public GameObject RandomNameBG;
        public GameObject HintBg;

        public List<DOTweenAnimation> NameDaList;
        public List<DOTweenPath> NameDPList;
        public List<DOTweenAnimation> SexDAList;
        public List<DOTweenPath> SexDPList;
        public List<DOTweenAnimation> PartnerDAList;
        public List<DOTweenPath> PartnerDPList;
        public List<DOTweenAnimation> DreamDAList;
        public List<DOTweenPath> DreamDPList;
        public List<DOTweenAnimation> RandomNameDAList;
        public List<DOTweenPath> RandomNameDPList;

        [FieldName("光标闪烁间隔")]
        [SerializeField]
        private float _cursorTime;
        [FieldName("问候显示时长")]
        [SerializeField]
        private float _textTime;
        private FrameAnimation _frameAnim;

        private Sex _sex;
        private string _account;
        private ChoseState _choseState;

        enum ChoseState
        {
            Sex,
            Partner,
            Dream,
            Name,
            Question,
            End
        }
        private LazyScriptCfg<NameCfgs> _nameConfigs;
        protected override void Awake()
        {
            base.Awake();
            _frameAnim = NameBG.GetComponentInChildren<FrameAnimation>(true);
            _nameConfigs = new LazyScriptCfg<NameCfgs>();

            SureBt.AddListener(OnNameSureClick);
            RandomBt.AddListener(OnNameRandomClick);
            DreamBG.GetChildComponent<Button>(0).AddListener(OnFemaleClick);
            DreamBG.GetChildComponent<Button>(1).AddListener(OnMaleClick);
            // The first step starts as soon as the object wakes, before Refresh supplies the
            // account.
            ChangeState(ChoseState.Sex);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _nameConfigs.Dispose();
        }

        public void Refresh(string account)
        {
            _account = account;
            AccountLogin instance = AccountLogin.Instance;
            Logic.Instance.AudioManager.Play(AudioChannelType.Background, instance.LoginCfg.Cont.QuestionMusic, true);
        }

        public void ToNextState()
        {
            // Relies on enum order; past End the value matches no case, so only _choseState
            // changes.
            ChangeState( _choseState + 1);
        }

        private void ChangeState(ChoseState state)
        {
            _choseState = state;

            switch (state)
            {
                case ChoseState.Sex:
                    var sexCg = SexBG.GetComponent<CanvasGroup>();
                    // The panel becomes interactable only when its 2 second fade completes.
                    sexCg.DOFade(1, 2f).OnComplete(()=>sexCg.interactable = true).SetEase(Ease.Linear);
                    break;
                case ChoseState.Partner:
                    ChangeDOTween(SexDAList, SexDPList, PartnerDPList, PartnerDAList);
                    SexBG.SetActive(false);
                    PartnerBG.SetActive(true);
                    var partnerCg = PartnerBG.GetComponent<CanvasGroup>();
                    partnerCg.DOFade(1, 2f).OnComplete(() => partnerCg.interactable = true).SetEase(Ease.Linear);
                    break;
                case ChoseState.Dream:
                    ChangeDOTween(PartnerDAList, PartnerDPList, DreamDPList, DreamDAList);
                    PartnerBG.SetActive(false);
                    DreamBG.SetActive(true);
                    var dreamCg = DreamBG.GetComponent<CanvasGroup>();
                    dreamCg.DOFade(1, 2f).OnComplete(() => dreamCg.interactable = true).SetEase(Ease.Linear);
                    break;
                case ChoseState.Name:
                    ChangeDOTween(DreamDAList, DreamDPList, NameDPList, NameDaList);
                    DreamBG.SetActive(false);
                    NameBG.SetActive(true);
                    // The name panel first plays its frame animation after 1.5 seconds;
                    // IntitleUiShow then reveals the input controls.
                    TimerWheel.AddUiTimer(1.5f, () => _frameAnim.Play(IntitleUiShow));
                    break;
                case ChoseState.Question:
                    ChangeDOTween(NameDaList, NameDPList, RandomNameDPList, RandomNameDAList);
                    NameBG.SetActive(false);
                    RandomNameBG.gameObject.SetActive(true);
                    var randomNameCg = RandomNameBG.GetComponent<CanvasGroup>();
                    randomNameCg.DOFade(1, 2f).OnComplete(() => randomNameCg.interactable = true);
                    break;
                case ChoseState.End:
                    // End has no following panel, so it only reverses the question animations and
                    // runs their paths 2 seconds later.
                    foreach (var item in RandomNameDAList)
                    {
                        item.DOPlayBackwards();
                    }
                    TimerWheel.AddUiTimer(2f, () => { PlayMove(RandomNameDPList); });
                    RandomNameBG.gameObject.SetActive(false);
                    HintBg.gameObject.SetActive(true);
                    // The cursor image fades to zero over _cursorTime and restarts endlessly,
                    // which makes it blink.
                    HintBg.transform.GetChild(0).GetComponentInChildren<Image>().DOFade(0f, _cursorTime).SetLoops(-1).SetEase(Ease.Linear);
                    PlayTextAnim();                  
                    break;
            }
        }

        /// <summary>
        /// Pauses the incoming paths, plays the incoming animations forward, and after 2 seconds
        /// plays the outgoing paths forward.
        /// </summary>
        private void ChangeDOTween(List<DOTweenAnimation> prevA , List<DOTweenPath> prevP , List<DOTweenPath> currP , List<DOTweenAnimation> currA)
        {
            foreach (var item in prevA)
            {
                item.DOPlayBackwards();
            }
            foreach (var item in currP)
            {
                item.DOPause();
            }
            foreach (var item in currA)
            {
                item.DOPlayForward();
            }
            TimerWheel.AddUiTimer(2f, () => { PlayMove(prevP); });
        }
        private void PlayMove(List<DOTweenPath> prevP)
        {
            foreach (var item in prevP)
            {
                item.DOPlayForward();
            }
        }

        private void OnNameRandomClick()
        {
            var config = _nameConfigs.Cont;
            // Unity's integer Random.Range excludes its upper bound, so a Prefix of length 3
            // yields index 0, 1 or 2.
            var prefixIndex = Random.Range(0, config.Prefix.Length);
            var suffixIndex = Random.Range(0, config.Suffix.Length);
            NameInput.text = config.Prefix[prefixIndex] + config.Suffix[suffixIndex];
        }

        private void OnNameSureClick()
        {
            // Only the exact empty string is rejected; whitespace-only names pass.
            if (NameInput.text == string.Empty)
            {
                MessageBox.ShowCommon(AccountLogin.Instance.LoginCfg.Cont.NameCannotEmpty);
                return;
            }
            ChangeState(ChoseState.Question);
        }

        private void OnFemaleClick()
        {
            _sex = Sex.Female;
            ChangeState(ChoseState.Name);
        }
        private void OnMaleClick()
        {
            _sex = Sex.Male;
            ChangeState(ChoseState.Name);
        }

        private void IntitleUiShow()
        {
            _frameAnim.gameObject.SetActive(false);
            RandomBt.gameObject.SetActive(true);
            NameInput.gameObject.SetActive(true);
            SureBt.gameObject.SetActive(true);
        }

        private void PlayTextAnim()
        {
            var str = AccountLogin.Instance.LoginCfg.Cont.RoleCreatedMsg;         
            // After the message has typed out over _textTime, the callback awaits _cursorTime and
            // then sends the create request.
            HintBg.GetComponentInChildren<Text>().DOText(str, _textTime).OnComplete(async()=> 
            {
                await _cursorTime;
                Gate.DoCreate(_account, NameInput.text, _sex);
            }).SetEase(Ease.Linear);
        }

        /// <summary>
        /// Receives only messages from the Gate set.
        /// </summary>
        public MsgSetEnum MsgSetEnum => MsgSetEnum.Gate;
        public void Dispatch(MsgSetEnum msgSet, uint messageTag, IUnPackable iUnPackable)
        {
            var result = (GateEnum) messageTag;
            // Other tags, and create results other than Again, are ignored.
            if (result == GateEnum.CreateP)
            {
                var reply = (CreateP) iUnPackable;
                if (reply.Result == CreateResult.Again)
                {
                    AccountLogin.Instance.ShowLoginPanel();
                }
            }
        }
    }
}
