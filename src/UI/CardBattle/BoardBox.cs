/*
 * One slot on a Board: it knows its board and position, parents the card placed on it, and shows
 * the highlight that marks it as a valid target. Pointer enter and exit tell a dragged HandCard
 * which box it is over. A click on a highlighted box either advances the tutorial or passes the
 * position to the player's play-card panel, then clears the highlights on every fighter's board.
 * Initialize must run before any highlight call, since it caches the child that holds the
 * highlight.
 */
using Auxiliary.Attribute;
using Config.Script;
using Extensions;
using NatCamU.Core.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.CardBattle
{
    public class BoardBox : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        #region 变量

        /// <summary>
        /// 上面的卡牌
        /// </summary>
        private BoardCard _card;
        /// <summary>
        /// 瞄准动画
        /// </summary>
        private GameObject _aimedAnimObj;
        /// <summary>
        /// 是否为教学所跟的漫画框
        /// </summary>
        private bool _isTutoBox = false;

        #endregion
        #region Set,Get

        /// <summary>
        /// 坐标
        /// </summary>
        public int Position
        {
            get;
            private set;
        }

        /// <summary>
        /// 所在战场
        /// </summary>
        public Board Board
        {
            get;
            private set;
        }

        public void Initialize(Board board, int pos)
        {
            Board = board;
            Position = pos;
            _aimedAnimObj = transform.GetChild(0).gameObject;
        }

        /// <summary>
        /// 卡牌
        /// </summary>
        public BoardCard Card
        {
            get
            {
                return _card;
            }
            set
            {
                _card = value;
                // Reparents the card under this box without keeping its world position, so the
                // card takes the box's layout. Null just clears the reference.
                _card?.transform.SetParent(transform, false);
            }
        }

        /// <summary>
        /// 被目标了
        /// </summary>
        public bool IsAimed
        {
            get
            {
                // The aimed state is read from the highlight object, so it reflects whatever
                // PlayAimedAnim last set.
                return _aimedAnimObj.activeInHierarchy;
            }
        }
        #endregion

        /// <summary>
        /// 播放闪烁动画
        /// </summary>
        /// <param name="isPlay"></param>
        public void PlayAimedAnim(bool isPlay)
        {
            if (_aimedAnimObj.activeInHierarchy == isPlay)
            {
                return;
            }
            _aimedAnimObj.SetActive(isPlay);
        }
        /// <summary>
        /// 展示漫画箭头
        /// </summary>
        public void ShowTutoArrow(bool isTutoBox)
        {
            _isTutoBox = isTutoBox;
            // Boxes that are not the target only clear their flag and leave the shared arrow
            // alone. The target takes the arrow and makes it the last sibling so it draws on top.
            if (!isTutoBox) return;
            var arrowObj = CardBattle.Instance.ArrowObj;
            arrowObj.transform.SetParent(transform, false);
            arrowObj.SetActive(true);
            arrowObj.transform.SetAsLastSibling();
        }
        /// <summary>
        /// 指针进入
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            var dragObj = eventData.pointerDrag;
            if (dragObj == null)
            {
                return;
            }
            // A drop onto this box is offered only on the player's board, and not when the box
            // holds a Vanguard card.
            if (Card?.CardType == CardType.Vanguard || Board.Fighter.Type != FighterType.Player)
            {
                return;
            }
            dragObj.GetComponent<HandCard>()?.DragToBoardBox(this);
        }

        /// <summary>
        /// 指针离开
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            var dragObj = eventData.pointerDrag;
            if (dragObj == null) return;
            // Passing null tells the HandCard it is no longer over any box.
            dragObj.GetComponent<HandCard>()?.DragToBoardBox(null);
        }

        /// <summary>
        /// 点击
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks count only while the box is highlighted as a target.
            if (!_aimedAnimObj.activeInHierarchy)
            {
                return;
            }
            var manager = CardBattle.Instance;
            var panel = manager.PlayCardPanelPlayer;
            //是否在教学中
            if (CardBattle.TutorialQuestId > 0)
            {
                // During a tutorial, a click on any other box returns before the highlights are
                // cleared, so only the marked box moves things on.
                if (!_isTutoBox) return;
                manager.ExecuteTutorial();
            }
            // The tutorial's click only runs its script; a real cast would send UseSkillQ.
            else panel.AddSelectedArg(Position, Board.Fighter);
            manager.Fighters.ForEach(x => x.Board.HideSelected());
            manager.SetCastingCancelBtn(false);
        }
    }
}
