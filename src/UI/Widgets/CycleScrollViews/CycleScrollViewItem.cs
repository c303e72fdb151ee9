/*
 * Base for one item of the cyclic scroll view. Initialize stores its owner, its array index and
 * its curve offset. The view pushes position, scale, alpha and depth into the item on every
 * update, and drag, end-drag and click events go back to the view. Alpha and selected-state
 * handling are empty virtual hooks for subclasses.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.Widgets.CycleScrollViews
{
    public class CycleScrollViewItem : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerClickHandler
    {
        /// <summary>
        /// 偏移索引
        /// </summary>
        public int CurveOffSetIndex { get; private set; }

        /// <summary>
        /// 线的偏移值，方便计算跳个数
        /// </summary>
        public float CenterOffSet { get; private set; }

        /// <summary>
        /// 显示顺序
        /// </summary>
        [HideInInspector]
        public int DisplayIndex;

        private RectTransform _rectTransform;
        private CycleScrollView _cycleScrollView;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="cycleScrollView">滚动视图</param>
        /// <param name="curveOffSetIndex">偏移索引</param>
        /// <param name="centerOffSet">偏移值</param>
        public void Initialize(CycleScrollView cycleScrollView, int curveOffSetIndex, float centerOffSet)
        {
            _cycleScrollView = cycleScrollView;
            CurveOffSetIndex = curveOffSetIndex;
            CenterOffSet = centerOffSet;
            // Cached here, so GetRectTransform and UpdateScrollViewItems need Initialize to have
            // run.
            _rectTransform = GetComponent<RectTransform>();
        }

        /// <summary>
        /// 更新ScrollView
        /// </summary>
        /// <param name="xValue">宽度曲线值</param>
        /// <param name="yValue">Y轴偏移值</param>
        /// <param name="scaleValue">缩放值</param>
        /// <param name="alpha">透明度值</param>
        /// <param name="depthCurveValue">层深值</param>
        /// <param name="itemCount">滚动视图数量</param>
        public void UpdateScrollViewItems(float xValue, float yValue, float scaleValue, float alpha, float depthCurveValue, float itemCount)
        {
            _rectTransform.anchoredPosition = new Vector2(xValue, yValue);
            // Scale is uniform in x and y, with z kept at 1.
            _rectTransform.localScale = new Vector3(scaleValue, scaleValue, 1F);
            SetItemAlpha(alpha);
            SetItemDepth(depthCurveValue, itemCount);
        }

        public RectTransform GetRectTransform()
        {
            return _rectTransform;
        }

        /// <summary>
        /// 设置层次
        /// </summary>
        /// <param name="depthCurveValue">层深曲线值</param>
        /// <param name="itemCount">item数量</param>
        protected virtual void SetItemDepth(float depthCurveValue, float itemCount)
        {
            //每个item的对应深度等于深度曲线的当前值*总item的数量，前提条件是在Hierarchy中的顺序要和在曲线编辑器中的相一致
            int offset = (int)(depthCurveValue * itemCount);
            // With 5 items, a depth value of 0.5 truncates to sibling index 2 and 0.99 to 4. Later
            // siblings are drawn on top, so a higher depth value brings the item forward.
            transform.SetSiblingIndex(offset);
        }

        /// <summary>
        /// 设置透明度
        /// </summary>
        /// <param name="alpha">透明度值</param>
        protected virtual void SetItemAlpha(float alpha)
        {

        }

        /// <summary>
        /// 设置是否是居中状态
        /// </summary>
        /// <param name="isCenter">是否是中心状态</param>
        public virtual void SetSelectState(bool isCenter)
        {
        }

        #region Interface
        public virtual void OnDrag(PointerEventData eventData)
        {
            // Drag events reach the view only after Initialize has set it; before that, OnDrag and
            // OnEndDrag do nothing.
            _cycleScrollView?.OnDrag(eventData.delta);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            _cycleScrollView?.OnEndDrag();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Asks the view to bring this item to the center; the view ignores this during a tween
            // or when the item is already centred.
            _cycleScrollView.SetHorizontalTargetItemIndex(this);
        }
        #endregion
    }
}
