/*
 * Lets the player pick a row or column as a skill's area target. Display hides every button, then
 * shows only those whose row or column holds a card on the boards the AoeType covers. It also
 * resizes column buttons to span one side or both. A click turns the button index into a board
 * index and passes it to the card-play panel, adding the side for one-side column types. The panel
 * then hides and the cast cancel button is switched off.
 */
namespace UI.CardBattle {
    using Auxiliary.Attribute;
    using Config.Script;
    using Extensions;
    using UI.Widgets;
    using UnityEngine;
    using UnityEngine.UI;

    public class SkillSelectTargetPanel : Widget {
        /// <summary>
        /// Row buttons 0 and 1 stand for the enemy board's rows and buttons 2 onward for the
        /// player's, as both Display and OnSelect index them.
        /// </summary>
        [SerializeField, ListElement("行选择", "", "")] private Button[] _rowSelectBtns;

        /// <summary>
        /// Column button i stands for board column i, on either side.
        /// </summary>
        [SerializeField, ListElement("选择", "", "")] private Button[] _colSelectBtns;

        [SerializeField, FieldName("敌方Board")] private Board _enemyBoard;

        [SerializeField, FieldName("我方Board")] private Board _selfBoard;

        /// <summary>
        /// Set by Display so OnSelect knows how to map the clicked index and which side to pass.
        /// </summary>
        private AoeType _lastShowType;

        /// <summary>
        /// Full-height size of the first column button, taken in Awake; the one-side cases halve it
        /// and AllCol restores it.
        /// </summary>
        private Vector2 _colSizeDefault;
        
        private RectTransform[] _colRects;

        protected override void Awake() {
            base.Awake();

            for (var i = 0; i < _rowSelectBtns.Length; i++) {
                var index = i;
                _rowSelectBtns[i].AddListener(() => OnSelect(index));
            }

            _colRects = new RectTransform[_colSelectBtns.Length];
            for (var i = 0; i < _colSelectBtns.Length; i++) {
                var index = i;
                _colSelectBtns[i].AddListener(() => OnSelect(index));
                _colRects[i] = _colSelectBtns[i].GetComponent<RectTransform>();
            }
            
            _colSizeDefault = _colSelectBtns[0].GetComponent<RectTransform>().sizeDelta;
        }

        public override void Show() {
            base.Show();
            FrameStack.BlockBacktrack = true;
        }

        public override void Hide() {
            base.Hide();
            FrameStack.BlockBacktrack = false;
        }

        public void Display(AoeType aoeType) {
            Show();
            _lastShowType = aoeType;
            // Visibility is worked out anew from the boards each time; a type shows only its own
            // buttons, so every button starts hidden.
            foreach (var btn in _rowSelectBtns) btn.gameObject.SetActive(false);
            foreach (var btn in _colSelectBtns) btn.gameObject.SetActive(false);

            switch (aoeType) {
                case AoeType.RowAll: {
                    for (var i = 0; i < _rowSelectBtns.Length; i++) {
                        // Button 1 checks enemy row 1, and button 3 checks the player's row 1.
                        var board = i < 2 ? _enemyBoard : _selfBoard;
                        var rowIndex = i < 2 ? i : i - 2;
                        _rowSelectBtns[i].gameObject.SetActive(!IsBoardRowEmpty(board, rowIndex));
                    }
                    break;
                }
                case AoeType.RowEnemy: {
                    // Only the two enemy row buttons can show here; the player's row buttons stay
                    // hidden.
                    for (var i = 0; i < 2; i++) {
                        _rowSelectBtns[i].gameObject.SetActive(!IsBoardRowEmpty(_enemyBoard, i));
                    }
                    break;
                }
                case AoeType.RowSelf: {
                    for (var i = 2; i < _rowSelectBtns.Length; i++) {
                        _rowSelectBtns[i].gameObject.SetActive(!IsBoardRowEmpty(_selfBoard, i - 2));
                    }
                    break;
                }
                case AoeType.AllCol: {
                    for (var i = 0; i < _colSelectBtns.Length; i++) {
                        // A column shows when either side has a card in it. It is reset to full
                        // height centred on y 0, since an earlier one-side Display may have halved
                        // and shifted it.
                        var show = !(IsBoardColEmpty(_enemyBoard, i) && IsBoardColEmpty(_selfBoard, i));
                        _colSelectBtns[i].gameObject.SetActive(show);
                        _colRects[i].sizeDelta = _colSizeDefault;
                        _colRects[i].anchoredPosition = new Vector2(_colRects[i].anchoredPosition.x, 0);
                    }
                    break;
                }
                case AoeType.EnemyCol: {
                    for (var i = 0; i < _colSelectBtns.Length; i++) {
                        _colSelectBtns[i].gameObject.SetActive(!IsBoardColEmpty(_enemyBoard, i));
                        // One-side columns use half the height and shift up a quarter for the
                        // enemy half, or down for the player's half; each keeps its slot's x.
                        _colRects[i].sizeDelta = new Vector2(_colSizeDefault.x, _colSizeDefault.y / 2);
                        _colRects[i].anchoredPosition = new Vector2(_colRects[i].anchoredPosition.x, _colSizeDefault.y / 4);
                    }
                    break;
                }
                case AoeType.SelfCol: {
                    for (var i = 0; i < _colSelectBtns.Length; i++) {
                        // Player-side counterpart of EnemyCol: same half height, but shifted down
                        // by a quarter.
                        _colSelectBtns[i].gameObject.SetActive(!IsBoardColEmpty(_selfBoard, i));
                        _colRects[i].sizeDelta = new Vector2(_colSizeDefault.x, _colSizeDefault.y / 2);
                        _colRects[i].anchoredPosition = new Vector2(_colRects[i].anchoredPosition.x, -_colSizeDefault.y / 4);
                    }
                    break;
                }
            }
        }

        private void OnSelect(int index) {
            if (_lastShowType == AoeType.RowAll || _lastShowType == AoeType.RowSelf) {
                // Self-side row buttons (2 onward) are turned back into board row indices, so
                // button 2 is row 0 of the player's board.
                if (index >= 2) {
                    index = index - 2;
                }
            }
            
            // Only the one-side column types pass a fighter along with the index; every other type
            // passes the index alone.
            var manager = CardBattle.Instance;
            switch (_lastShowType) {
                case AoeType.SelfCol:
                    manager.PlayCardPanelPlayer.AddSelectedArg(index, manager.GetFighter(FighterType.Player));
                    break;
                case AoeType.EnemyCol:
                    manager.PlayCardPanelPlayer.AddSelectedArg(index, manager.GetFighter(FighterType.Enemy));
                    break;
                default:
                    manager.PlayCardPanelPlayer.AddSelectedArg(index);
                    break;
            }

            // Picking a target switches off the cast cancel button before the panel hides.
            manager.SetCastingCancelBtn(false);

            Hide();
        }

        private bool IsBoardRowEmpty(Board board, int index) {
            // Boxes are stored column by column, two per column, so row r is boxes r, r+2 and r+4;
            // for example, row 1 checks boxes 1, 3 and 5.
            return board.Boxs[index].Card == null && board.Boxs[index + 2].Card == null && board.Boxs[index + 4].Card == null;
        }
        
        private bool IsBoardColEmpty(Board board, int index) {
            // Column c is the pair of boxes 2c and 2c+1; for example, column 2 is boxes 4 and 5.
            return board.Boxs[index * 2].Card == null && board.Boxs[index * 2 + 1].Card == null;
        }
    }
}
