/*
 * Lists call records, newest entries first, each time the panel is enabled, drawing items from a
 * pool that is recycled on disable. A version counter bumped on disable makes any refresh that
 * finishes after the panel was hidden drop its results. Without it, stale items would be added to
 * a grid that has already been recycled.
 */
using System.Threading.Tasks;
using Config.Manager;
using Logics.Players;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;
using Auxiliary.Algorithm;

namespace UI.Phones
{
    public class RecordPanel : Widget
    {
        public Transform ContactBoxGrid;
        [SerializeField]
        private Text _noRecordText;
        //对象池
        private FreeUsedList<CallRecordItem> _free;
        private int _refreshVersion;

        private void Awake()
        {
            base.Awake();

            // Requires PhoneManager.Instance to exist before this panel wakes.
            _noRecordText.text = PhoneManager.Instance.StrCfgs.Cont.NoRecordTips;
            _free = new FreeUsedList<CallRecordItem>(CreateCallRecord);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // Invalidates any refresh still awaiting its records.
            _refreshVersion++;
            _free.Recycle();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _free.Dispose();
        }

        protected override async void OnEnable()
        {
            base.OnEnable();

            await Refresh();
        }

        private async Task Refresh()
        {
            var version = _refreshVersion;
            var traffic = await Player.Instance.Phone.GetRecordInfosAsync();
            // If version 3 was captured and the panel is disabled mid-await, the counter becomes 4
            // and the results are discarded.
            if (version != _refreshVersion) return;

            _noRecordText.gameObject.SetActive(traffic.Count == 0);

            // Walks the list backwards, so the grid shows records in reverse list order.
            for (var i = traffic.Count - 1; i >= 0; i--)
            {
                var item = _free.Alloc();
                item.transform.SetParent(ContactBoxGrid,false);
                item.Display(traffic[i]);
                item.gameObject.SetActive(true);
            }
        }

        private CallRecordItem CreateCallRecord()
        {
            return Instantiate(PhoneManager.Instance.Asset.LoadAsset<GameObject>("CallRecordItem")).GetComponent<CallRecordItem>();
        }
    }
}
