/*
 * Presents the opponent, whose cards are hidden: only a hand count, a row of card backs and board
 * changes are shown. Draw events update HandsCount after the draw animation finishes. Card plays
 * and returns move one card between that count and the board.
 */
using NetMsg;
using Auxiliary.Attribute;
using Logics.Players;
using NatCamU.Core.Utilities;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using System.Threading.Tasks;

namespace UI.CardBattle
{
    public class FighterEnemy : Fighter
    {
        [SerializeField] [FieldName("名字")] private Text _nameText;
        [SerializeField] [FieldName("手牌图片")] private Image[] _cardImages;
        [SerializeField] [FieldName("手牌数目")] private Text _cardNumText;
        [SerializeField] [FieldName("抽卡动画controller")] private DrawAnimController _drawAnimController;
        
        protected override string Name 
        {
            get => base.Name;
            set
            {
                base.Name = value;
                _nameText.text = value;
            }
        }

        private int _handsCount;
        
        public int HandsCount
        {
            get => _handsCount;
            private set
            {
                _handsCount = value;
                // The text uses the EnemyCardNum format, and only the first value card backs are
                // shown. With 7 cards and 5 images, all five are shown while the text still says
                // 7.
                _cardNumText.text = string.Format(_manager.StrCfg.Cont.EnemyCardNum, value);
                for (int i = 0; i < _cardImages.Length; i++)
                {
                    _cardImages[i].gameObject.SetActive(i < value);
                }
            }
        }

        public void Initialize(ulong offensiveId, PlayerSummary enemy)
        {
            // The base Initialize runs first because Crystal.Initialize reads CrystalInitNum,
            // which it sets.
            Initialize((long)enemy.PlayerId, enemy.Name, (int)enemy.HeadIndex);
            
            Crystal.Initialize(this);
            AttackPower.Initialize(this);
            Board.Initialize(this);
        }

        public override void Initialize(ActionEnterBattlefieldP msg)
        {
           Initialize(msg.Offensive, msg.Enemy);
        }

        public override async void PickCard()
        {
            await _drawAnimController.DrawCard(HandsFillUpNum);
            // The count rises by HandsFillUpNum only after the animation completes.
            HandsCount += HandsFillUpNum;
        }

        /// <summary>
        /// 对手出牌表现
        /// </summary>
        /// <param name="cardid"></param>
        /// <param name="pos"></param>
        public override async Task PutOnCard(int cardid, int pos)
        {
            //缩小横置卡牌特效
            _manager.PlayCardPanelEnemy.DisPlay(cardid);
            //移除手牌
            HandsCount -= 1;
            //按配表出牌
            await Board.AddCard(cardid, pos);
            // Waits 0.2 seconds after the card lands before returning to the caller.
            await AsyncTools.GetAwaiter(0.2f);
        }

        public override async Task ReturnCard(int pos)
        {
            Board.RemoveCard(pos);
            // Reverses PutOnCard: the board slot is cleared and the hidden hand count goes back up
            // by one.
            HandsCount += 1;
            await AsyncTools.GetAwaiter(); 
        }

        public async Task OnPickUpEpMsg(ActionPickUpEP msg)
        {
            var picks = (int)msg.Number;
            await _drawAnimController.DrawCard((int)msg.Number);
            HandsCount += picks;
        }

        public async Task OnReviveEpMsg(ActionReviveEP msg)
        {
            await _drawAnimController.DrawCard(1);
            HandsCount += 1;
        }
    }
}
