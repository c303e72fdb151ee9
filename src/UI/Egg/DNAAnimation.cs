/*
 * Animates one egg slot. After a delay it restarts a looping scale tween and moves the effect
 * through MovePoints. When the scale loops finish, it shows the line and the slot icon and calls
 * the registered callback once. The analysis frame calls Display once per slot, and disabling the
 * object hides everything for the next run.
 */
using Config.Script;
using Config.Untils;
using DG.Tweening;
using Logics.Auxiliary.TimeUtils;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Egg {
    /// <summary>
    ///单个属性缩放动画
    ///一个发光缩放动画，四个移动，一个属性图标
    /// 四个属性对应坐标见DNAAnims里面Display的顺序
    /// <see cref="AnalysisAnimation.PlayDnaAnim"/>
    /// </summary>
    public class DNAAnimation : MonoBehaviour {
        public RectTransform DnaRectTrans;          //透明闪动特效
        public Vector2[] MovePoints;                //移动点
        public GameObject LineGo;                   //虚线
        public Image PropertyImg;                   //展示的图标
        public float AnimTime;                      //移动时间
        public float ScaleValue;                    //特效物体缩放倍数
        public int LoopCount;                       //循环次数
        private int _index;                         //顺序索引
        private Tweener _DnaScaneTween;
        private Action _onComplete;
        private void Awake() {
            // The tween is built once, paused and not auto-killed, so Display can Restart it.
            // AnimationStop runs only after all LoopCount yoyo loops finish.
            _DnaScaneTween = DnaRectTrans.DOScale(ScaleValue, AnimTime).OnComplete(AnimationStop).SetLoops(LoopCount, LoopType.Yoyo).SetEase(Ease.Linear).SetAutoKill(false);
            _DnaScaneTween.Pause();
        }
        private void OnDisable() {
            DnaRectTrans.gameObject.SetActive(false);
            LineGo.SetActive(false);
            PropertyImg.sprite = null;
            PropertyImg.gameObject.SetActive(false);
        }

        public void Display(float delayTime, NetMsg.EggType slotType) {
            gameObject.SetActive(true);
            _index = 0;
            TimerWheel.AddUiTimer(delayTime, () => {
                DnaRectTrans.gameObject.SetActive(true);
                _DnaScaneTween.Restart();
                StartMoveAnimation();
            }, false);
            var eggManager = EggManager.Instance;
            // The icon is set now but stays hidden until AnimationStop.
            PropertyImg.sprite = eggManager.SearchDnaIcon(slotType);
        }
        public void OnComplete(Action onComplete) => _onComplete = onComplete;

        private void StartMoveAnimation() {
            int index = _index % MovePoints.Length;
            _index++;
            //在移动完指定倍数关系的循环次数完成之后的动作
            if (_index == MovePoints.Length * 2) {
                DnaRectTrans.DOAnchorPos(MovePoints[index], AnimTime);
                return;
            }
            DnaRectTrans.DOAnchorPos(MovePoints[index], AnimTime).OnComplete(StartMoveAnimation);
        }
        private void AnimationStop() {
            DnaRectTrans.localScale = Vector3.one;
            LineGo.SetActive(true);
            PropertyImg.gameObject.SetActive(true);
            _onComplete?.Invoke();
            // Cleared so that a callback fires only once per registration.
            _onComplete = null;
        }
    }
}
