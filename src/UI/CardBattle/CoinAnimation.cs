/*
 * Plays the coin toss that shows who moves first, then runs a callback. Display stores the side
 * and the callback and starts the coin's frame animation. After _coinAnimTime, a UI timer calls
 * CoinAnimStop, which freezes the coin on the frame for the chosen side and scales it up. When
 * that tween ends, the coin hides and the first-move text scales up. When the text tween ends, the
 * whole object hides and the callback runs. Assets loaded in Awake are disposed in OnDestroy.
 */
using Auxiliary.Attribute;
using Config.Json;
using Config.Manager;
using Config.Script;
using Config.Untils;
using Extensions;
using Logics.Auxiliary.TimeUtils;
using System;
using UI.Common;
using UI.CardBattle;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


namespace UI.CardBattle
{
    /// <summary>
    /// 先后手硬币祭祀
    /// </summary>
    public class CoinAnimation : MonoBehaviour
    {
        [SerializeField]
        [FieldName("帧动画播放时长")]
        private float _coinAnimTime;
        [SerializeField]
        [FieldName("硬币放大系数")]
        private float _coinScale;
        [SerializeField]
        [FieldName("硬币放大动画时间")]
        private float _coinScaleTime;
        [SerializeField]
        [FieldName("先后手文字放大系数")]
        private float _offensiveScale;
        [SerializeField]
        [FieldName("先后手文字放大动画时间")]
        private float _offensiveScaleTime;
        private Image _coinImg;
        private Text _OffensiveText;
        private bool _isOffensive;
        private FrameAnimation _coinFrame;


        private LazyAssetBundle _coinAsset;
        private FrameAnimationCfg _coinAnimCfg;
        private LazyScriptCfg<StringCfg> _strCfg;
        private Tweener _coinTweener;
        private Tweener _textTweener;
        private Action _action;

        private const int _coinSideOffensive        = 0;
        /// <summary>
        /// These are frame indexes into the coin animation's sprites: the offensive side uses 0 and
        /// the other side uses 4, so the config needs at least five sprites.
        /// </summary>
        private const int _coinSideDeffensive       = 4;

        private void Awake()
        {
            _coinImg            = transform.GetChildComponent<Image>(0);
            _OffensiveText      = transform.GetChildComponent<Text>(1);
            _coinAsset          = new LazyAssetBundle("fa", "facoin");
            _coinAnimCfg        = _coinAsset.LoadAsset<FrameAnimationCfg>(Helper.GetFrameAnimationCfgName("facoin"));
            _coinFrame          = _coinImg.GetComponent<FrameAnimation>();
            _strCfg             = new LazyScriptCfg<StringCfg>();
        }

        private void OnDestroy()
        {
            _coinAsset.Dispose();
            _strCfg.Dispose();
        }

        public void Display(bool offensive, Action action)
        {
            gameObject.SetActive(true);
            _isOffensive        = offensive;
            _action             = action;
            CoinAnimStart();
        }

        private void CoinAnimStart()
        {
            _coinImg.gameObject.SetActive(true);
            _coinFrame.Play(null);
            // Schedules CoinAnimStop to run after _coinAnimTime seconds, which ends the spinning
            // phase.
            TimerWheel.AddUiTimer(_coinAnimTime,CoinAnimStop,false);
        }

        private void CoinAnimStop()
        {
            _coinFrame.Pause();
            _coinImg.sprite     = _coinAnimCfg.Sprites[_isOffensive ? _coinSideOffensive : _coinSideDeffensive];
            // On completion the coin hides first and then reverses, so it shrinks back to its
            // start scale out of sight, ready for another Display.
            _coinTweener        = _coinImg.rectTransform.DOScale(_coinScale, _coinScaleTime).SetEase(Ease.OutQuart).SetAutoKill(false).OnComplete(()=>
            {
                _coinImg.gameObject.SetActive(false);
                _coinTweener.PlayBackwards();
                OffensiveTextAnimStart();
            });
        }

        private void OffensiveTextAnimStart()
        {
            var strCfg          = _strCfg.Cont;
            _OffensiveText.text = _isOffensive ? strCfg.PlayerOffensive : strCfg.EnemyOffensive;
            _OffensiveText.gameObject.SetActive(true);

            // Works like the coin tween: on completion the text hides, reverses to reset its
            // scale, and this object deactivates. The callback runs last, after everything here is
            // hidden.
            _textTweener        = _OffensiveText.rectTransform.DOScale(_offensiveScale, _offensiveScaleTime).SetEase(Ease.OutQuart).SetAutoKill(false).OnComplete(()=>
            {
                _OffensiveText.gameObject.SetActive(false);
                _textTweener.PlayBackwards();
                gameObject.SetActive(false);

                _action?.Invoke();
            });
        }
    }
}
