/*
 * Plays a chained entry animation with DOTween each time the object is enabled. Each step's
 * OnComplete starts the next one: effect 02, 03 and 01, then the black hole, the fill effects, the
 * triangles and effects 05 to 07. The chain ends with the title and the current task, and after
 * that the tree fades in. The serialized durations time the stages. Initialize must run first,
 * because it caches the children by index and stores the manager used to look up task configs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Logics.Auxiliary.TimeUtils;
using DG.Tweening;
using System;
using DG;
using System.Threading.Tasks;
using System.Linq;

namespace UI.Upgrade
{
    public class UpgradeAnimation : MonoBehaviour
    {
        #region Serializable

        /// <summary>
        /// Stage durations in seconds. OneTime times the first three effects, TwoTime the black
        /// hole, TreeTime the fills and the tree fill, FourTime the triangles, FiveTime effects 05
        /// and 06, SixTime the triangle fade-out and task text, and SevenTime the tree fade.
        /// </summary>
        public float OneTime;
        public float TwoTime;
        public float TreeTime;
        public float FourTime;
        public float FiveTime;
        public float SixTime;
        public float SevenTime;

        public GameObject TaskText;
        public GameObject TreeGo;
        public Button MaskButton;
        public GameObject TaskDetailHint;
        public Text DetailTaskText;
        public GameObject FinishTask;
        public GameObject NoTask;
        public GameObject TitleGO;
        public GiftPanel GiftPanel;
        #endregion

        #region Private Serializable

        private RectTransform _effect01;
        private RectTransform _effect02;
        private RectTransform _effect03;
        private Image _effect03Img;
        private RectTransform _blackhole;
        private Image _effect04One;
        private Image _effect04Two;
        private RectTransform _triangle02;
        private Image _triangle02Img;
        private RectTransform _effect05;
        private RectTransform _effect06;
        private Image _effect05Img;
        private Image _effect06Img;
        private RectTransform _triangle01;
        private Image _triangle01Img;
        private Image _effect07;
        private Text _desTextCG;
        private Image _treeImg;
        private Button _getGift;
        #endregion

        /// <summary>
        /// Set by Initialize; ShowTask uses it to resolve task configs.
        /// </summary>
        private UpgradeManager _manager;

        /// <summary>
        /// 界面
        /// </summary>
        /// <param name="manager"></param>
        #region NativeFuction
        public void Initialize(UpgradeManager manager)
        {
            _manager = manager;

            // Children are found by sibling index, so the prefab order must be kept: 0 to 2 are
            // effects 01 to 03, 3 is the black hole, 4 and 5 are the effect04 images, 6 and 7 are
            // effects 05 and 06, 8 is effect07, and 9 and 10 are triangles 01 and 02.
            _effect01 = transform.GetChild(0).GetComponent<RectTransform>();
            _effect02 = transform.GetChild(1).GetComponent<RectTransform>();
            _effect03 = transform.GetChild(2).GetComponent<RectTransform>();
            _effect03Img = transform.GetChild(2).GetComponent<Image>();
            _blackhole = transform.GetChild(3).GetComponent<RectTransform>();
            _effect04One = transform.GetChild(4).GetComponent<Image>();
            _effect04Two = transform.GetChild(5).GetComponent<Image>();
            _triangle02 = transform.GetChild(10).GetComponent<RectTransform>();
            _triangle02 = transform.GetChild(10).GetComponent<RectTransform>();
            _triangle02Img = transform.GetChild(10).GetComponent<Image>();
            _effect05 = transform.GetChild(6).GetComponent<RectTransform>();
            _effect06 = transform.GetChild(7).GetComponent<RectTransform>();
            _effect05Img = transform.GetChild(6).GetComponent<Image>();
            _effect06Img = transform.GetChild(7).GetComponent<Image>();
            _triangle01 = transform.GetChild(9).GetComponent<RectTransform>();
            _triangle01Img = transform.GetChild(9).GetComponent<Image>();
            _effect07 = transform.GetChild(8).GetComponent<Image>();
            _desTextCG = TaskText.transform.GetComponent<Text>();
            _treeImg = TreeGo.transform.GetComponent<Image>();
            _getGift = FinishTask.GetComponent<Button>();
            MaskButton.onClick.AddListener(OnMaskButtonClick);
        }

        private void OnEnable()
        {
            ///播放动画
            OnAnimPlayer();
        }
        #endregion
        private void OnMaskButtonClick()
        {
            TaskDetailHint.SetActive(true);
            // The detail hint hides itself again after 3 seconds through a TimerWheel UI timer.
            TimerWheel.AddUiTimer(3.0f, () => TaskDetailHint.SetActive(false), false);
        }

        /// <summary>
        /// 进入动画 播放
        /// </summary>
        private void OnAnimPlayer()
        {
            _effect02.DOScale(1, OneTime).OnComplete(OnEffect03Show);
        }

        private void OnEffect03Show()
        {
            _effect03.DOScale(1, OneTime).OnComplete(OnEffect01Show);
        }
        private void OnEffect01Show()
        {
            _effect03Img.DOFade(0, OneTime);
            _effect01.DOScale(1, OneTime).OnComplete(BlackholeShow);
        }

        /// <summary>
        /// 出现黑洞
        /// </summary>
        private void BlackholeShow()
        {
            _blackhole.DOScale(1, TwoTime).OnComplete(OnEffect04Show);
        }
        private void OnEffect04Show()
        {
            _effect04One.DOFillAmount(1, TreeTime);
            _effect04Two.DOFillAmount(1, TreeTime);
            // The two fills run in parallel, and the coroutine waits the same TreeTime so the
            // triangles start as the fills end.
            StartCoroutine(OnTriangleShow());
        }
        private IEnumerator OnTriangleShow()
        {
            yield return new WaitForSeconds(TreeTime);
            _triangle02.DORotate(new Vector3(0, 0, 0), FourTime).OnComplete(OnEffecto6Show);
            // A zero-duration DOScale sets the scale to 1 at once. The 1.3 pop takes 0.05 s, and
            // Effecto4ScaleShow settles back over FourTime − 0.05, so pop and settle together end
            // with the FourTime rotation.
            _triangle02.DOScale(new Vector3(1f, 1f, 1f), 0);
            _triangle02.DOScale(1.3f, 0.05f).OnComplete(Effecto4ScaleShow);
            _triangle02Img.DOFade(1, 0.05f);
        }
        private void Effecto4ScaleShow()
        {

            _triangle01Img.DOFade(1, FourTime - 0.05f);
            _triangle02.DOScale(new Vector3(1f, 1f, 1f), FourTime - 0.05f);
            _triangle01.DOLocalMoveY(35, FourTime - 0.05f);
        }
        private void OnEffecto6Show()
        {
            _effect05Img.DOFade(1, FiveTime);
            _effect05.DOScale(1, FiveTime);
            // Effect 06 starts 0.1 s after effect 05, and because the next step hangs on effect
            // 06's fade it waits for that delay too.
            _effect06.DOScale(1, FiveTime).SetDelay(0.1f);
            _effect06Img.DOFade(1, FiveTime).OnComplete(OnEffect07Show).SetDelay(0.1f);
        }
        private void OnEffect07Show()
        {
            _effect07.DOFade(1, 0.3f).OnComplete(OnTriangleHide);
        }
        private void OnTriangleHide()
        {
            _triangle01Img.DOFade(0, SixTime).OnComplete(OnDesTextShow);
        }
        private async void OnDesTextShow()
        {
            TitleGO.SetActive(true);
            // The tree appears only after ShowTask has finished, whether a task was found or not.
            await ShowTask();
            TreeGo.SetActive(true);
            _treeImg.DOFillAmount(1, TreeTime);
            _treeImg.DOFade(1, SevenTime);
        }

        private async Task ShowTask()
        {
            List<NetMsg.TaskInfo> taskList = await Logics.Players.Player.Instance.Mission.GetTaskAsync();
            // With no tasks only NoTask is shown, and the method returns before touching the task
            // text or the mask button.
            if (taskList.Count == 0)
            {
                NoTask.SetActive(true);
                return;
            }
            // The list is not empty here, so this is its first element; only that one task is
            // displayed.
            NetMsg.TaskInfo currentTask = taskList.FirstOrDefault();
            FinishTask.SetActive(false);
            TaskText.SetActive(true);
            _desTextCG.DOFade(1, SixTime);
            MaskButton.gameObject.SetActive(true);
            // The task's CfgId is cast to int to index the task config held by UpgradeManager.
            Config.Script.TaskCfg taskCfg = _manager.GetTaskCfg((int)currentTask.CfgId);
            _desTextCG.text = taskCfg.Name;
            DetailTaskText.text = taskCfg.Describe;
        }

        /// <summary>
        /// 届时领取奖励
        /// </summary>
        private void GetGift()
        {
            GiftPanel.Init();
        }
    }
}
