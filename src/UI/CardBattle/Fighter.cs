/*
 * Base behaviour shared by both sides of a card battle: it holds a fighter's id, name, portrait,
 * turn state and the limits read from the battle config. It also exposes the fighter's attack
 * power, crystal and board widgets. A subclass's Initialize must call the protected Initialize
 * first. That call caches the CardBattle singleton used by the Offensive setter and fills
 * CrystalInitNum and the other limits the widgets read. OnBeginTurn is then called at turn changes
 * to switch the turn image and count the fighter's own turns.
 */
using System.Threading.Tasks;
using Auxiliary.Attribute;
using Config.Script;
using DG.Tweening;
using Logics.Auxiliary.TimeUtils;
using Logics.Players;
using NatCamU.Core.Utilities;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace UI.CardBattle
{
    public abstract class Fighter : MonoBehaviour
    {
        [SerializeField] [FieldName("头像")] protected Image _portraitImage;
        [SerializeField] [FieldName("回合状态图片")] protected Image _roundStatusImage;
        [SerializeField] [FieldName("对战者ap")] protected AttackPower _attackPower;
        [SerializeField] [FieldName("对战者水晶")] protected Crystal _crystal;
        [SerializeField] [FieldName("对战者棋盘")] protected Board _board;
        
        protected CardBattle _manager;
        
        public FighterType Type;

        public long PlayerId { get; protected set; }
        protected virtual string Name { get; set; }
        [HideInInspector] public int Round;
        

        public AttackPower AttackPower => _attackPower;
        public Board Board => _board;
        public Crystal Crystal => _crystal;

        private int _head;
        public int Head
        {
            get => _head;
            protected set
            {
                // Setting Head also swaps the portrait sprite, looked up from CardBattle.Instance
                // directly rather than through _manager.
                _head = value;
                var battle = CardBattle.Instance;
                _portraitImage.sprite = battle.GetPortraitSprite(value);
            }
        }
        
        private bool _offensive;
        /// <summary>
        /// 进攻权修改会导致回合状态变化
        /// </summary>
        public bool Offensive
        {
            get => _offensive;
            // Needs _manager to be set, so it must not be assigned before Initialize has run.
            private set
            {
                _offensive = value;
                var cfg = _manager.CardBatCfg.Cont;
                var image = value ? cfg.TurnOnImg : cfg.TurnOffImg;
                _roundStatusImage.sprite = _manager.GetBattleAsset<Sprite>(image);
            }
        }

        public int PowerUpperLimit { get; private set; }
        public int PowerInitNum { get; private set; }
        public int PowerFixedValue { get; private set; }
        public int HandsNumLimit { get; private set; }
        public int HandsFillUpNum { get; private set; }
        public int CrystalInitNum { get; private set; }

        /// <summary>
        /// 只能在子类中调用，用于初始化共同设置
        /// </summary>
        /// <param name="id">玩家id</param>
        /// <param name="fightername"></param>
        protected void Initialize(long id, string fightername, int head)
        {
            _manager = CardBattle.Instance;
            
            PlayerId = id;
            Name = fightername;
            Head = head;
            // The fighter is the local player only when its id equals the logged-in Player's id;
            // any other id makes it the enemy.
            Type = PlayerId == Player.Instance.PlayerId ? FighterType.Player : FighterType.Enemy;
            Round = 0;
            var cfg = _manager.CardBatCfg.Cont;
            PowerUpperLimit = cfg.PowerUpperLimit;
            PowerInitNum = cfg.PowerInitNum;
            PowerFixedValue = cfg.PowerFixedValue;
            HandsNumLimit = cfg.HandsNumLimit;
            HandsFillUpNum = cfg.HandsFillUpNum;
            CrystalInitNum = cfg.CrystalInitNum;
        }

        public void OnBeginTurn(bool isSelfRound)
        {
            // Offensive is updated on every call, but Round only counts this fighter's own turns.
            Offensive = isSelfRound;
            if (!isSelfRound)
            {
                return;
            }
            Round++;
            //解除冰封
            if (Round == 2 && Type == _manager.GetFighter(true).Type)
            {
                _board.Boxs.ForEach(x => x.Card?.ShowSleeping(false));
            }
        }
        
        public virtual void OnEnterTurn()
        {

        }

        public virtual void OnAutoFightBegin()
        {

        }

        public abstract void Initialize(NetMsg.ActionEnterBattlefieldP msg);
        public abstract void PickCard();
        public abstract Task PutOnCard(int cardid, int pos);
        public abstract Task ReturnCard(int pos);
    }
}
