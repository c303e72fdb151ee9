/*
 * Drives the player's dragon during a fight. Initialize binds the HP, name, level and attribute
 * widgets, reads the SP bar items from the grid, builds a pool of player shots and parents the
 * actor to the main camera. An attack spends AttackUseSp and sets a lock that only TuHuo clears,
 * after launching a pooled shot, so a new attack cannot start until the previous one has fired.
 * Death reports a loss to FightManager. Clear sends the HP back and undoes the event, bar and pool
 * setup.
 */
using System.Collections.Generic;
using Logics.Fight;
using Logics.Players;
using Config.Script;
using UnityEngine;
using UnityEngine.UI;
using Auxiliary.Algorithm;

namespace UI.Fight
{
    public class PlayerActor : FightActor
    {
        /// <summary>
        /// Number of SP bar items currently shown; it starts at the item count so the first update
        /// hides the surplus.
        /// </summary>
        private int _lastSpPos;

        private bool _attackLock;

        private List<Transform> _spItems;

        private Image _hpImg;

        private Text _hpText;

        private Image _attrImage;

        private Text _nameText;

        private Text _levelText;

        private Transform _spGrid;

        private FreeUsedList<PlayerProjectileActor> _freeUsedList;

        private Dragon _dragon;

        private Button.ButtonClickedEvent _attackEvent;

        public void Initialize(Dragon dragon, DragonCfg cfg, Image hp, Text hpTxt, Image attrImage, Text nameText, Text levelText, 
            Button.ButtonClickedEvent attackEvent, Transform grid, MonsterActor monster, RectTransform indicatorRange, FightSnipe snipe)
        {
            FightManager fightMgr = Loader.Instance.Manager;
            _dragon = dragon;
            _hpImg = hp;
            _hpText = hpTxt;
            _attrImage = attrImage;
            _attrImage.sprite = fightMgr.GetDragonAttrIcon(cfg.AttrType);
            _nameText = nameText;
            _levelText = levelText;
            _spGrid = grid;
            _spItems = new List<Transform>(_spGrid.childCount);
            // Children are taken last to first, so index 0 is the grid's last child and the bar
            // empties from its first children.
            for (int i = _spGrid.childCount - 1; i >= 0; i--)
            {
                _spItems.Add(_spGrid.GetChild(i));
            }
            // The factory builds a shot from the fight model named AttackEffect at the actor's
            // current position and binds it to this pool.
            _freeUsedList = new FreeUsedList<PlayerProjectileActor>(() =>
            {
                GameObject go = Loader.Instance.Manager.GetFightModelObject(
                    transform.position, AttackEffect);
                PlayerProjectileActor projectile = go.AddComponent<PlayerProjectileActor>();
                projectile.Initialize(this, _freeUsedList);
                return projectile;
            });

            _attackLock = false;
            _lastSpPos = _spItems.Count;

            // Projectiles recognise the player collider by this name; parenting to the camera
            // makes the dragon follow the view.
            name = Loader.PlayerActorName;
            transform.SetParent(Camera.main.transform);

            ModelFightInfo model = fightMgr.FightCfg.Cont.InitPlayerActor(gameObject, cfg.Model);
            base.Initialize(model, dragon);
            _attackEvent = attackEvent;
            attackEvent.AddListener(PlayAttackAnimation);
        }

        protected override void UpdateUiHp()
        {
            base.UpdateUiHp();
            _hpImg.fillAmount = HpPercent;
            _hpText.text = string.Format("{0}/{1}", Hp, HpMax);
        }

        protected override void UpdateUiSp()
        {
            base.UpdateUiSp();
            // SP maps to ten steps. For example, SpPercent 0.75 gives 7, so going from 10 items
            // shown hides indices 7 to 9; a full bar needs at least ten items.
            int spPos = Mathf.FloorToInt(SpPercent * 10);
            if (spPos > _lastSpPos)
            {
                for (int i = _lastSpPos; i < spPos; i++)
                {
                    _spItems[i].gameObject.SetActive(true);
                }
            }
            else if (spPos < _lastSpPos)
            {
                for (int i = spPos; i < _lastSpPos; i++)
                {
                    FightManager fightMng = Loader.Instance.Manager;
                    int threshold = fightMng.FightCfg.Cont.CautionStamina;
                    // The caution flash fires when the hidden range covers the CautionStamina
                    // index; with threshold 3, a drop from 5 to 2 hides items 2, 3 and 4 and
                    // flashes once.
                    if (i == threshold)
                    {
                        fightMng.StartCautionAnim();
                    }

                    _spItems[i].gameObject.SetActive(false);
                }
            }
            _lastSpPos = spPos;
        }

        protected override void UpdateUiName()
        {
            _nameText.text = Name;
        }

        protected override void UpdateUiLevel()
        {
            _levelText.text = string.Format("Lv.{0}", Level);
        }

        public override void ChangeActorState(ActorState state)
        {
            base.ChangeActorState(state);
            // Dead(false) passes false as isPlayerWin, so the player's death ends the fight as a
            // loss.
            if (state == ActorState.Death)
            {
                Loader.Instance.Manager.Dead(false);
            }
        }

        /// <summary>
        /// Reports the remaining HP fraction to the dragon. It removes the listener so the shared
        /// click event stops calling a destroyed actor, and shows every SP item again for the next
        /// fight.
        /// </summary>
        public override void Clear()
        {
            _dragon.UpdateHpReq(HpPercent);
            _freeUsedList.Dispose();
            _attackEvent.RemoveListener(PlayAttackAnimation);
            _spItems.ForEach(e => { e.gameObject.SetActive(true); });
            Destroy(gameObject);
        }

        /// <summary>
        /// A press is ignored while an attack is pending or when SP is below AttackUseSp; SP is
        /// spent before the base animation plays.
        /// </summary>
        protected override void PlayAttackAnimation()
        {
            if (_attackLock)
            {
                return;
            }
            if (Sp < AttackUseSp)
            {
                return;
            }
            _attackLock = true;
            Sp -= AttackUseSp;
            base.PlayAttackAnimation();
        }

        public override void PlayBeHitAnimation()
        {
        }

        /// <summary>
        /// Launches a pooled shot and unlocks the next attack.
        /// </summary>
        protected override void TuHuo()
        {
            _freeUsedList.Alloc().ReBorn();
            _attackLock = false;
        }
    }
}
