/*
 * Base for a fight combatant, with stats loaded either from a monster config or from a player
 * dragon. It takes projectile hits, plays hit-flash and dissolve effects on its material, and
 * applies its one skill as a buff. Both Initialize overloads end in InitActor, which prepares the
 * material, states and buffer list. The Hp, Sp, Name and Level setters call virtual UI hooks, and
 * the base UpdateUiHp also reruns the skill's HP check. A hit that leaves Hp at 0 starts a
 * dissolve that hides the object and ends in the Death state.
 */
using Auxiliary.Utils;
using Config.Script;
using NetMsg;
using System;
using System.Collections;
using System.Collections.Generic;
using UI.Fight;
using UnityEngine;
using static Logics.Fight.ActorState;

// ReSharper disable IgnoreErrorMessage
#pragma warning disable CS0169

namespace Logics.Fight {
    public abstract class FightActor : AnimatorBehaviour {
        /// <summary>
        /// Applied skills. AddBuffer and RemoveBuffer keep each skill here at most once, so
        /// ApplySkill and UnApply alternate.
        /// </summary>
        private List<FightSkill>  _buffers;
        /// <summary>
        /// Bitwise flags for effects in progress, read and cleared one flag at a time by HasState
        /// and ClearState.
        /// </summary>
        private ActorEffectState  _effectState;
        private float             _elapseOriginalValue;
        private int               _fireDef;
        private Color             _flashColor;
        private int               _hp;
        private int               _iceDef;
        private Material          _material;
        private int               _poisonDef;
        private float             _reainSpSpeed;
        /// <summary>
        /// The actor's only skill. It is null for monsters, which makes every skill check return
        /// early.
        /// </summary>
        private FightSkill        _skill;
        private float             _sp;
        private float             _spMax;
        private int               _stormDef;
        private string            _name;
        private int               _level;

        protected ActorState      ActorState;
        protected string          AttackEffect;
        protected float           AttackUseSp;
        protected float           FlySpeed;

        public abstract void Clear();

        public DragonAttribute Attribute { get; private set; }

        public int AttackMaxDistance { get; private set; }

        public float AttackSpeed { get; private set; }

        public string Name {
            get => _name;
            private set {
                _name = value;
                UpdateUiName();
            }
        }

        public int Level {
            get => _level;
            private set {
                _level = value;
                UpdateUiLevel();
            }
        }

        /// <summary>
        /// Clamped to 0..HpMax, so HpMax must be set first: while HpMax is still 0, any Hp becomes
        /// 0.
        /// </summary>
        public int Hp {
            get => _hp;
            private set {
                _hp = Mathf.Clamp(value, 0, HpMax);
                UpdateUiHp();
            }
        }

        public int HpMax { get; private set; }

        /// <summary>
        /// Clamped to 0.._spMax in the same way, which is why both Initialize overloads set _spMax
        /// before Sp.
        /// </summary>
        protected float Sp {
            get => _sp;
            set {
                _sp = Mathf.Clamp(value, 0, _spMax);
                UpdateUiSp();
            }
        }

        public int Attack { get; private set; }

        /// <summary>
        /// The float cast avoids integer division, so 30 of 120 gives 0.25.
        /// </summary>
        protected float HpPercent => Mathf.Max(0f, (float) _hp / HpMax);

        protected float SpPercent => _sp / _spMax;

        /// <summary>
        /// Refills Sp at _reainSpSpeed per second, and the setter cuts off any overshoot. With
        /// _spMax 100, Sp 99.5, speed 10 and a 0.1 s frame, the result is 100, not 100.5.
        /// </summary>
        protected virtual void Update() {
            if (Sp >= _spMax) {
                return;
            }

            Sp += Time.deltaTime * _reainSpSpeed;
        }

        /// <summary>
        /// Damage is the attacker's Attack reduced by this actor's defence percent for the
        /// attacker's attribute, truncated to int. For example, Attack 50 from a Fire attacker
        /// against _fireDef 20 gives 50 * 80 / 100 = 40. Attributes outside the four listed deal
        /// full damage. Hp above 0 then starts a flash; otherwise the dissolve starts.
        /// </summary>
        public virtual void BeHit(ProjectileActor projectileActor) {
            int attack = projectileActor.FightActor.Attack;
            var percent = 100f;
            switch (projectileActor.FightActor.Attribute) {
                case DragonAttribute.Fire:
                    percent -= _fireDef;
                    break;
                case DragonAttribute.Ice:
                    percent -= _iceDef;
                    break;
                case DragonAttribute.Poison:
                    percent -= _poisonDef;
                    break;
                case DragonAttribute.Storm:
                    percent -= _stormDef;
                    break;
            }

            Hp -= (int)(attack * percent / 100);

            SetEffectState(Hp > 0 ? ActorEffectState.Flash : ActorEffectState.Elapse);
        }

