/*
 * A reusable entry that shows a card's experience gain. Initialize caches the icon and text
 * children and creates lazy handles to the card configs and an asset bundle. Display fills and
 * animates the entry, and Recycle and Dispose return it for reuse or destroy it. Initialize must
 * run before Display or OnDestroy, since both use those handles.
 */
using Auxiliary.Algorithm;
using Auxiliary.Attribute;
using Config.Manager;
using Config.Script;
using Config.Untils;
using DG.Tweening;
using Extensions;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.CardBattle
{
    public class CardExpItem : MonoBehaviour, IRecyclable, IDisposable
    {
        #region 变量

        /// <summary>
        /// 文字跳动延时
        /// </summary>
        [SerializeField, FieldName("文字跳动延时")]
        private float _textBounceDelay;

        /// <summary>
        /// 文字跳动时间
        /// </summary>
        [SerializeField, FieldName("文字跳动时间")]
        private float _textBounceDuration;

        /// <summary>
        /// 行文字跳动延时
        /// </summary>
        [SerializeField, FieldName("行文字跳动延时")]
        private float _rowBounceDelay;

        private Image _cardIcon;

        private Text _numText;

        private LazyScriptCfg<CardCfgs> _cardCfgs;

        private LazyAssetBundle _dragonHeadAsset;

        #endregion
        #region 公开方法
        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        public CardExpItem Initialize()
        {
            // Child 0 must hold the icon Image and child 1 the Text.
            _cardIcon = transform.GetChildComponent<Image>(0);
            _numText = transform.GetChildComponent<Text>(1);
            _cardCfgs = new LazyScriptCfg<CardCfgs>();
            _dragonHeadAsset = new LazyAssetBundle(@"ui", "dragonlittlehead");
            return this;
        }

        public void OnDestroy()
        {
            _cardCfgs.Dispose();
            _dragonHeadAsset.Dispose();
        }

        /// <summary>
        /// 展示
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="expNum"></param>
        /// <param name="index"></param>
        public void Display(int cardId, int expNum, int index)
        {
            var expIcon = _cardCfgs.Cont[cardId].ExpIcon;
            _cardIcon.sprite = _dragonHeadAsset.LoadAsset<Sprite>(expIcon);
            // The +N text is typed in with numeral scrambling after _textBounceDelay plus one
            // _rowBounceDelay per pair of entries, because index / 2 is integer division. With
            // delays of 0.2 and 0.1, index 5 starts after 0.2 + 2 × 0.1 = 0.4 seconds, the same as
            // index 4.
            _numText.DOText($"+{expNum}", _textBounceDuration, false, ScrambleMode.Numerals).SetDelay(_textBounceDelay + index / 2 * _rowBounceDelay);
            gameObject.SetActive(true);
        }
        #endregion
        #region 回收，释放，Unity方法

        public void Recycle()
        {
            // Detached from its parent and hidden so it can be reused under another layout.
            transform.SetParent(null, false);
            gameObject.SetActive(false);
        }

        public void Dispose()
        {
            Destroy(gameObject);
        }
        #endregion
    }
}
