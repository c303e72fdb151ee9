/*
 * Avatar picker page of the settings window. Display fills a horizontal list with one pooled
 * HeadItem per head config entry; tapping an item previews that head in the bottom icon, and Sure
 * sends the choice, refreshes the settings window and hides the page. Arrows show whether more
 * items lie past either edge, judged from the first and last item positions as the list scrolls.
 * Disabling the page returns all items to the pool.
 */
using Auxiliary.Algorithm;
using Config.Script;
using Config.Untils;
using Logics.Players;
using UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Set
{
    public class SetHeadPage : MonoBehaviour
    {
        /// <summary>
        /// World-space x thresholds: the left arrow shows while the first item is left of
        /// FirstValue, and the right arrow while the last item is right of LastValue.
        /// </summary>
        public float FirstValue;
        public float LastValue;
        public GameObject LeftObj;
        public GameObject RightObj;
        public ScrollRect HeadScroll;

        //底部
        public Button BuyHeadBt;
        public Image HeadIcon;
        public Button CancelBt;
        public Button SureBt;

        public Transform Parent;

        private int _headId;

        private SetManager _setManager;
        private FreeUsedList<HeadItem> _freeList;
        private Transform _firstTrans, _lastTrans;
        /// <summary>
        /// With more heads than this, the right arrow is turned on right away, since the list
        /// starts scrolled fully left.
        /// </summary>
        private const int _minHeadCount = 5;

        private LazyScriptCfg<HeadCfgs> _headCfg;

        private void Awake()
        {
            _headCfg = new LazyScriptCfg<HeadCfgs>();
            HeadScroll.onValueChanged.AddListener(OnHeadScrollClick);
            HeadScroll.horizontalNormalizedPosition = 0;
            _setManager = GetComponentInParent<SetManager>();
            _freeList = new FreeUsedList<HeadItem>(CreatHeadItem);

            SureBt.onClick.AddListener(OnSureClick);
            CancelBt.onClick.AddListener(() =>
            {
                gameObject.SetActive(false);
            });
            BuyHeadBt.onClick.AddListener(OnBuyHeadClick);
            
        }

        private void OnDisable()
        {
            _freeList.Recycle();
        }

        private void OnDestroy()
        {
            _headCfg.Dispose();
            _freeList.Dispose();
        }

        public void Display()
        {
            gameObject.SetActive(true);
            RefreshHeadSprite(Player.Instance.Head);
            var len = _headCfg.Cont.Length;
            for (int i = 0; i < len; i++)
            {
                var item = _freeList.Alloc();
                item.transform.SetParent(Parent);
                // The loop index doubles as the head id, so config entry i is head i.
                item.Display(i);
                item.gameObject.SetActive(true);
                if (i == 0) {
                    _firstTrans = item.transform;
                } else if (i == len - 1) {
                        _lastTrans = item.transform;
                }
            }

            if (len > _minHeadCount) {
                RightObj.SetActive(true);
            }
        }

        /// <summary>
        /// Only previews and stores the id; nothing is sent until Sure is clicked.
        /// </summary>
        public void RefreshHeadSprite(int headId)
        {
            _headId = headId;
            HeadIcon.sprite = SetManager.Instance.GetPortraitSprite(headId);
        }

        private HeadItem CreatHeadItem()
        {
            var headItem = Instantiate(SetManager.Instance.UiAsset.LoadAsset<GameObject>("HeadItem").transform).GetComponent<HeadItem>();
            headItem.Init(this);
            return headItem;
        }


        private void OnSureClick()
        {
            Player.Instance.Phone.SetHeadIndexReq(_headId);
            _setManager.Refresh();
            gameObject.SetActive(false);
        }

        private void OnBuyHeadClick()
        {
            MessageBox.ShowCommon(SetManager.Instance.StrCfgs.Cont.BuyHead);
        }

        private void OnHeadScrollClick(Vector2 pos)
        {
            LeftObj.SetActive(_firstTrans.position.x < FirstValue);
            RightObj.SetActive(_lastTrans.position.x > LastValue);
        }
    }
}
