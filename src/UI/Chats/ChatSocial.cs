/*
 * Social barrage screen where text bubbles drift in from the right at configured Y rows, pooled in
 * three stacks indexed by BubbleType. Awake creates the stacks and places one random bubble per
 * row. OnEnable fetches the remaining barrage count, spins the dragon and starts a coroutine that
 * refetches barrages every RefreshInterval. RefreshBarrages redraws only when the server version
 * changes. Clicking the dragon spends one barrage: it launches a bullet, hides one bullet icon and
 * disables the button at zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Config.Script;
using NetMsg;
using Logics.Players;
using UI.Widgets;
using System;
using System.Collections;
using DG.Tweening;

namespace UI.Chats
{
    public class ChatSocial : Frame
    {
        public Button BackButton;
        public List<GameObject> BulletDepot;
        public RectTransform DragonRect;
        public Transform FlyingPoint;
        [SerializeField]
        private Button _helpButton;
        [SerializeField]
        private GameObject _hepinfoGameObject;
        [SerializeField]
        private Button _helpconfirmButton;

        private Button _dragonButton;
        /// <summary>
        /// Three stacks, one per BubbleType value 0 to 2, the same range GenBubbleType returns.
        /// </summary>
        private Stack<Bubble>[] _freeUsedList;
        private const float _dragonRotateTime = 10f;
        private Tweener _dragonTweener;
        /// <summary>
        /// Last barrage version applied, starting at 0, sent with each fetch and compared in
        /// RefreshBarrages to skip unchanged data.
        /// </summary>
        private uint _version;
        private WaitForSeconds _wait;
        private int _barragecount;

        public List<BarrageInfo> Barrages { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            var data = ChatManager.Instance.SocialCfg.Cont;
            var cfgY = data.PointY;

            _dragonButton = DragonRect.GetComponent<Button>();
            _freeUsedList = new[]
            {
                new Stack<Bubble>(),
                new Stack<Bubble>(),
                new Stack<Bubble>()
            };
            _wait = new WaitForSeconds(data.RefreshInterval);
            Barrages = new List<BarrageInfo>();

            // Places one bubble of random type on each configured Y row, rows 0 to PointY.Length -
            // 1.
            for (int i = 0; i < cfgY.Length; i++)
            {
                var bubbleType = GenBubbleType();
                AllocBubble(bubbleType, i);
            }

            BackButton.onClick.AddListener(FrameStack.Backtrack);
            _dragonButton.onClick.AddListener(DragonClick);
            _helpButton.onClick.AddListener(OnHelpClick);
            _helpconfirmButton.onClick.AddListener(OnHelpConfirmClick);
        }

        protected override void Start()
        {
            base.Start();
            Refresh();
        }

        public override void Show()
        {
            base.Show();

            ChatManager.Instance.ShowTitleArea(false);
        }

        public override void Hide()
        {
            base.Hide();

            ChatManager.Instance.ShowTitleArea(true);
        }

        public override void OnBacktrack()
        {
            ChatManager.Instance.ShowMenuBar(true, true);
        }

        protected override async void OnEnable()
        {
            base.OnEnable();
            // OnEnable is async void, so bullet icons, dragon rotation and the refresh loop start
            // only after the barrage count arrives.
            _barragecount = await Player.Instance.Chat.GetBarrageCountAsync();
            RefreshBullet();
            // One full linear turn every _dragonRotateTime seconds, looping without end (-1) until
            // OnDisable kills it.
            _dragonTweener = DragonRect.DOLocalRotate(new Vector3(0, 0, 360), _dragonRotateTime, RotateMode.FastBeyond360)
              .SetEase(Ease.Linear).SetLoops(-1);
            RefreshCron();
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // Rotation is reset so the next enable starts spinning from zero.
            DragonRect.eulerAngles = new Vector3(0, 0, 0);
            _dragonTweener?.Kill();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Barrages.Clear();

            // Disposes of the bubbles still held in the stacks and empties them.
            for (var j = 0; j < _freeUsedList.Length; j++)
            {
                var usedList = _freeUsedList[j];
                foreach (var bubble in usedList)
                {
                    bubble.Dispose();
                }
                usedList.Clear();
            }
        }

        private Bubble CreatBubble(BubbleType type)
        {
            var manager = ChatManager.Instance;
            // The bubble prefab name comes from SocialBubble, indexed by the type value.
            var id = manager.SocialCfg.Cont.SocialBubble[(int)type].BubbleName;
            var bg = manager.UIAsset.LoadAsset<GameObject>(id);
            return Instantiate(bg, transform, false).GetComponent<Bubble>().
                Initialize(this, type);
        }

        private void RefreshYIndex(Bubble bubble, int bubbleYIndex)
        {
            var data = ChatManager.Instance.SocialCfg.Cont;
            var cfgY = data.PointY;
            var x = GetXPos();
            // The modulo wraps extra indices onto existing rows: with 5 Y values, index 7 lands on
            // row 2.
            var y = cfgY[bubbleYIndex % cfgY.Length];
            var anchor = new Vector2(x, y);
            bubble.RefreshAnchorPos(bubbleYIndex, anchor);
        }

        private void DragonClick()
        {
            var manager = ChatManager.Instance;
            var chat = Player.Instance.Chat;
            var bulletGo = Instantiate(manager.UIAsset.LoadAsset<GameObject>("Bullet"));
            bulletGo.transform.SetParent(FlyingPoint, false);
            bulletGo.transform.localPosition = FlyingPoint.localPosition;
            // Hides the last visible icon, for example BulletDepot[2] when the count is 3, and the
            // count then drops to 2. The button is disabled at 0, so clicks never reach index -1;
            // the consume request is sent without waiting for a reply.
            BulletDepot[_barragecount - 1].SetActive(false);
            chat.ConsumeBarrageReq();
            _barragecount--;
            if (_barragecount == 0)
            {
                _dragonButton.interactable = false;
            }
        }

        private void RefreshBullet()
        {
            // Icon i is shown when i is below the count, so a count of 2 shows icons 0 and 1.
            _dragonButton.interactable = _barragecount!=0;
            for (int i = 0; i < BulletDepot.Count; i++)
            {
                BulletDepot[i].SetActive(i < _barragecount);
            }
        }

        private void RefreshCron()
        {
            StartCoroutine(sw());
        }

        private async void Refresh()
        {
            RefreshBarrages(await Player.Instance.Chat.GetBarrageAsync(_version));
        }

        private float GetXPos()
        {
            var data = ChatManager.Instance.SocialCfg.Cont;
            // X starts past the right screen edge by a random offset between PointXMin and
            // PointXMax.
            var ramdom = UnityEngine.Random.Range(data.PointXMin, data.PointXMax);
            return Screen.width + ramdom;
        }

        public BubbleType GenBubbleType()
        {
            // The integer overload excludes the upper bound, giving 0, 1 or 2.
            return (BubbleType)UnityEngine.Random.Range(0, 3);
        }

        public Bubble AllocBubble(BubbleType type, int bubbleYIndex)
        {
            var usedList = _freeUsedList[(int)type];
            // Reuses a pooled bubble of that type when one is free, otherwise instantiates one;
            // either way it is repositioned and activated.
            var bubble = usedList.Count == 0 ? CreatBubble(type) : usedList.Pop();
            RefreshYIndex(bubble, bubbleYIndex);
            bubble.gameObject.SetActive(true);
            return bubble;
        }

        public void FreeBubble(Bubble bubble)
        {
            var usedList = _freeUsedList[(int)bubble.BubbleType];
            // Each type keeps at most CacheCountMax pooled bubbles; extra ones are destroyed.
            if (usedList.Count < ChatManager.Instance.SocialCfg.Cont.CacheCountMax)
            {
                usedList.Push(bubble);
                return;
            }
            Destroy(bubble.gameObject);
        }

        private void FreeAll()
        {
            // The bubbles out on screen showing barrages (collider off) go back to their stacks;
            // the stacks themselves are not enumerated while they are pushed into, and the blank
            // bubbles stay to be shot.
            foreach (var bubble in GetComponentsInChildren<Bubble>())
            {
                if (bubble.GetComponent<BoxCollider2D>().enabled) continue;
                var usedList = _freeUsedList[(int)bubble.BubbleType];
                bubble.Recycle();
                if (!usedList.Contains(bubble)) usedList.Push(bubble);
            }
        }

        private void RefreshBarrages(GetBarrageP msg)
        {
            // An unchanged version or an empty list leaves the bubbles on screen as they are.
            if (_version == msg.Version || msg.Barrages.Count == 0)
            {
                return;
            }

            FreeAll();
            Barrages = msg.Barrages;
            _version = msg.Version;
            for (var i = 0; i < Barrages.Count; i++)
            {
                var barrage = Barrages[i];
                // ShapeId is cast straight to BubbleType and indexes the stacks, so it must be 0
                // to 2; barrage i goes to row i.
                AllocBubble((BubbleType)barrage.ShapeId, i).Display(barrage.Barrage, BubbleInfoType.Data, 0);
            }
        }

        private void OnHelpClick()
        {
            _hepinfoGameObject.SetActive(true);
        }

        private void OnHelpConfirmClick()
        {
            _hepinfoGameObject.SetActive(false);
        }

        /// <summary>
        /// Waits one interval before each refetch and loops until the coroutine stops; Refresh is
        /// async void, so fetches are not awaited here.
        /// </summary>
        private IEnumerator sw()
        {
            while (true)
            {
                yield return _wait;
                Refresh();
            }
        }
    }
}
