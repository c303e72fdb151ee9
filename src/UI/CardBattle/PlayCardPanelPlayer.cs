/*
 * Drives the manual casting of a board card's skill. Display marks the player as manually casting
 * and resets the picks, ShowItems shows the card with confirm and cancel, and confirm starts
 * picking targets. Select highlights the choices for the current target, and AddSelectedArg
 * collects each pick until every target of the skill has one; CastSkill then sends them through
 * the player's UseSkill. TutoShowItems swaps the confirm action for a tutorial callback.
 */
using System;
using System.Collections.Generic;
using Auxiliary.Attribute;
using Extensions;
using NatCamU.Core.Utilities;
using UI.Widgets;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI.CardBattle
{
    public class PlayCardPanelPlayer: Widget
    {
        [SerializeField,FieldName("玩家")]      private FighterPlayer           _fighterPlayer;
        
        private Image               _bkgImg;
        private CardNormal          _cardItem;
        private Button              _cancelBtn;
        private Button              _confirmBtn;
        /// <summary>
        /// Kept so ShowItems can reattach the normal confirm after the tutorial replaces it.
        /// </summary>
        private UnityAction         _confirm;
        private int                 _cardPos;
        private List<int>           _selectArgs;
        private Dictionary<int, Fighter>
                                    _selectFighters;
        private List<int>           _selectResult;
        private int                 _selectIndex;
        private CardBattle          _manager;

        public BoardCard Card { get; private set; }
        
        protected override void Awake()
        {
            _bkgImg = GetComponent<Image>();
            _cardItem = transform.GetChild(0).GetChildComponent<CardNormal>(0);
            _cancelBtn = transform.GetChild(0).GetChildComponent<Button>(1);
            _confirmBtn = transform.GetChild(0).GetChildComponent<Button>(2);
            _manager = CardBattle.Instance;
            _cancelBtn.AddListener(() =>
            {
                Hide();
                // Cancel ends manual casting, and a SelfRound skill gets its board card's skill
                // flag set back to true.
                _fighterPlayer.IsManulCasting = false;
                if(Card.Skill.UseTime == Config.Script.SkillUseTime.SelfRound)
                    _fighterPlayer.Board.Boxs[_cardPos].Card.SetHasSkill(true);
            });
            _confirm = () =>
            {
                Hide();
                Select();
            };
            _confirmBtn.AddListener(_confirm);
            _selectArgs = new List<int>();
            _selectFighters = new Dictionary<int, Fighter>();
            _selectResult = new List<int>();
        }

        public override void Show()
        {
            base.Show();
            FrameStack.BlockBacktrack = true;
        }

        public override void Hide()
        {
            base.Hide();
            ShowItems(false);
            FrameStack.BlockBacktrack = false;
        }

        public void Display(int cardPos)
        {
            Show();
            _fighterPlayer.IsManulCasting = true;
            _cardPos = cardPos;
            
            _selectArgs.Clear();
            _selectFighters.Clear();
            _selectResult.Clear();
            _selectIndex = 0;
        }

        public void ShowItems(bool isShow)
        {
            // The card is read from the box at _cardPos on every call, so Display must set
            // _cardPos first; Hide also goes through this method.
            Card = _fighterPlayer.Board.Boxs[_cardPos].Card;
            if (isShow)
            {
                // A half-transparent black backdrop behind the card.
                _bkgImg.color = new Color(0, 0, 0, 0.5f);
                _cardItem.Display(Card.CardId, true);
                // Puts back the normal confirm in case TutoShowItems replaced it.
                _confirmBtn.onClick.RemoveAllListeners();
                _confirmBtn.AddListener(_confirm);
            }
            else
            {
                _bkgImg.color = Color.clear;
                _cardItem.gameObject.SetActive(false);
            }
            _cancelBtn.gameObject.SetActive(isShow);
            _confirmBtn.gameObject.SetActive(isShow);
        }

        public void TutoShowItems(Action action)
        {
            Card = _fighterPlayer.Board.Boxs[_cardPos].Card;
            
            _bkgImg.color = new Color(0, 0, 0, 0.5f);
            _cardItem.Display(Card.CardId, true);
            _confirmBtn.gameObject.SetActive(true);
            // Replaces the confirm listeners for the tutorial, until ShowItems puts the normal
            // Hide-and-Select listener back.
            _confirmBtn.onClick.RemoveAllListeners();
            _confirmBtn.onClick.AddListener(Hide);
            _confirmBtn.onClick.AddListener(() => action());
        }

        public void AddSelectedArg(int arg, Fighter fighter = null)
        {
            _selectArgs.Add(arg);
            // _selectIndex starts at 0 in Display and only grows, so each key is added once per
            // cast.
            _selectFighters.Add(_selectIndex,fighter);
            _selectIndex++;
            // Fewer picks than targets asks for the next pick; equal counts cast the skill. With
            // two targets, the first pick calls Select for target 1 and the second casts.
            if (_selectArgs.Count < Card.Skill.Targets.Length)
            {
                Select();
                return;
            }

            if (_selectArgs.Count == Card.Skill.Targets.Length)
                CastSkill();
        }

        private void Select()
        {
            // _selectIndex points at the first target not yet picked.
            var curTarget = Card.Skill.Targets[_selectIndex];
            _manager.SetCastingCancelBtn(true);
            switch (curTarget.Type)
            {
                case Config.Script.SkillSelectType.AllCard:
                    _manager.Fighters.ForEach(x=>x.Board.ShowSelected(SelectedType.Card, curTarget.Args));
                    break;
                case Config.Script.SkillSelectType.SelfCard:
                    _manager.GetFighter(FighterType.Player).Board.ShowSelected(SelectedType.Card, curTarget.Args);
                    break;
                case Config.Script.SkillSelectType.EnemyCard:
                    _manager.GetFighter(FighterType.Enemy).Board.ShowSelected(SelectedType.Card, curTarget.Args);
                    break;
                case Config.Script.SkillSelectType.EnemyColCard:
                    // Integer division maps card positions 4 and 5 both to 2.
                    _manager.GetFighter(FighterType.Enemy).Board.ShowSelected(_cardPos / 2);
                    break;
                case Config.Script.SkillSelectType.AllPos:
                    _manager.Fighters.ForEach(x=>x.Board.ShowSelected(SelectedType.Pos));
                    break;
                case Config.Script.SkillSelectType.SelfPos:
                    _manager.GetFighter(FighterType.Player).Board.ShowSelected(SelectedType.Pos);
                    break;
                case Config.Script.SkillSelectType.EnemyPos:
                    _manager.GetFighter(FighterType.Enemy).Board.ShowSelected(SelectedType.Pos);
                    break;
                case Config.Script.SkillSelectType.AllCol:
                    // Column targets are chosen through SelectTargetPanel with the matching
                    // AoeType.
                    _manager.SelectTargetPanel.Display(AoeType.AllCol);
                    break;
                case Config.Script.SkillSelectType.SelfCol:
                    _manager.SelectTargetPanel.Display(AoeType.SelfCol);
                    break;
                case Config.Script.SkillSelectType.EnemyCol:
                    _manager.SelectTargetPanel.Display(AoeType.EnemyCol);
                    break;
            }
        }

        private void CastSkill()
        {
            _fighterPlayer.IsManulCasting = false;
            // Clears the card's skill flag, which the cancel path sets back for SelfRound skills.
            Card.SetHasSkill(false);
            
            // Only InstantOperation maps to Instant; every other use time is sent as EnemyRound.
            var useTime = Card.Skill.UseTime == Config.Script.SkillUseTime.InstantOperation
                ? NetMsg.UseSKillTime.Instant
                : NetMsg.UseSKillTime.EnemyRound;

            // The result alternates as side flag then argument for each target. The flag is 0 if
            // the fighter is the offensive side and 1 otherwise. A pick with no side (a null
            // fighter) sends its argument alone.
            for (int i = 0; i < Card.Skill.Targets.Length; i++)
            {
                // With two targets, the first arg 3 on the offensive fighter and the second arg 7
                // with no fighter, the result is 0, 3, 7.
                if (_selectFighters.TryGetValue(i,out var fighter) && fighter != null)
                {
                    var type = _manager.IsOffensiver(fighter.Type) ? 0 : 1;
                    _selectResult.Add(type);
                }
                _selectResult.Add(_selectArgs[i]);
            }

            _fighterPlayer.UseSkill(_cardPos, useTime, _selectResult);
        }
    }
}//end of namespace UI.CardBattle
