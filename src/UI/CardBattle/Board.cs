/*
 * Holds one fighter's row of BoardBox slots and places, removes and moves the BoardCards on them.
 * It also drives the aiming highlights used when a skill needs a target. Initialize must run
 * first: it binds each box to this board and its index and stores the fighter. Cards are taken
 * from and handed back to CardBoadList with Alloc and Free. For targeting, ShowSelected either
 * highlights every empty box or filters boxes through SelectBoxes, which matches cards against an
 * argument array and may then keep only the highest or lowest health or attack.
 */
using Auxiliary.Attribute;
using Config.Script;
using Extensions;
using NatCamU.Core.Utilities;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UI.CardBattle
{
    public class Board : MonoBehaviour
    {
        #region 变量
        [SerializeField, FieldName("战场格子")]
        private BoardBox[] _boxs;

        private CardBattle _manager;
        #endregion
        #region Set，Get
        public Fighter Fighter { get; private set; }

        public BoardBox[] Boxs => _boxs;

        #endregion
        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize(Fighter fighter)
        {
            _manager = CardBattle.Instance;
            Fighter = fighter;
            for (int i = 0; i < _boxs.Length; i++)
            {
                // The array index becomes the box's Position, which other code uses to find the
                // box again through Boxs[pos].
                _boxs[i].Initialize(this, i);
            }
        }
        #region 增删移
        public async Task AddCard(int cardId, int pos)
        {
            // The allocated card places itself: EnterInitialize assigns it to the box and awaits
            // its entry animation, so this task completes only after that animation.
            var newCard = _manager.CardBoadList.Alloc();
            await newCard.EnterInitialize(_boxs[pos], cardId);
        }

        public void RemoveCard(int pos)
        {
            var box = _boxs[pos];
            // Hands the card back before clearing the slot. The box's Card setter accepts null and
            // reparents only non-null cards.
            _manager.CardBoadList.Free(box.Card);
            box.Card = null;
        }
        public void RemoveCard(BoardCard card)
        {
            int pos = card.BoardBox.Position;
            RemoveCard(pos);
        }

        public void MoveCard(int cur, int dest)
        {
            // The box at cur must hold a card, because that card's BoardBox is updated after the
            // move. Assigning it to the destination box also reparents its transform there.
            var card = _boxs[cur].Card;
            _boxs[cur].Card = null;
            _boxs[dest].Card = card;
            card.BoardBox = _boxs[dest];
        }

        /// <summary>
        /// 刷新场上替身是否替换
        /// </summary>
        public void RefreshGuardReplace(int guardCount)
        {
            // Only Guard cards react. Each one shows the replace mark when guardCount is positive
            // and hides it otherwise. Empty boxes are skipped.
            foreach (var box in _boxs)
            {
                if (box.Card == null) continue;
                var card = box.Card;
                if (card.CardType == CardType.Guard)
                    card.ShowReplace(guardCount > 0);
            }
        }
        #endregion
        #region 王冠
        public void ShowTutoArrow(int pos)
        {
            // Every box is told whether it is the target. Only the matching box moves the shared
            // tutorial arrow onto itself, so a pos that matches no box leaves the arrow where it
            // was.
            _boxs.ForEach(x => x.ShowTutoArrow(x.Position == pos));
        }
        #endregion
        #region 瞄准

        /// <summary>
        /// 展示转发
        /// </summary>
        /// <param name="type"></param>
        /// <param name="args"></param>
        public void ShowSelected(SelectedType type, int[] args = null)
        {
            switch (type)
            {
                case SelectedType.Card:
                    // Only boxes kept by SelectBoxes are updated, and of those only boxes holding
                    // a card are highlighted. Boxes filtered out keep whatever highlight they had.
                    foreach (var item in SelectBoxes(args))
                    {
                        item.PlayAimedAnim(item.Card != null);
                    }
                    break;
                case SelectedType.Pos:
                    // Position targeting highlights every empty box and clears the highlight on
                    // occupied ones.
                    foreach (var item in _boxs)
                    {
                        item.PlayAimedAnim(item.Card == null);
                    }
                    break;
            }
        }

        public void ShowSelected(int col)
        {
            // Boxes are laid out in column pairs, the upper at col*2 and the lower at col*2+1, so
            // col 2 targets boxes 4 and 5. Each is highlighted only if it holds a card.
            var upBox = _boxs[col * 2];
            var downBox = _boxs[col * 2 + 1];
            upBox.PlayAimedAnim(upBox.Card != null);
            downBox.PlayAimedAnim(downBox.Card != null);
        }
        public void HideSelected()
        {
            _boxs.ForEach(x => x.PlayAimedAnim(false));
        }

        /// <summary>
        /// 寻找一组箱子
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private List<BoardBox> SelectBoxes(int[] args)
        {
            // Works on a copy so removals never touch _boxs. With no arguments, every box is
            // returned, empty or not.
            var boxs = new List<BoardBox>(_boxs);
            if (args == null || args.Length == 0)
            {
                return boxs;
            }

            //先筛选掉不符合的牌或者空位
            foreach (var item in _boxs)
            {
                // Empty boxes are not matched and survive this pass. With a one-element args they
                // are returned, and ShowSelected leaves them unhighlighted.
                if (item.Card == null) continue;
                if (!IsCardMatch(item.Card, args))
                {
                    boxs.Remove(item);
                }
            }

            //如果只有类型限制，直接选择
            if (args.Length == 1)
            {
                return boxs;
            }

            (int minHealth, int minAttack) minValues = GetMaxOrMin(boxs, -2);
            var maxValues = GetMaxOrMin(boxs, -1);
            var selMode = 1;
            var selArg = 0;
            // Picks the first non-zero argument after the type: its index becomes the mode (1
            // health, 2 attack) and its value the argument. For args {2, 0, -1} the mode is 2 with
            // -1, so only the highest-attack cards remain. If all are zero, selArg stays 0 and
            // nothing more is removed.
            for (int i = 1; i < args.Length; i++)
            {
                selMode = i;
                if (args[i] != 0)
                {
                    selArg = args[i];
                    break;
                }
            }
            switch (selMode)
            {
                case 1://点数限制
                    switch (selArg)
                    {
                        case -2:
                            // A positive value was already enforced by IsCardMatch and falls to
                            // default here. RemoveAll also drops empty boxes, because Card?.Health
                            // is null for them and never equals an int. Ties are kept, so several
                            // cards can share the lowest health.
                            boxs.RemoveAll(box => box.Card?.Health != minValues.minHealth);
                            break;
                        case -1:
                            boxs.RemoveAll(box => box.Card?.Health != maxValues.maxHealth);
                            break;
                        default:
                            break;
                    }
                    break;
                case 2://攻击力限制
                    switch (selArg)
                    {
                        case -2:
                            boxs.RemoveAll(box => box.Card?.Attack != minValues.minAttack);
                            break;
                        case -1:
                            boxs.RemoveAll(box => box.Card?.Attack != maxValues.maxAttack);
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
            return boxs;
        }

        /// <summary>
        /// 该卡牌是否符合要求
        /// </summary>
        /// <param name="card"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private bool IsCardMatch(BoardCard card, int[] args)
        {
            // Arguments are positional: 0 card type, 1 health, 2 attack, 3 skill use time. Type
            // and use time are shifted by one, so args[0] = 3 requires (int)CardType == 2. A
            // positive value beyond index 3 rejects every card.
            for (int i = 0; i < args.Length; i++)
            {
                var item = args[i];
                // -1/-2 (max/min) are picked in SelectBoxes, not matched as values here.
                if (item <= 0) continue;
                switch (i)
                {
                    case 0:
                        if ((int)card.CardType != item - 1)
                        {
                            return false;
                        }
                        break;
                    case 1:
                        if (card.Health != item)
                        {
                            return false;
                        }
                        break;
                    case 2:
                        if (card.Attack != item)
                        {
                            return false;
                        }
                        break;
                    case 3:
                        if ((int)card.Skill.UseTime != item - 1)
                        {
                            return false;
                        }
                        break;
                    default:
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 寻找最大或者最小值
        /// </summary>
        /// <param name="boxs"></param>
        /// <param name="arg">-1找最大，-2，找最小</param>
        /// <returns></returns>
        private (int maxHealth, int maxAttack) GetMaxOrMin(List<BoardBox> boxs, int arg)
        {
            // Seeds the search at 0 for a maximum and at 99 for a minimum, and skips empty boxes.
            // With no cards the seed itself is returned, e.g. (99, 99) for -2.
            int curMax = (arg == -1 ? 0 : 99);
            int maxHealth = curMax;
            int maxAttack = curMax;
            foreach (var box in boxs)
            {
                if (box.Card == null) continue;
                if (arg == -2)
                {
                    maxHealth = Mathf.Min(maxHealth, box.Card.Health);
                    maxAttack = Mathf.Min(maxAttack, box.Card.Attack);
                }
                if (arg == -1)
                {
                    maxHealth = Mathf.Max(maxHealth, box.Card.Health);
                    maxAttack = Mathf.Max(maxAttack, box.Card.Attack);
                }
            }
            return (maxHealth, maxAttack);
        }
        #endregion
    }
}
