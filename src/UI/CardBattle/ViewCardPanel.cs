/*
 * Shows an enlarged card. For a board card carrying a buff skill, it also shows that buff's icon
 * and description, taken from the battle config's mark table using the skill's MarkEffect as the
 * index.
 */
using Auxiliary.Attribute;
using Config.Script;
using Extensions;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace UI.CardBattle {
    public class ViewCardPanel : Widget {
        [SerializeField, FieldName("卡牌")] private CardNormal _cardItem;

        [SerializeField, FieldName("BuffInfo")]
        private Transform _buffInfo;

        private Image _buffIcon;

        private Text _buffDesc;

        private CardBattle _manager;
        
        protected override void Awake() {
            base.Awake();
            _buffIcon = _buffInfo.GetChildComponent<Image>(0);
            _buffDesc = _buffInfo.GetChildComponent<Text>(1);
            _manager = CardBattle.Instance;
        }

        public void Display(int cardId) {
            Show();
            // The id-only overload always hides the buff block. The board-card overload calls it
            // first, then shows the block again when a buff exists.
            _buffInfo.gameObject.SetActive(false);
            _cardItem.Display(cardId);
        }

        public void Display(BoardCard card) {
            
            var skillId = card.GetBuffSkill;
            Display(card.CardId);
            if (skillId != null) {
                // MarkEffect cast to int is the position in MarkInfos.
                var markInfo = _manager.CardBatCfg.Cont.MarkInfos[(int) skillId.MarkEffect];
                _buffIcon.sprite = _manager.GetBattleAsset<Sprite>(markInfo.MarkIcon);
                _buffDesc.text = markInfo.MarkDesc;
            }
            _buffInfo.gameObject.SetActive(skillId != null);
        }
    }
}
