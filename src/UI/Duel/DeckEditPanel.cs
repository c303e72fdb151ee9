/*
 * Drives the deck editing screen. It has two parts: a strip of fixed vanguard and guard slots for
 * the selected deck group, and a paged, filterable grid of owned cards outside that group. Display
 * picks the match type, which sets the slot counts and limits, then loads the group chosen in the
 * dropdown. AddDeck and RemoveDeck, called from the grid and slot items, update _cardInDeck, the
 * running counts in _deckAnalyseInfo and a changed bit for the group. Refresh then rebuilds the
 * out-of-deck list, redraws the strip and resets paging. Changed groups are written back to the
 * player when the panel is disabled or before matching starts.
 */
using System;
using Auxiliary.Algorithm;
using Auxiliary.Attribute;
using Config.Script;
using Extensions;
using Logics.Auxiliary.TimeUtils;
using Logics.Players;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace UI.Duel
{
    /// <summary>
    /// 卡组配置面板
    /// </summary>
    public class DeckEditPanel : Frame
    {
        #region ToInspector
        /// <summary>卡牌条锚点</summary>
        [SerializeField, FieldName("卡牌条锚点")] private Transform _deckItemParent;

        /// <summary>卡组选择</summary> 
        [SerializeField, FieldName("卡组选择")] private Dropdown _deckSelectDrop;

        /// <summary>卡牌</summary>
        [SerializeField, ListElement("卡牌", "", "")] private CardEditItem[] _cardItems;

        /// <summary>左箭头</summary>
        [SerializeField, FieldName("左箭头")] private Button _leftArrowBtn;

        /// <summary>右箭头</summary>
        [SerializeField, FieldName("右箭头")] private Button _rightArrowBtn;

        /// <summary>左边筛选器</summary>
        [SerializeField, ListElement("左边筛选器", "", "")] private Toggle[] _leftToggles;

        /// <summary>右边筛选器</summary>
        [SerializeField, ListElement("右边筛选器", "", "")] private Toggle[] _rightToggles;

        /// <summary>页数文本</summary>
        [SerializeField, FieldName("页数文本")] private Text _pageText;

        /// <summary>插入提示</summary>
        [SerializeField, FieldName("插入提示")] private Text _insertHintText;

        /// <summary>提示显示持续时间</summary>
        [SerializeField, FieldName("提示显示持续时间")] private float _hintDuration;

        /// <summary>开战按钮</summary>
        [SerializeField, FieldName("开战按钮")] private Button _fightBtn;
        #endregion ToInspector

        /// <summary>卡牌条区域和卡牌区域</summary>
        [FieldName("卡牌条区域")] public RectTransform DeckRect;
        /// <summary>
        /// DeckRect is the drop target for adding cards and CardRect the drop target for removing
        /// them; the item drag handlers read both.
        /// </summary>
        [FieldName("卡牌容器区域")] public RectTransform CardRect;

        /// <summary>水平布局组件</summary>
        private HorizontalLayoutGroup _horiLayoutGroup;

        /// <summary>编辑管理器</summary>
        private DuelManager _manager;

        /// <summary>上一次展示类型</summary>
        private MatchType _lastShowType;

        /// <summary>自由使用列表</summary>
        private FreeUsedList<DeckEditItem> _freelList;

        /// <summary>卡牌条列表</summary>
        private List<DeckEditItem> _deckItems;

        /// <summary>卡牌组里面的卡牌</summary>
        private List<int> _cardInDeck;

        /// <summary>卡牌组选择索引</summary>
        private int _deckSelectIndex;

        /// <summary>组改变数据</summary>
        private BitVector32 _groupChangeData;

        #region AnalyseCardInDeck
        /// <summary>卡组分析信息</summary>
        private DeckAnalyseInfo _deckAnalyseInfo;
        /// <summary>卡组分析信息</summary>
        private struct DeckAnalyseInfo
        {
            /// <summary>前卫卡数量</summary>
            public int VanguardNum;

            /// <summary>后卫卡数量</summary>
            public int GuardNum;

            /// <summary>ap消费</summary>
            public int ApCost;
        }
        #endregion AnalyseCardInDeck

        /// <summary>选择之外的卡牌</summary>
        private List<int> _cardOutDeck;

        /// <summary>选择中卡牌</summary>
        private List<int> _cardSelecting;

        #region FilterProperty
        /// <summary>左边选择索引</summary>
        private int _leftSelectIndex;

        /// <summary>左边选择索引属性</summary>
        private int LeftSelectIndex
        {
            get { return _leftSelectIndex; }
            set
            {
                // The filtered list is rebuilt before the page reset because the page setter draws
                // from it. Both steps rely on _cardOutDeck having been filled by Refresh.
                _leftSelectIndex = value;
                RefreshCardSelecting(); // 选择中卡牌刷新
                PageIndex = 0; // 页数显示初始化
            }
        }

        /// <summary>右边选择索引</summary>
        private int _rightSelectIndex;

        /// <summary>右边选择索引属性</summary>
        private int RightSelectIndex
        {
            get { return _rightSelectIndex; }
            set
            {
                // Same order as the left filter: rebuild the list, then redraw from page one.
                _rightSelectIndex = value;
                RefreshCardSelecting(); // 选择中卡牌刷新
                PageIndex = 0; // 页数显示初始化
            }
        }
        #endregion FilterProperty

        #region PageProperty
        /// <summary>页数索引</summary>
        private int _pageIndex;

        /// <summary>页数索引属性</summary>
        private int PageIndex
        {
            get { return _pageIndex; }
            set
            {
                // The value is stored and drawn without clamping; the arrows' interactable state
                // keeps it within 0 to maxpage.
                _pageIndex = value;
                DisplayCardSelecting(); // 显示选择中卡牌
                // With 10 cards and 4 slots this gives (10 - 1) / 4 = 2, so pages 0 to 2 and the
                // text 1/3. With no cards, -1 / 4 truncates to 0, giving 1/1 with both arrows
                // disabled.
                int maxpage = _cardItems.Length > 0 ? (_cardSelecting.Count - 1) / _cardItems.Length : 0; // 最大页数

                _leftArrowBtn.interactable = PageIndex > 0;
                _rightArrowBtn.interactable = PageIndex < maxpage;
                _pageText.text = string.Format("{0}/{1}", PageIndex + 1, maxpage + 1);
            }
        }
        #endregion PageProperty

        /// <summary>初始化时调用</summary>
        protected override void Awake()
        {
            base.Awake();

            _horiLayoutGroup = _deckItemParent.GetComponent<HorizontalLayoutGroup>();
            _manager = DuelManager.Instance;
            // An out-of-range type makes the first ChangeShowType call always build the slot
            // strip.
            _lastShowType = (MatchType)(-1);

            // Slot items come from a pool whose factory is CreateDeckItem.
            _freelList = new FreeUsedList<DeckEditItem>(CreateDeckItem);
            _groupChangeData = new BitVector32();
            _deckItems = new List<DeckEditItem>();
            // -1 means no group has been analysed yet, so the first OnDeckSelect always runs
            // AnalyseCardInDeck.
            _deckSelectIndex = -1;
            // Starting on the last right toggle means no AP filter, which matches the any-AP rule
            // in CardSelector. The left index defaults to 0, which means every type.
            _rightSelectIndex = _rightToggles.Length - 1;

            /// 组件事件注册
            _deckSelectDrop.onValueChanged.AddListener(async index => await OnDeckSelect(index)); // 卡牌组selec
            for (int i = 0; i < _leftToggles.Length; i++)
            {
                // Copied on each pass so that each lambda keeps its own toggle index.
                int index = i;
                _leftToggles[i].onValueChanged.AddListener(isOn => OnLeftValueChange(isOn, index)); // 左边筛选器
            }
            for (int i = 0; i < _rightToggles.Length; i++)
            {
                int index = i;
                _rightToggles[i].onValueChanged.AddListener(isOn => OnRightValueChange(isOn, index)); // 右边筛选器
            }
            // Arrow clicks go through the PageIndex setter, which redraws the grid, the arrows and
            // the page text.
            _leftArrowBtn.AddListener(() => { PageIndex = PageIndex - 1; }); // 左箭头
            _rightArrowBtn.AddListener(() => { PageIndex = PageIndex + 1; }); // 右箭头
            _fightBtn.AddListener(OnFightClick); // 开战
        }

        /// <summary>销毁时调用</summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            _freelList.Dispose();
        }

        /// <summary>隐藏面板时调用</summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            // Hiding the panel saves every group flagged as changed, so edits are kept even
            // without pressing fight.
            SetCardGroupInfo(); // 卡组完成编辑
        }

        /// <summary>显示面板</summary>
        /// <param name="type">卡组类型</param>
        public async void Display(MatchType type)
        {
            Show();

            // The strip for the match type must exist before the group loads, because RefreshDeck
            // indexes _deckItems by slot.
            ChangeShowType(type);
            await OnDeckSelect(_deckSelectDrop.value);
        }

        /// <summary>从卡牌组里面移除</summary>
        /// <param name="deckItem">卡牌条item</param>
        public void RemoveDeck(DeckEditItem deckItem)
        {
            // Marks the current group as changed. BitVector32 takes a mask here, so group i maps
            // to bit i; shift counts are masked to five bits, so only groups 0 to 31 get distinct
            // bits.
            _groupChangeData[1 << _deckSelectIndex] = true;
            int cardId = deckItem.LastShowId;
            // List.Remove drops only the first matching id, so any other copies of that id stay in
            // the deck.
            _cardInDeck.Remove(cardId);

            CardCfg card = _manager.CardCfgs.Cont[cardId];
            deckItem.DisplaySlot(card.Type);

            // The running counts are adjusted rather than recounted, mirroring AddDeck so that
            // IsCanInsertDeck sees current numbers. Cards of other types change only the AP total.
            switch (card.Type)
            {
                case CardType.Vanguard: _deckAnalyseInfo.VanguardNum--; break;
                case CardType.Guard: _deckAnalyseInfo.GuardNum--; break;
            }
            _deckAnalyseInfo.ApCost -= card.Power;
            
            Refresh();
        }

        /// <summary>添加到卡牌组</summary>
        /// <param name="cardItem">卡牌item</param>
        public void AddDeck(CardEditItem cardItem)
        {
            int cardId = cardItem.LastShowId;
            // Validation uses the counts from before this card is added; a refused card changes
            // nothing except showing a hint.
            if (IsCanInsertDeck(cardId) == false) return;

            _cardInDeck.Add(cardId);
            _groupChangeData[1 << _deckSelectIndex] = true;

            CardCfg card = _manager.CardCfgs.Cont[cardId];
            switch (card.Type)
            {
                case CardType.Vanguard: _deckAnalyseInfo.VanguardNum++; break;
                case CardType.Guard: _deckAnalyseInfo.GuardNum++; break;
            }
            _deckAnalyseInfo.ApCost += card.Power;

            Refresh();
        }

        /// <summary>改变展示类型</summary>
        /// <param name="type">对战类型</param>
        private void ChangeShowType(MatchType type)
        {
            if (_lastShowType == type) return;
            _manager.SetTitleText(_manager.StrCfg.Cont.DuelSport);
            _lastShowType = type;

            // The strip is rebuilt only for a new match type. Old items return to the pool, then
            // VanguardNum + GuardNum items are taken out: limits of 3 and 2 give vanguard slots
            // 0-2 and guard slots 3-4.
            _deckItems.Clear();
            _freelList.Recycle();

            DeckCardLimit limt = _manager.DuelCfg.Cont.DecksCardLimt[(int)type];
            for (int i = 0, max = limt.VanguardNum + limt.GuardNum; i < max; ++i)
            {
                DeckEditItem item = _freelList.Alloc();
                _deckItems.Add(item);

                item.transform.SetParent(_deckItemParent, false);
                item.DisplaySlot(i < limt.VanguardNum ? CardType.Vanguard : CardType.Guard);
            }

            // Match type One gets wider slot spacing (20) than the other types (8).
            _horiLayoutGroup.spacing = (type == MatchType.One) ? 20 : 8;
        }

        /// <summary>设置卡牌组信息</summary>
        private void SetCardGroupInfo()
        {
            // Only groups whose changed bit is set are written back through SetCardGroupInfo.
            Card card = Player.Instance.Card;
            for (int i = 0; i < card.GroupNum; ++i)
            {
                if (_groupChangeData[1 << i])
                    card.SetCardGroupInfo(i);
            }
        }

        /// <summary>卡牌组选择</summary>
        /// <param name="index">新选择的索引</param>
        private async Task OnDeckSelect(int index)
        {
            Card card = Player.Instance.Card;
            // The awaited list becomes _cardInDeck, which AddDeck and RemoveDeck then edit in
            // place.
            _cardInDeck = await card.GetCardGroupInfo(index);
            card.SelectedGroupIndex = index;

            // Counts are rebuilt only when the group changes; loading the same group again keeps
            // the running counts.
            if (index != _deckSelectIndex)
            {
                AnalyseCardInDeck();
                _deckSelectIndex = index;
            }

            Refresh();
        }

        /// <summary>刷新</summary>
        private void Refresh()
        {
            List<int> deck = Player.Instance.Card.Deck;
            // Owned cards that are not in the current group form the pool the grid filters from;
            // FindAll keeps the owned list's order.
            _cardOutDeck = deck.FindAll(e => !_cardInDeck.Contains(e));

            // The strip is redrawn and the filtered list rebuilt before the page reset draws the
            // grid from that list.
            RefreshDeck();
            RefreshCardSelecting();
            PageIndex = 0; // 页数重置
        }

        /// <summary>刷新卡组</summary>
        private void RefreshDeck()
        {
            CardCfgs cards = _manager.CardCfgs.Cont;
            DeckCardLimit limt = _manager.DuelCfg.Cont.DecksCardLimt[(int)_lastShowType];
            // Sorting by Power, then by id, fixes the order in which cards fill the slots.
            _cardInDeck.Sort(PowerComparison);

            // Vanguards fill slots from index 0 and guards from index VanguardNum. With limits 3
            // and 2, two vanguards and one guard fill slots 0, 1 and 3, and slots 2 and 4 are
            // drawn empty below.
            int currV = 0;
            int currG = limt.VanguardNum;
            foreach (int e in _cardInDeck)
            {
                switch (cards[e].Type)
                {
                    case CardType.Vanguard: _deckItems[currV].DisplayCard(e); currV++; break;
                    case CardType.Guard: _deckItems[currG].DisplayCard(e); currG++; break;
                }
            }
            for (int i = currV; i < limt.VanguardNum; ++i)
                _deckItems[i].DisplaySlot(CardType.Vanguard);

            for (int i = currG; i < limt.VanguardNum + limt.GuardNum; ++i)
                _deckItems[i].DisplaySlot(CardType.Guard);
        }

        /// <summary>刷新正在选择中的卡牌</summary>
        private void RefreshCardSelecting()
        {
            // Left toggle 0 means any type, so toggle n selects the CardType with value n - 1.
            // Right toggle n selects AP n + 1 (toggle 2 selects AP 3), and the last right toggle
            // means any AP.
            CardType selectType = (CardType)(_leftSelectIndex - 1);
            int selectAp = _rightSelectIndex + 1;

            _cardSelecting = _cardOutDeck.FindAll(x =>
                CardSelector(x, selectType, selectAp));
            // The grid is ordered by card property, then by id.
            _cardSelecting.Sort(PropertyComparison);
        }

        /// <summary>显示正在选择中卡牌</summary>
        private void DisplayCardSelecting()
        {
            // Page p shows entries p * slots through p * slots + slots - 1; with 4 slots, page 1
            // shows entries 4 to 7. Slots past the end of the list are hidden.
            for (int i = _cardItems.Length, e = 0; e < i; ++e)
            {
                int realIndex = PageIndex * i + e;
                if (realIndex < _cardSelecting.Count)
                    _cardItems[e].Display(_cardSelecting[realIndex]);
                else _cardItems[e].gameObject.SetActive(false);
            }
        }

        /// <summary>分析卡组内的卡牌</summary>
        private void AnalyseCardInDeck()
        {
            // Recounts from scratch for a newly selected group; cards of other types count only
            // towards ApCost.
            _deckAnalyseInfo.GuardNum = 0;
            _deckAnalyseInfo.VanguardNum = 0;
            _deckAnalyseInfo.ApCost = 0;
            CardCfgs cards = _manager.CardCfgs.Cont;

            foreach (int e in _cardInDeck)
            {
                CardCfg card = cards[e];
                switch (card.Type)
                {
                    case CardType.Vanguard: _deckAnalyseInfo.VanguardNum++; break;
                    case CardType.Guard: _deckAnalyseInfo.GuardNum++; break;
                }
                _deckAnalyseInfo.ApCost += card.Power;
            }
        }

        /// <summary>是否能插入卡组</summary>
        /// <param name="cardId">卡牌id</param>
        /// <returns>是否可以插入</returns>
        private bool IsCanInsertDeck(int cardId)
        {
            CardCfg card = _manager.CardCfgs.Cont[cardId];
            StringCfg strcfg = _manager.StrCfg.Cont;
            DeckCardLimit decklimt = _manager.DuelCfg.Cont.DecksCardLimt[(int)_lastShowType];

            // Cards that are neither Vanguard nor Guard skip the slot checks and face only the AP
            // check.
            switch (card.Type)
            {
                case CardType.Vanguard:
                    if (_deckAnalyseInfo.VanguardNum >= decklimt.VanguardNum)
                    {
                        ShowInsertHint(strcfg.InsertVanguardFull);
                        return false;
                    }
                    break;
                case CardType.Guard:
                    if (_deckAnalyseInfo.GuardNum >= decklimt.GuardNum)
                    {
                        ShowInsertHint(strcfg.InsertGuardFull);
                        return false;
                    }
                    break;
            }
            // The budget is checked with this card included: 18 AP already spent plus a power-3
            // card gives 21, which a limit of 20 refuses.
            if (card.Power + _deckAnalyseInfo.ApCost > decklimt.ApCost)
            {
                // InsertApFull is a format string that receives the AP limit.
                string str = string.Format(strcfg.InsertApFull, decklimt.ApCost);
                ShowInsertHint(str);
                return false;
            }
            return true;
        }

        /// <summary>显示插入提示</summary>
        /// <param name="content">内容</param>
        private void ShowInsertHint(string content)
        {
            _insertHintText.text = content;
            // The hint's parent object is shown, and a UI timer hides it after _hintDuration; each
            // call starts its own timer.
            _insertHintText.transform.parent.gameObject.SetActive(true);
            TimerWheel.AddUiTimer(_hintDuration, () =>
            {
                _insertHintText.transform.parent.gameObject.SetActive(false);
            });
        }

        /// <summary>祖传卡片战力比较器</summary>
        /// <param name="leftId">左边的比较卡片</param>
        /// <param name="rightId">右边的比较卡片</param>
        /// <returns>比较结果</returns>
        private int PowerComparison(int leftId, int rightId)
        {
            CardCfgs cards = _manager.CardCfgs.Cont;
            // Orders by ascending Power, then by ascending id. For example, powers 2 and 5 give
            // -3, which puts the power-2 card first.
            int result = cards[leftId].Power - cards[rightId].Power;
            if (result != 0) return result;
            return leftId - rightId;
        }

        /// <summary>卡片属性比较器</summary>
        /// <param name="leftId">左边的比较卡片</param>
        /// <param name="rightId">右边的比较卡片</param>
        /// <returns>比较结果</returns>
        private int PropertyComparison(int leftId, int rightId)
        {
            CardCfgs cards = _manager.CardCfgs.Cont;
            // Same scheme as PowerComparison, but compares the numeric value of the Property enum.
            int result = (int)cards[leftId].Property - (int)cards[rightId].Property;
            if (result != 0) return result;
            return leftId - rightId;
        }

        /// <summary>选择器规则</summary>
        /// <param name="cardId">卡牌id</param>
        /// <param name="selectType">筛选的类型</param>
        /// <param name="selectAp">筛选的ap</param>
        /// <returns>能否进入选择表</returns>
        private bool CardSelector(int cardId, CardType selectType, int selectAp)
        {
            CardCfg card = _manager.CardCfgs.Cont[cardId];
            // Each condition passes automatically when its filter is on its any position: left
            // index 0 or the last right toggle.
            bool cond1 = (_leftSelectIndex == 0 || selectType == card.Type); //类型选择条件
            bool cond2 = (_rightSelectIndex == _rightToggles.Length - 1 || selectAp == card.Power); // ap选择条件
            return cond1 && cond2;
        }

        /// <summary>左边值改变事件</summary>
        /// <param name="isOn">改变了的值</param>
        /// <param name="index">选项索引</param>
        private void OnLeftValueChange(bool isOn, int index)
        {
            // Ignoring the off event means the list is rebuilt only for the toggle being turned
            // on.
            if (isOn == false) return;
            LeftSelectIndex = index;
        }

        /// <summary>右边值改变事件</summary>
        /// <param name="isOn">改变了的值</param>
        /// <param name="index">选项索引</param>
        private void OnRightValueChange(bool isOn, int index)
        {
            if (isOn == false) return;
            RightSelectIndex = index;
        }

        /// <summary>开战事件</summary>
        private void OnFightClick()
        {
            DeckCardLimit limt = _manager.DuelCfg.Cont.DecksCardLimt[(int)_lastShowType];
            // Fighting needs every slot filled, so the group must hold exactly VanguardNum +
            // GuardNum cards.
            if (_cardInDeck.Count != limt.VanguardNum + limt.GuardNum)
            {
                string hint = _manager.StrCfg.Cont.DeckNotEnough;
                ShowInsertHint(hint);
                return;
            }
            // Changed groups are saved before the matching panel opens.
            SetCardGroupInfo(); // 卡组完成编辑
            _manager.MatchingPanel.Show(); // 显示匹配面板
        }

        /// <summary>创建卡牌条item</summary>
        /// <returns>卡牌条item</returns>
        private DeckEditItem CreateDeckItem()
        {
            // Pool factory: instantiates the DeckEditItem prefab from the duel bundle, finds the
            // component anywhere under its root and wires it to this panel.
            DeckEditItem item = UnityEngine.Object.Instantiate(_manager.DuelAsset
                .LoadAsset<GameObject>("DeckEditItem")).GetComponentInChildren<DeckEditItem>();
            return item.Initialize(this);
        }
    }
}
