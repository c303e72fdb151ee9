/*
 * Drives an enemy in a fight: it binds the monster's health, attribute, name, level and
 * extra-reward widgets, flies it along one path picked at random from FlyWays.json, and runs an
 * attack cycle. Update counts a random cooldown down. When the cooldown reaches zero it starts the
 * attack animation and freezes movement along the path. TuHuo fires a pooled projectile at the
 * player and spends Sp, and TuHuoEnd draws a new cooldown and lets flight resume. A hit taken
 * while the cooldown is spent also ends the attack, and entering Death reports to the manager.
 */
using System.IO;
using Config.Json;
using Config.Script;
using Extensions;
using Logics.Fight;
using Logics.Fly;
using NetMsg;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using TimerWheel = Logics.Auxiliary.TimeUtils.TimerWheel;

namespace UI.Fight
{
    public class MonsterActor : FightActor
    {
        private UnityEngine.UI.Image _hpImg;
        private Text _hText;
        private UnityEngine.UI.Image _attrImg;
        private Text _nameText;
        private Text _levelText;

        private UnityEngine.UI.Image _exrwdImage;

        /// <summary>
        /// The ExtraReward setter redraws the reward icon at once, so _exrwdImage must already be
        /// assigned when it is first set.
        /// </summary>
        private NetMsg.TargetReward _exreward;
        public NetMsg.TargetReward ExtraReward
        {
            get { return _exreward; }
            set
            {
                _exreward = value;
                UpdateUiReward();
            }
        }

        /// <summary>
        /// Seconds until the next attack; at or below zero an attack is under way and the countdown
        /// stays paused until TuHuoEnd sets it again.
        /// </summary>
        private float _coolDown;
        private AttackInterval _attackInterval;

        /// <summary>
        /// Order matters here: _exrwdImage is set before ExtraReward because the setter redraws
        /// that image. The pool factory refers to _freeUsedList, which is only read when the
        /// factory runs, after the assignment.
        /// </summary>
        public void Initialize(MonsterCfg cfg,UnityEngine.UI.Image hp, Text hpText,
            UnityEngine.UI.Image attr, Text nameText, Text lvlText, UnityEngine.UI.Image exrwdImage, TargetInfo target)
        {
            var manager = Loader.Instance.Manager;
            _hpImg = hp;
            _hText = hpText;
            _attrImg = attr;
            _nameText = nameText;
            _levelText = lvlText;
            _exrwdImage = exrwdImage;
            ExtraReward = target.Reward;

            _attrImg.sprite = manager.GetDragonAttrIcon(cfg.AttrType);
            _freeUsedList = new Auxiliary.Algorithm.FreeUsedList<MonsterProjectileActor>(
                () =>
                {
                    var _projectileActor = Loader.Instance.Manager.
                        GetFightModelObject(transform.position, AttackEffect).AddComponent<MonsterProjectileActor>();

                    _projectileActor.Initialize(this, manager.PlayerFightActor, _freeUsedList);
                    return _projectileActor;
                });
            _attackInterval = cfg.AttackInterval;
            // The first attack comes after a random delay, e.g. Min 2 and Max 5 give a value such
            // as 3.4 seconds.
            _coolDown = UnityEngine.Random.Range(_attackInterval.Min, _attackInterval.Max);
            _lockFly = false;
            _flyWay = LoadFlyWays();
            // Integer Random.Range excludes its upper bound, so r is always a valid index; the
            // file must hold at least one path.
            int r= UnityEngine.Random.Range(0, _flyWay.Length);
            _circuit = new WaypointCircuit(_flyWay[r]);
            // Distance 0 is the start of the path, matching _progressDistance's initial value, so
            // the monster begins there facing along the route.
            RoutePoint playerRP = _circuit.GetRoutePoint(0f);
            transform.localPosition = playerRP.Position;
            transform.localRotation = Quaternion.LookRotation(playerRP.Direction);
            name = Loader.MonsterActorName;
            var modCfg = manager.FightCfg.Cont.InitDragonActor(gameObject, cfg.Model);
            // Passes the model config taken from the fight config to the shared FightActor setup.
            Initialize(modCfg,cfg, target);
        }

