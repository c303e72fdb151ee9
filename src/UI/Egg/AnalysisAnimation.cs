/*
 * Plays the egg analysis sequence. Enabling it resets and plays a scan tween, and ScanAnimStop
 * fades the scan out and starts one DNA animation per egg slot with a random delay. The confirm
 * button appears when the most delayed slot completes. DisPlay stores the slots, shows the frame
 * and waits for that button, then hides the frame and notifies the egg item.
 * FrameStack.BlockBacktrack is set while the frame is enabled and cleared when it is disabled.
 */
using Config.Script;
using Config.Untils;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UI.Component.Widgets;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Egg {
    public class AnalysisAnimation : UI.Widgets.Frame {
        public DOTweenAnimation ScanDoTween;
        public DNAAnimation[] DNAAnims;
        public AwaitableButton SureButton;
        private Image _scanImg;
        private const float _randomMinValue = 0f;//随机数最小值
        private const float _randomMaxValue = 1.5f;//随机数最大值
        private List<NetMsg.EggType> _slotCfgIds;

        protected override void Awake() {
            _scanImg = ScanDoTween.GetComponent<Image>();
        }
        protected override async void OnEnable() {
            FrameStack.BlockBacktrack = true;
            _scanImg.DOFade(1, 0);
            SureButton.gameObject.SetActive(false);
            ScanDoTween.gameObject.SetActive(true);
            // The scan tween starts after this await rather than in the same call that enabled the
            // frame.
            await 0;
            ScanDoTween.DOPlayForward();
        }
        protected override void OnDisable() {
            base.OnDisable();
            FrameStack.BlockBacktrack = false;
        }
        public async void DisPlay(EggItem item) {
            _slotCfgIds = item.EggInfo.Slot;
            this.gameObject.SetActive(true);
            await SureButton.GetAwaiter();
            gameObject.SetActive(false);
            item.OnAnalysisAnimationStop();
        }
        /// <summary>
        /// 当扫描动画播完后触发，扫描动画播完再播属性是动画
        /// </summary>
        public void ScanAnimStop() {
            _scanImg.DOFade(0.1f, 0.5f).OnComplete(PlayDnaAnim);
        }

        private void PlayDnaAnim() {
            //播放属性动画之前将扫描动画隐藏
            ScanDoTween.gameObject.SetActive(false);
            (float, int) maxValue = (_randomMinValue, 0);

            // Slot i is shown by DNAAnims[i], so there must be at least as many animations as
            // slots.
            for (int i = 0; i < _slotCfgIds.Count; i++) {
                float delayTime = UnityEngine.Random.Range(_randomMinValue, _randomMaxValue);

                // Keeps the largest delay and its index: delays 0.4, 1.2 and 0.9 leave (1.2, 1),
                // so slot 1 drives the button.
                if (delayTime >= maxValue.Item1) {
                    maxValue.Item1 = delayTime;
                    maxValue.Item2 = i;
                }
                DNAAnims[i].Display(delayTime, _slotCfgIds[i]);
            }
            //获取最慢的动画，在动画播完之后，显示确定按钮
            DNAAnims[maxValue.Item2].OnComplete(() => {
                SureButton.gameObject.SetActive(true);
            });
        }
    }
}
