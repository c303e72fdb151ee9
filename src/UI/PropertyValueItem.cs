/*
 * Pooled item that floats a stat gain upward. Initialize wires it to its pool, sprite bundle and
 * config, and caches its child components. Display fills in the icon, name and text and schedules
 * PlayAnim on the UI timer. The fade's completion runs StopAnim, which hides the item, rewinds
 * both tweens and returns the item to the pool for reuse.
 */
using Auxiliary.Algorithm;
using Config.Manager;
using Config.Untils;
using DG.Tweening;
using Logics.Auxiliary;
using Logics.Auxiliary.TimeUtils;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// 属性加点项显示类
    /// </summary>
    public class PropertyValueItem : MonoBehaviour, IRecyclable
    {
        private Image _iconImg;                                 //图标
        private Image _nameImg;                                 //属性名称
        private Text _valueText;                                //对应值

        private RectTransform _rectTrans;                       //UGUI组件 
        private CanvasGroup _canvasGroup;                       //UGUI组件组

        private const float _aimTime = 1f;
        private const int _moveY = 200;
        private DG.Tweening.Tweener _moveTween; //飘出动画逻辑
        private DG.Tweening.Tweener _fabeTween;      //渐隐动画逻辑


        private FreeUsedList<PropertyValueItem> _freeList;       //释放链表
        private LazyAssetBundle _dragonSharaAsset;              //加载资源
        private LazyScriptCfg<DragonShareCfg> _dragonShareCfg;  //加载配置文件


        /// <summary>
        /// 初始化DragonProperty的值
        /// </summary>
        /// <param name="freeList"></param>
        /// <param name="asset"></param>
        /// <param name="cfg"></param>
        public void Initialize(FreeUsedList<PropertyValueItem> freeList, LazyAssetBundle asset, LazyScriptCfg<DragonShareCfg> cfg)
        {
            _freeList = freeList;
            _dragonSharaAsset = asset;
            _dragonShareCfg = cfg;

            // Expects the icon image as child 0, the name image as child 1 and the value text as
            // child 2, plus a CanvasGroup on this object.
            _iconImg = transform.GetChild(0).GetComponent<Image>();
            _nameImg = transform.GetChild(1).GetComponent<Image>();
            _valueText = transform.GetChild(2).GetComponent<Text>();

            _rectTrans = GetComponent<RectTransform>();
            _canvasGroup = GetComponent<CanvasGroup>();
        }

        /// <summary>
        /// 显示值
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        public void Display(PropertyType type, int value, int index)
        {
            // Numbers get a plus sign, so 5 shows as "+5".
            Display(type, $"+{value}", index);
        }

        /// <summary>
        /// 显示值
        /// </summary>
        /// <param name="type">属性类型</param>
        /// <param name="value">属性值</param>
        public void Display(PropertyType type, string value, int index)
        {
            // The property type's integer value indexes both sprite-name arrays in the config.
            _iconImg.sprite = _dragonSharaAsset.LoadAsset<Sprite>(_dragonShareCfg.Cont.Numericals[(int)type]);
            _nameImg.sprite = _dragonSharaAsset.LoadAsset<Sprite>(_dragonShareCfg.Cont.TextNumericals[(int)type]);
            _valueText.text = value;

            // Staggers items by half a second each: index 0 is scheduled after 0 s and index 3
            // after 1.5 s.
            TimerWheel.AddUiTimer(0.5f * index, PlayAnim);
        }

        /// <summary>
        /// 播放动画
        /// </summary>
        void PlayAnim()
        {
            gameObject.SetActive(true);

            // Both tweens run over one second, raising the item 200 units and taking alpha to 1;
            // SetAutoKill(false) keeps them alive after finishing so StopAnim can rewind them.
            _moveTween = _rectTrans.DOAnchorPosY(_moveY, _aimTime).SetAutoKill(false);
            _moveTween.PlayForward();

            _fabeTween = _canvasGroup.DOFade(1, _aimTime).OnComplete(StopAnim).SetAutoKill(false);
            _fabeTween.PlayForward();
        }

        /// <summary>
        /// 停止动画
        /// </summary>
        void StopAnim()
        {
            gameObject.SetActive(false);

            // Rewind returns position and alpha to their start values, so the next reuse begins
            // from the same state.
            _moveTween.Rewind();
            _fabeTween.Rewind();

            _freeList.Free(this);
        }

        public void Dispose() { Destroy(gameObject); }

        public void Recycle() { gameObject.SetActive(false); }
    }
}