        /// <summary>
        /// Reads and parses the file on every call and converts each Position list into a Vector3
        /// path, keeping both the outer and the inner order.
        /// </summary>
        private Vector3[][] LoadFlyWays()
        {
            Position[][] positions = JsonConvert.DeserializeObject<Position[][]>(File.ReadAllText(Helper.GetModAsset("json", "FlyWays.json")));
            var wayList = new Vector3[positions.Length][];
            for (int i = 0; i < positions.Length; i++)
            {

                wayList[i] = new Vector3[positions[i].Length];
                for (int j = 0; j < positions[i].Length; j++)
                {
                    wayList[i][j] = positions[i][j].ToVector3();
                }
            }
            return wayList;
        }

        protected override void Update()
        {
            base.Update();
            if (ActorState == ActorState.Fly)
            {
                CircuitUpdate();
            }
            // Once spent, the cooldown stays at or below zero, so PlayAttackAnimation fires once
            // per cycle until TuHuoEnd resets it.
            if (_coolDown <= 0) 
                return;
            _coolDown -= UnityEngine.Time.deltaTime;
            if (_coolDown <= 0)
            {
                PlayAttackAnimation();
            }
        }

        protected override void UpdateUiHp()
        {
            _hpImg.fillAmount = HpPercent;
            // Shows, for example, "30/100" next to the bar.
            _hText.text = string.Format("{0}/{1}", Hp, HpMax);
        }

        protected override void UpdateUiName()
        {
            _nameText.text = Name; 
        }

        protected override void UpdateUiLevel()
        {
            _levelText.text = string.Format("Lv.{0}", Level);
        }

        protected virtual void UpdateUiReward()
        {
            var manager = Loader.Instance.Manager;
            // With no extra reward the icon is hidden rather than left showing an old sprite.
            if (ExtraReward == TargetReward.None)
            {
                _exrwdImage.gameObject.SetActive(false);
                return;
            }
            _exrwdImage.sprite = manager.GetExtraRwdIcon(ExtraReward);
            _exrwdImage.gameObject.SetActive(true);
        }

        public override void BeHit( ProjectileActor projectileActor)
        {
            base.BeHit(projectileActor);
            // A hit during an attack (cooldown spent) cancels it: a new cooldown is drawn and
            // flight resumes.
            if (_coolDown <= 0)
                TuHuoEnd();
        }

        public override void ChangeActorState(ActorState state)
        {
            base.ChangeActorState(state);
            if (state == ActorState.Death)
            {
                // Only the change into Death informs the manager; every other state only gets the
                // base behaviour.
                Loader.Instance.Manager.Dead(true);
            }
        }

        public override void Clear()
        {
            // Pooled projectiles are released before the monster's own object is destroyed.
            _freeUsedList.Dispose();
            Destroy(gameObject);
        }
        #region 自有模式

        private WaypointCircuit _circuit;
        private float _progressDistance = 0f;

        private Vector3[][] _flyWay;

        private Auxiliary.Algorithm.FreeUsedList<MonsterProjectileActor> _freeUsedList;

        private bool _lockFly = false;

        private void CircuitUpdate()
        {
            // The monster keeps facing the camera even while movement is locked during an attack.
            transform.LookAt(Camera.main.transform);
            if (_lockFly)
            {
                return;
            }
            _progressDistance += FlySpeed * UnityEngine.Time.deltaTime;

            // The modulo wraps the distance so the path loops: with a length of 100, a distance of
            // 98 plus 5 becomes 3.
            _progressDistance = _progressDistance % _circuit.Length;
            RoutePoint routePoint = _circuit.GetRoutePoint(_progressDistance);

            transform.position = routePoint.Position;

        }

        protected override void PlayAttackAnimation()
        {
            Animator.SetTrigger("tuhuo1");
            // Stops movement along the path until TuHuoEnd clears the flag.
            _lockFly = true;
        }
        public override void PlayFlyAnimation()
        {
            Animator.SetBool("fei1", true);
        }


        protected override void TuHuo()
        {
           // Takes a projectile from the pool and restarts it, then charges the attack's Sp cost.
           _freeUsedList.Alloc().ReBorn();
            Sp -= AttackUseSp;
        }

        
        protected override void TuHuoEnd()
        {

            // Starts the next cycle with a fresh random delay.
            _coolDown = UnityEngine.Random.Range(_attackInterval.Min, _attackInterval.Max);
            _lockFly = false;
        }
        #endregion

    }
}
