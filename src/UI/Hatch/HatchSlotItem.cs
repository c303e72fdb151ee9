/*
 * Shows one sacrifice slot of the hatch window. An empty slot shows its property text sprite and
 * flashes. A filled slot shows the sacrificed egg's icon and stops taking clicks. Children are
 * found by position: child 0 holds the up and down halves of the slotting animation, child 2 the
 * flash image and child 3 the slot button. A click opens the hatch window's egg panel for this
 * slot's index, and icons and configs come through HatchManager.Instance, so the window must exist
 * first.
 */
using Config.Script;
using DG.Tweening;
using Extensions;
using Logics.Players;
using NetMsg;
using UI.Fight;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Hatch
{
    public class HatchSlotItem : MonoBehaviour
    {
        private GameObject _animationObj;
        private Button _slotButton;
        private RectTransform _upRectTrans;
        private RectTransform _downRectTrans;
        private RectTransform _slotIconRectTrans;
        private Image _slotIconImg;

        private Image _flashImage;

        [SerializeField] private float SlottingPosY;
        [SerializeField] private float SlottingTime;
        [SerializeField] private float IconScaleTime;
        private Tweener _flashTweener;
        [SerializeField] private float _flashTime;

        private int _index;

        private void Awake()
        {
            _animationObj = transform.GetChild(0).gameObject;
            _slotButton = this.GetChildComponent<Button>(3);
            _flashImage = this.GetChildComponent<Image>(2);
            _upRectTrans = _animationObj.GetChildComponent<RectTransform>(0);
            _downRectTrans = _animationObj.GetChildComponent<RectTransform>(1);
            _slotIconRectTrans = _slotButton.GetComponent<RectTransform>();
            _slotIconImg = _slotButton.GetComponent<Image>();
            // The local handler reads _index at click time, so it follows the latest Refresh.
            _slotButton.AddListener(button);

            void button()
            {
                HatchManager.Instance.EggPanel.Display(_index);
            }
        }


        /// <summary>
        /// Stores the index before redrawing and re-enables the button, which a filled slot
        /// disables.
        /// </summary>
        public void Refresh(int index,NetMsg.HatchEggInfo egg)
        {
            _index = index;
            _slotButton.enabled = true;
            RefreshSlot(index, egg);
        }

        /// <summary>
        /// Hides the slot button for slots beyond the egg's slot count.
        /// </summary>
        public void RefreshOpenState(bool show)
        {
            _slotButton.gameObject.SetActive(false);
            _slotButton.enabled = true;
        }

        public void RefreshSlot(int index, NetMsg.HatchEggInfo egg)
        {
            var hatchManager = HatchManager.Instance;
            // A sacrifice id of 0 marks an empty slot.
            var id = egg.Sacrifices[index];
            if (id == 0)
            {
                EggType showType = EggType.Undefined;
                // The slot's type stays Undefined until the egg has been analyzed.
                if (egg.Analyzed)
                {
                    showType = egg.Slot[index];
                }
                _slotIconImg.sprite = hatchManager.GetPropertyTextSprite(showType);
                StartSlotFlash();
            }
            else
            {
                var Config = hatchManager.GetEggCfg(id);
                _slotIconImg.sprite = hatchManager.GetEggSprite(Config.Icon);
                // A filled slot no longer responds to clicks.
                _slotButton.enabled = false;
                StopSlotFlash();
            }
            _slotButton.gameObject.SetActive(true);
        }

        #region 
        //孵化
        private void SlottingAnimStart()
        {
            // The halves move apart by SlottingPosY over SlottingTime; when the lower one
            // finishes, SlottingAnimStop resets them and scales the icon to 1.
            _upRectTrans.DOAnchorPosY(SlottingPosY, SlottingTime).SetAutoKill(false);
            _downRectTrans.DOAnchorPosY(-SlottingPosY, SlottingTime).SetAutoKill(false).OnComplete(SlottingAnimStop);
        }
        private void SlottingAnimStop()
        {
            _animationObj.SetActive(false);
            _slotButton.gameObject.SetActive(true);
            // Both halves return to the origin so the next run starts from zero.
            _upRectTrans.anchoredPosition = Vector2.zero;
            _downRectTrans.anchoredPosition = Vector2.zero;
            _slotIconRectTrans.DOScale(1, IconScaleTime).SetAutoKill(false);
        }
        #endregion
        #region 闪烁特效
        private void StartSlotFlash()
        {
            _flashImage.gameObject.SetActive(true);
            // Loops forever. A previous flash is killed here before a new one starts.
            _flashTweener?.Kill(false);
            // The yoyo loop fades alpha to 0.8 and back, each way taking _flashTime.
            _flashTweener = _flashImage.DOFade(0.8f, _flashTime).SetLoops(-1, LoopType.Yoyo);
        }

        /// <summary>
        /// Kill(false) stops the tween without jumping to its end value; HatchManager calls this
        /// for every used slot when its window is disabled.
        /// </summary>
        public void StopSlotFlash()
        {
            _flashTweener?.Kill(false);
            _flashImage.gameObject.SetActive(false);
        }
        #endregion

    }
}