        public virtual void ChangeActorState(ActorState state) {
            ActorState = state;
        }

        /// <summary>
        /// Stats come from the monster config and the level from the target. _skill is null, so
        /// monsters apply no skill.
        /// </summary>
        protected void Initialize(ModelFightInfo fightInfo, MonsterCfg cfg, TargetInfo target) {
            Name                   = cfg.Name;
            Level                  = (int) target.Level;
            HpMax                  = cfg.Health;
            Hp                     = cfg.Health;
            _spMax                 = cfg.Magic;
            Sp                     = cfg.Magic;
            Attack                 = cfg.Attack;
            _fireDef               = cfg.FireDef;
            _iceDef                = cfg.IceDef;
            _stormDef              = cfg.StormDef;
            _poisonDef             = cfg.PoisonDef;
            _reainSpSpeed          = cfg.SpRegain;
            AttackMaxDistance      = cfg.AttackMaxDistance;
            Attribute              = cfg.AttrType;
            AttackSpeed            = cfg.AttackSpeed;
            FlySpeed               = cfg.Speed;
            AttackEffect           = cfg.AttackEffect;
            AttackUseSp            = cfg.AttackUseSp;
            _skill                 = null;
            InitActor(fightInfo);
        }

        /// <summary>
        /// Current Hp and Sp come from the dragon, and the rest from its DragonCfg. The skill is
        /// looked up by CharacterId and placed at the Brunt position.
        /// </summary>
        protected void Initialize(ModelFightInfo fightInfo, Players.Dragon dragon) {
            HpMax                                = dragon.HpMax;
            Hp                                   = dragon.NowHp;
            _spMax                               = dragon.SpMax;
            Sp                                   = dragon.NowSp;
            Attack                               = dragon.Attack;
            _fireDef                             = dragon.FireDef;
            _iceDef                              = dragon.IceDef;
            _stormDef                            = dragon.StormDef;
            _poisonDef                           = dragon.PoisonDef;
            FightManager mgr                     = Loader.Instance.Manager;
            DragonCfg    cfg                     = mgr.DragonCfgs.Cont[dragon.CfgId];
            Name                                 = cfg.Name;
            Level                                = dragon.Level;
            _reainSpSpeed                        = cfg.SpRegain;
            AttackMaxDistance                    = cfg.AttackMaxDistance;
            Attribute                            = cfg.AttrType;
            AttackSpeed                          = cfg.AttackSpeed;
            AttackEffect                         = cfg.AttackEffect;
            AttackUseSp                          = cfg.AttackUseSp;
            SkillCfg skillCfg                    = mgr.SkillCfgs.Cont[dragon.CharacterId];
            _skill                               = new FightSkill(this, skillCfg, SkillFighterPos.Brunt);
            InitActor(fightInfo);
        }

        /// <summary>
        /// Resets the effect flags to Normal and the state to Idle, then runs the skill's enter
        /// check, which needs the fresh _buffers list.
        /// </summary>
        private void InitActor(ModelFightInfo fightInfo) {
            PlayFlyAnimation();
            _buffers = new List<FightSkill>();
            var render = GetComponentInChildren<Renderer>();
            // Uses the renderer's own material, so flash and dissolve show on this actor alone.
            _material = render.material;
            _flashColor = fightInfo.Flash;
            _effectState = ActorEffectState.Normal;
            ActorState = Idle;
            CheckEnter();
        }

