/*
 * Lays out child items along a loop driven by one slide value. Each item is evaluated on the
 * position, scale, alpha and depth curves at the slide value plus its fixed offset, so the item
 * evaluated at 0.5 sits in the center. Start collects the items, gives each an offset, and jumps
 * to the start item without animation. Dragging shifts the slide value directly. Ending a drag,
 * clicking an item or switching next or previous instead tweens it in a coroutine to a value that
 * puts the chosen item at 0.5. After each jump or tween the items are sorted by x, the center item
 * is marked selected, and an awaiter waiting for that ordering resumes.
 */
using Auxiliary;
using Auxiliary.Attribute;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Widgets.CycleScrollViews
{
    /// <summary>
    /// 环形scroll视图索引
    /// </summary>
    public class CycleScrollView : UIBehaviour
    {
        #region 环形滑动列表属性配置

        [FieldName("透明度曲线")]
        public AnimationCurve AlphaCurve;
        [FieldName("层深曲线")]
        public AnimationCurve DepthCurve;
        [FieldName("滑动系数")]
        public float SlideFactor = 0.001F;
        [FieldName("滑动动画时间")]
        public float LerpDuration;
        [FieldName("位置曲线")]
        public AnimationCurve PositionCurve;
        [FieldName("缩放曲线")]
        public AnimationCurve ScaleCurve;
        [FieldName("初始中心点Item索引")]
        public int StartCenterIndex;
        [FieldName("子控件Y轴偏移量")]
        public float YAxisOffset;

        #endregion 配置
        /// <summary>
        /// 现在的中心点Item
        /// </summary>
        public CycleScrollViewItem CurrentCenterItem { get; private set; }
        /// <summary>
        /// 按位置排序后的列表
        /// </summary>
        public List<CycleScrollViewItem> ListSortedItems { get; private set; }
        /// <summary>
        /// 是否可以滚动
        /// </summary>
        private bool CanSlide { get { return _leapCoroutine == null; } }
        public int CenterIndex { get; private set; }

        /// <summary>
        /// The slide value the view is at or heading to; each item's curves are read at this plus
        /// its CenterOffSet.
        /// </summary>
        private float _curHorizontalValue;
        private float _currentDuration;
        private float _factor;
        private bool _isOrdered;
        private CycleScrollViewItem _lastCenterItem;
        /// <summary>
        /// The slide value a tween starts from.
        /// </summary>
        private float _latHorizontalValue;
        /// <summary>
        /// 当前执行的动画
        /// </summary>
        private Coroutine _leapCoroutine;
        /// <summary>
        /// 获取子物体中的CycleScrollViewItem
        /// </summary>
        private CycleScrollViewItem[] _listCycleScrollViewItems;
        private OrderedAwaiter _orderedAwaiter;
        private float _totalHorizontalWidth;
        private WaitForEndOfFrame _waitForEndOfFrame;

        /// <summary>
        /// 解析子控件
        /// </summary>
        protected override void Start()
        {
            Awake();
            _listCycleScrollViewItems = GetComponentsInChildren<CycleScrollViewItem>();
            int itemCount = _listCycleScrollViewItems.Length;
            _factor = 1F / itemCount;
            // The item at CenterIndex gets offset 0. With 5 items CenterIndex is 2 and the offsets
            // run 0.4, 0.2, 0, -0.2, -0.4. With an even count such as 4 it is the last item,
            // giving 0.75, 0.5, 0.25, 0.
            CenterIndex = itemCount / 2;
            if ((itemCount & 1) == 0) CenterIndex = itemCount - 1;
            for (int i = 0; i < itemCount; i++)
            {
                CycleScrollViewItem scrollViewItem = _listCycleScrollViewItems[i];
                scrollViewItem.Initialize(this, i, _factor * (CenterIndex - i));
                scrollViewItem.SetSelectState(false);
            }

            // An out-of-range start index falls back to CenterIndex.
            if (StartCenterIndex < 0 || StartCenterIndex >= itemCount) StartCenterIndex = CenterIndex;
            ListSortedItems = new List<CycleScrollViewItem>(_listCycleScrollViewItems);
            // The width is read once here; later size changes do not rescale the positions.
            _totalHorizontalWidth = GetComponent<RectTransform>().rect.width;
            CurrentCenterItem = _listCycleScrollViewItems[StartCenterIndex];
            // Chooses the slide value that evaluates the start item at 0.5: with 5 items and start
            // index 1 (offset 0.2) it is 0.3.
            _curHorizontalValue = 0.5F - CurrentCenterItem.CenterOffSet;
            LerpTweenToTarget(0, _curHorizontalValue);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Clears the handle so CanSlide is true again after re-enabling, because a coroutine
            // stopped by deactivating the object never reaches its own reset.
            _leapCoroutine = null;
        }

        /// <summary>
        /// 线性插值到目标位置
        /// </summary>
        /// <param name="originValue">当前位置</param>
        /// <param name="targetValue">目标位置</param>
        /// <param name="needTween">是否需要动画</param>
        private void LerpTweenToTarget(float originValue, float targetValue, bool needTween = false)
        {
            // Without a tween, the view jumps and sorts at once and originValue is not used. With
            // a tween, only the endpoints and the elapsed time are reset. A coroutine that is
            // already running keeps going and picks them up, so a new request restarts the timing
            // from the new origin.
            _isOrdered = false;
            if (needTween)
            {
                _latHorizontalValue = originValue;
                _curHorizontalValue = targetValue;
                _currentDuration = 0;
                if (_leapCoroutine == null) _leapCoroutine = StartCoroutine(TweenViewToTarget());
            }
            else
            {
                _latHorizontalValue = targetValue;
                UpdateScrollView(targetValue);
                SortItems();
                OnTweenOver();
            }
        }

        private void UpdateScrollView(float slideValue)
        {
            for (var i = 0; i < _listCycleScrollViewItems.Length; i++)
            {
                CycleScrollViewItem scrollViewItem = _listCycleScrollViewItems[i];
                float positionValue = PositionCurve.Evaluate(slideValue + scrollViewItem.CenterOffSet) * _totalHorizontalWidth;
                float scaleValue = ScaleCurve.Evaluate(slideValue + scrollViewItem.CenterOffSet);
                float alpha = AlphaCurve.Evaluate(slideValue + scrollViewItem.CenterOffSet);
                float curveValue = DepthCurve.Evaluate(slideValue + scrollViewItem.CenterOffSet);
                scrollViewItem.UpdateScrollViewItems(positionValue, YAxisOffset, scaleValue, alpha, curveValue, _listCycleScrollViewItems.Length);
            }
        }

        /// <summary>
        /// 补间动画
        /// </summary>
        private IEnumerator TweenViewToTarget()
        {
            // Advances by frame time and clamps so the last step lands exactly on the target: with
            // LerpDuration 0.3 and 0.1 s frames, t goes 0.33, 0.67, 1. Sorting, selection and
            // clearing the handle happen only after that final step.
            if (_waitForEndOfFrame == null) _waitForEndOfFrame = new WaitForEndOfFrame();
            while (true)
            {
                _currentDuration += Time.deltaTime;
                if (_currentDuration > LerpDuration) _currentDuration = LerpDuration;
                float t = _currentDuration / LerpDuration;
                float slideValue = Mathf.Lerp(_latHorizontalValue, _curHorizontalValue, t);
                UpdateScrollView(slideValue);
                if (_currentDuration >= LerpDuration) break;
                yield return _waitForEndOfFrame;
            }
            SortItems();
            OnTweenOver();
            _leapCoroutine = null;
        }

        /// <summary>
        /// 补间动画结束后一些处理
        /// </summary>
        private void OnTweenOver()
        {
            // Clears the old center's selected look before setting the new one, then resumes
            // whoever awaits the view.
            _lastCenterItem?.SetSelectState(false);
            CurrentCenterItem?.SetSelectState(true);
            _orderedAwaiter?.Invoke();
        }

        /// <summary>
        /// 计算两个Item之间的位置因子的个数
        /// </summary>
        /// <param name="lastCenterItem">上一个中心点Item</param>
        /// <param name="nowCenterItem">现在的中心点Item</param>
        /// <returns>两个Item之间的差值</returns>
        private int GetMoveCurveFactorCount(CycleScrollViewItem lastCenterItem, CycleScrollViewItem nowCenterItem)
        {
            // The number of display slots between the two items; it relies on DisplayIndex from
            // the last sort.
            return Mathf.Abs(nowCenterItem.DisplayIndex - lastCenterItem.DisplayIndex);
        }

        /// <summary>
        /// 排序列表
        /// </summary>
        /// <param name="a">比较数</param>
        /// <param name="b">基准数</param>
        private static int SortPosition(CycleScrollViewItem a, CycleScrollViewItem b)
        {
            // Orders ascending by anchored x, so DisplayIndex 0 is the leftmost item.
            Vector2 aAnchoredPos = a.GetRectTransform().anchoredPosition;
            return aAnchoredPos.x.CompareTo(b.GetRectTransform().anchoredPosition.x);
        }

        /// <summary>
        /// 将列表按位置排序并记录显示顺序
        /// </summary>
        private void SortItems()
        {
            //显示顺序
            ListSortedItems.Sort(SortPosition);
            for (var i = 0; i < ListSortedItems.Count; i++)
            {
                ListSortedItems[i].DisplayIndex = i;
            }
            _isOrdered = true;
        }

        /// <summary>
        /// 设置目标值
        /// </summary>
        /// <param name="selectItem">目标Item</param>
        public void SetHorizontalTargetItemIndex(CycleScrollViewItem selectItem)
        {
            // Requests during a running tween are dropped, and reselecting the current center does
            // nothing.
            if (!CanSlide) return;
            if (CurrentCenterItem == selectItem) return;
            _lastCenterItem = CurrentCenterItem;
            CurrentCenterItem = selectItem;
            // The direction comes from which side of the center position the item is on. With 5
            // items, an item two slots to the right shifts the slide value by -0.4, which brings
            // it to 0.5 when the position curve rises from left to right.
            float centerX = PositionCurve.Evaluate(.5F) * _totalHorizontalWidth;
            bool nowIsRight = selectItem.GetRectTransform().anchoredPosition.x > centerX;
            int changeFactorCount = GetMoveCurveFactorCount(_lastCenterItem, selectItem);
            float value = (nowIsRight ? -_factor : _factor) * changeFactorCount;
            LerpTweenToTarget(_curHorizontalValue, _curHorizontalValue + value, true);
        }

        /// <summary>
        /// 切换到下一个
        /// </summary>
        public void SwitchToNext()
        {
            if (!CanSlide) return;
            // Steps by CurveOffSetIndex, which is the GetComponentsInChildren order rather than
            // the screen order; with 5 items, index 4 wraps to 0.
            int curveIndex = CurrentCenterItem.CurveOffSetIndex + 1;
            if (curveIndex > _listCycleScrollViewItems.Length - 1) curveIndex = 0;
            SetHorizontalTargetItemIndex(_listCycleScrollViewItems[curveIndex]);
        }

        /// <summary>
        /// 切换到上一个
        /// </summary>
        public void SwitchToPrevious()
        {
            if (!CanSlide) return;
            int curveIndex = CurrentCenterItem.CurveOffSetIndex - 1;
            // Index 0 wraps to the last item.
            if (curveIndex < 0) curveIndex = _listCycleScrollViewItems.Length - 1;
            SetHorizontalTargetItemIndex(_listCycleScrollViewItems[curveIndex]);
        }

        /// <summary>
        /// 滑动中
        /// </summary>
        /// <param name="delta">滑动值</param>
        public void OnDrag(Vector2 delta)
        {
            // Tiny horizontal moves are ignored. Otherwise the view follows the pointer with no
            // tween; for example, a 50 px delta with SlideFactor 0.001 adds 0.05.
            if (Mathf.Abs(delta.x) < 0.1f) return;
            _curHorizontalValue += delta.x * SlideFactor;
            LerpTweenToTarget(0, _curHorizontalValue);
        }

        /// <summary>
        /// 滑动结束
        /// </summary>
        public void OnEndDrag()
        {
            // Snaps to the item whose offset best matches the fractional slide value. With 5 items
            // and slide 0.33, curAge is 0.33 and switchDistance is 0.5. Item 1 (offset 0.2) gives
            // |0.33 - 0.3| = 0.03, the smallest, so the target is 0 + 0.5 - 0.2 = 0.3, which puts
            // item 1 at 0.5.
            var index = 0;
            float curAge = _curHorizontalValue - (int)_curHorizontalValue;
            float minDis = float.MaxValue;
            // For a negative slide value the snap is measured against -0.5, matching the sign of
            // the fractional part.
            float switchDistance = 0.5F * (_curHorizontalValue < 0 ? -1 : 1);
            for (int i = 0; i < _listCycleScrollViewItems.Length; i++)
            {
                float distance = Mathf.Abs(Mathf.Abs(curAge) - Mathf.Abs(switchDistance - _listCycleScrollViewItems[i].CenterOffSet));
                if (distance >= minDis) continue;
                index = i;
                minDis = distance;
            }

            float value = (int)_curHorizontalValue + (switchDistance - _listCycleScrollViewItems[index].CenterOffSet);
            _latHorizontalValue = _curHorizontalValue;
            _lastCenterItem = CurrentCenterItem;
            CurrentCenterItem = _listCycleScrollViewItems[index];
            LerpTweenToTarget(_latHorizontalValue, value, true);
        }

        public OrderedAwaiter GetAwaiter()
        {
            // Lets callers await the view itself. The single awaiter is shared and completes when
            // the items have been sorted.
            return _orderedAwaiter ?? (_orderedAwaiter = new OrderedAwaiter(this));
        }

        public class OrderedAwaiter : AsyncTools.Awaiter
        {
            private readonly CycleScrollView _cycleScrollView;
            private Action _continuation;

            public OrderedAwaiter(CycleScrollView cycleScrollView)
            {
                _cycleScrollView = cycleScrollView;
            }

            public override bool IsCompleted
            {
                // True between a sort and the next move request, so an await right after a jump
                // continues at once.
                get { return _cycleScrollView._isOrdered; }
            }

            public override void OnCompleted(Action action)
            {
                // Only one continuation is kept; a second await before the next sort replaces the
                // first.
                _continuation = action;
            }

            public void Invoke()
            {
                // The continuation is cleared before it runs, so each await resumes only once.
                Action continuation = _continuation;
                _continuation = null;
                continuation?.Invoke();
            }
        }
    }
}
