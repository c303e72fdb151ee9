/*
 * Plays an unlock sequence for a card, then hands over to DragonItem when the player taps.
 * Enabling the object slides the card in, and halfway through that move a float on the card's
 * material starts rising each frame. Once that value passes 0.6, a chain of tweens moves the
 * effect objects one after another, then two text objects. Two seconds later the effects return
 * and a tap mask appears. Tapping hides this object and calls DragonItem.Init, and disabling it
 * restores the material value and flags so the sequence can replay.
 */
using System.Collections.Generic;
using DG.Tweening;
using Logics.Auxiliary.TimeUtils;
using UI.Common;
using UnityEngine;
using UnityEngine.UI;



namespace UI.Duel
{
    public class UnlockingAnimation:MonoBehaviour
    {
        public DuelDragonItem DragonItem;
        public GameObject MaskGo;
        public Image CardImg;
        public List<RectTransform> EffectRTList;
        public GameObject[] EffectGo;
        public float SpeedOne;  //速度
        public float CardSpeed; //速度
        public float SpeedThree;
        public float SpeedFour;
        public float FontSpeed;
        public float FontTwoSpeed;
        public Vector3 EffectOnePos; //位置
        public Vector3 EffectThreePos;
        public Vector3 EffectFourPos;
        public Vector3 FontOne; //位置
        public Vector3 FontTwo;
        public Vector3 FontTwo2;
        
        private float _nowValue;    //当前值
        private float _initValue;   //初始值
        private bool _isDragonAnim;

        /// <summary>
        /// The starting local positions of EffectRTList, recorded in Awake so EffectHide can return
        /// each effect to its place.
        /// </summary>
        private List<Vector3> _posList; //列表坐标列表
        private Button _maskBt;
        private void Awake()
        {
            _maskBt = MaskGo.GetComponent<Button>();
            _maskBt.onClick.AddListener(OnUnlockClick);
            // The material's starting value is kept so OnDisable can restore it.
            _initValue = _nowValue = CardImg.material.GetFloat("_xiaosan");

            _posList = new List<Vector3>();
            for (int i = 0; i < EffectRTList.Count; i++)
            {
                _posList.Add(EffectRTList[i].localPosition);
            }
        }

        public void Init()
        {
            gameObject.SetActive(true);
        }

        private void OnEnable()
        {
            CardShow();
            // The mask stays hidden while the sequence plays, so the tap handler cannot run until
            // EffectHide shows it.
            MaskGo.SetActive(false);
        }

        private void EffectOne()
        {
            // Index 1 is the first effect in the chain. The chain through FontShow uses indices 0
            // to 5, so EffectRTList needs at least six entries.
            EffectRTList[1].DOLocalMove(EffectOnePos, SpeedOne, false).SetEase(Ease.Linear)
                .OnComplete(EffectThree);
        }

        private void CardShow()
        {
            EffectRTList[0].DOLocalMove(new Vector3(0,0,0), CardSpeed, false).SetEase(Ease.Linear);
            // The material value starts rising after a delay of half the card's move time.
            TimerWheel.AddUiTimer(CardSpeed/2,CardAnimShow);
        }

        private void CardAnimShow()
        {
            _isDragonAnim = true;
        }

        private void EffectThree()
        {
            EffectRTList[2].DOLocalMove(EffectThreePos, SpeedThree, false).SetEase(Ease.Linear).OnComplete(EffectFour);
        }

        private void EffectFour()
        {
            EffectRTList[3].DOLocalMove(EffectFourPos, SpeedFour, false).SetEase(Ease.Linear).OnComplete(FontShow);
        }

        private void FontShow()
        {
            EffectRTList[4].DOLocalMove(FontOne, FontSpeed, false).SetEase(Ease.Linear).PlayForward();
            // Only this tween continues the chain. The tween on index 4 runs independently.
            EffectRTList[5].DOLocalMove(FontTwo, FontSpeed, false).SetEase(Ease.Linear).OnComplete(FontTwoShow).PlayForward();

        }

        private void FontTwoShow()
        {
            EffectRTList[5].DOLocalMove(FontTwo2, FontTwoSpeed, false);
            // The delay of 2 before hiding is counted from the start of this second text move, not
            // from its end.
            TimerWheel.AddUiTimer(2,EffectHide);
        }

        private void EffectHide()
        {
            // Starts at 1, so the card at index 0 stays where CardShow moved it, while the others
            // return over 0.1 seconds.
            for (int i = 1; i < EffectRTList.Count; i++)
            {
                EffectRTList[i].DOLocalMove(_posList[i],0.1f, false);
            }
            MaskGo.SetActive(true);
        }


        private void Update()
        {
            if (!_isDragonAnim)
            {
                return;
            }

            // The value rises by one per second of frame time, starting from the value read in
            // Awake.
            _nowValue += Time.deltaTime;
            CardImg.material.SetFloat("_xiaosan",_nowValue);
            
            // _isEffectThree makes the effect chain start only once per play.
            if (_isEffectThree && _nowValue > 0.6)
            {
                EffectOne();
                _isEffectThree = false;
            }
            
            // After this the update stops changing the material, and the material keeps its last
            // value.
            if (_nowValue > 1)
            {
                _isDragonAnim = false;
            }

        }

        private void OnDisable()
        {
            // Resetting the value and the flag here lets the next OnEnable replay the whole
            // sequence.
            CardImg.material.SetFloat("_xiaosan",_initValue);
            _nowValue = _initValue;
            _isEffectThree = true;
        }

        private bool _isEffectThree = true;
        private void OnUnlockClick()
        {
            gameObject.SetActive(false);
            DragonItem.Init();
        }
    }
}