        //特效状态
        private void SetEffectState(ActorEffectState effectState) {
            FightCfg cfg = Loader.Instance.Manager.FightCfg.Cont;
            switch (effectState) {
                case ActorEffectState.Elapse:
                    // A hit while the dissolve runs leaves it and its saved original value alone.
                    if (HasState(ActorEffectState.Elapse)) break;
                    PlayDeathAnimation();
                    AnimatorStateInfo animatorInfo = Animator.GetCurrentAnimatorStateInfo(0);
                    var value = _material.GetFloat(cfg.ElapseProperty);
                    _elapseOriginalValue = value;
                    // Rate that moves the property from its current value to a final value at or
                    // below 0 over the clip length. For example, value 1, final -0.5 and a 1.5 s
                    // clip give 1 unit per second.
                    var step = (value + Mathf.Abs(cfg.ElapseFinalValue)) / animatorInfo.length;
                    ChangeActorState(Elapse);
                    StartCoroutine(ElapseUpdate(value, step));
                    break;

                case ActorEffectState.Flash:
                    // The hit animation plays on every hit, even while a flash is already running.
                    PlayBeHitAnimation();
                    // A hit within the flash time keeps the running flash, which restores the
                    // normal colour it saved.
                    if (HasState(ActorEffectState.Flash)) break;
                    Color normalColor = _material.GetColor(cfg.FlashProperty);
                    _material.SetColor(cfg.FlashProperty, _flashColor);
                    StartCoroutine(FlashUpdate(cfg.FlashTime, normalColor));
                    break;
            }

            // The flag is set after the checks above, so the first hit of each kind starts its
            // effect and later hits see it as running.
            _effectState |= effectState;
        }

        private bool HasState(ActorEffectState effectState) => (_effectState & effectState) != 0;

        private void ClearState(ActorEffectState effectState) => _effectState &= ~effectState;

        private IEnumerator FlashUpdate(float time, Color normalColor) {
            float flashTime = time;
            // WaitUntil evaluates the predicate once per frame, so the countdown subtracts each
            // frame's delta until FlashTime has passed.
            yield return new WaitUntil(() => {
                flashTime -= Time.deltaTime;
                return flashTime <= 0;
            });

            _material.SetColor(Loader.Instance.Manager.FightCfg.Cont.FlashProperty, normalColor);
            ClearState(ActorEffectState.Flash);
        }

        private IEnumerator ElapseUpdate(float value, float step) {
            FightCfg cfg = Loader.Instance.Manager.FightCfg.Cont;
            var      elapseValue = value;
            // Lowers the property by step per second, one frame at a time, until it reaches
            // ElapseFinalValue.
            while (true) {
                elapseValue -= step * Time.deltaTime;
                _material.SetFloat(cfg.ElapseProperty, elapseValue);
                if (elapseValue > cfg.ElapseFinalValue) {
                    yield return null;
                } else {
                    break;
                }
            }

            // The object is hidden, and the saved value is restored on the material so it is not
            // still dissolved if shown again. Only then does the state become Death.
            ClearState(ActorEffectState.Elapse);
            gameObject.SetActive(false);
            _material.SetFloat(cfg.ElapseProperty, _elapseOriginalValue);
            ChangeActorState(Death);
        }

        private void CheckEnter() => SkillApplyCheck(x => x.CheckEnter());

        private void CheckHpChange() => SkillApplyCheck(x => x.CheckHpChange());

        public void CheckEnd() => SkillApplyCheck(x => x.CheckEnd());

        /// <summary>
        /// timeCheck says whether this moment (enter, HP change or end) concerns the skill.
        /// ApplyCheck then decides whether the buff should be on, and the buff is added or removed
        /// accordingly.
        /// </summary>
        private void SkillApplyCheck(Func<FightSkill, bool> timeCheck) {
            if (_skill == null) {
                return;
            }

            if (timeCheck(_skill) == false) {
                return;
            }
            var change = _skill.ApplyCheck();
            if (change) {
                AddBuffer(_skill);
            } else {
                RemoveBuffer(_skill);
            }
        }

        private void AddBuffer(FightSkill skill) {
            // A skill already applied is left alone, so a repeated positive check does not apply
            // it twice.
            if (_buffers.Exists(x => x == skill)) {
                return;
            }

            _buffers.Add(skill);
            //应用技能
            skill.ApplySkill();
        }

        private void RemoveBuffer(FightSkill skill) {
            // Remove returns false for a skill that is not applied, so UnApply only ever follows
            // an ApplySkill.
            if (!_buffers.Remove(skill)) {
                return;
            }

            skill.UnApply();
        }

        /// <summary>
        /// Changes Attack by inc, so a negative inc lowers it. This is the only public way to
        /// change Attack.
        /// </summary>
        public void ModifyAttack(int inc) => Attack += inc;

        protected virtual void UpdateUiSp() { }

        /// <summary>
        /// Overrides must call this base method to keep the HP-triggered skill checks.
        /// </summary>
        protected virtual void UpdateUiHp() {
            CheckHpChange();
        }

        protected virtual void UpdateUiName() { }

        protected virtual void UpdateUiLevel() { }
    }
}
