/*
 * Shows one action-point slot: a front image that is hidden when empty and shows a filled or
 * locked sprite otherwise, plus a gain effect that flashes briefly when the slot becomes filled.
 * Awake caches both children by index, and state changes only through the ItemStatus setter, so
 * the setter must not be used before Awake has run.
 */
using DG.Tweening;
using Extensions;
using Logics.Auxiliary.TimeUtils;
using UnityEngine;
using UnityEngine.UI;

namespace UI.CardBattle
{
    public class ApItem : MonoBehaviour
    {
        #region 变量
        /// <summary>
        /// 增加合适显示特效
        /// </summary>
        private GameObject _gainEffect;

        /// <summary>
        /// 是否有行动力
        /// </summary>
        private Image _frontImage;

        /// <summary>
        /// Last applied status. The setter compares against it, so assigning the same status again
        /// does not replay the gain effect or reload sprites.
        /// </summary>
        private ApItemStatus _itemStatus;

        /// <summary>
        /// 增加AP动画时间
        /// </summary>
        private const float _gainEffectDuration = 1;
        #endregion
        #region Set，Get

        /// <summary>
        /// 设置状态
        /// </summary>
        public ApItemStatus ItemStatus
        {
            set
            {
                var manager = CardBattle.Instance;
                var apImg = manager.CardBatCfg.Cont;
                if (_itemStatus == value)
                {
                    return;
                }
                switch (value)
                {
                    case ApItemStatus.Empty:
                        _frontImage.gameObject.SetActive(false);
                        break;
                    case ApItemStatus.Filled:
                        _frontImage.sprite = manager.GetBattleAsset<Sprite>(apImg.ApFilledImg);
                        _gainEffect.SetActive(true);
                        // A UI timer switches the effect off again after _gainEffectDuration
                        // seconds, so each change to Filled shows it once.
                        TimerWheel.AddUiTimer(_gainEffectDuration, () =>
               {
                   _gainEffect.SetActive(false);
               });
                        _frontImage.gameObject.SetActive(true);
                        break;
                    case ApItemStatus.Locked:
                        _frontImage.sprite = manager.GetBattleAsset<Sprite>(apImg.ApLockedImg);
                        _frontImage.gameObject.SetActive(true);
                        break;
                    default:
                        break;
                }
                _itemStatus = value;
            }
        }
        #endregion

        #region Unity方法
        void Awake()
        {
            // Relies on the prefab hierarchy: child 0 must be the gain effect and child 1 must
            // carry the front Image.
            _gainEffect = transform.GetChild(0).gameObject;
            _frontImage = transform.GetChildComponent<Image>(1);
        }
        #endregion
    }
}
