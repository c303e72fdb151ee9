/*
 * Moves a pooled player shot in two stages. ReBorn places it in front of its actor and aims it at
 * a kick point ahead of the camera, and LanchFly rushes there at AttackSpeed times Acceleration.
 * NormalFly then follows the camera's current forward until the shot is AttackMaxDistance from its
 * spawn point, and returns it to the pool. On contact it cancels a monster shot or hits the
 * monster, then spawns an explosion chosen by its actor's attribute.
 */
using System.Collections;
using UnityEngine;
using Logics.Fight;
using Auxiliary.Algorithm;
using Config.Script;

namespace UI.Fight
{
    public class PlayerProjectileActor : ProjectileActor
    {
        private Vector3 _kickpoint;

        private FightCfg _fightCfg;

        private FreeUsedList<PlayerProjectileActor> _freeUsedList;

        public void Initialize(FightActor fightActor, FreeUsedList<PlayerProjectileActor> freeUsedList)
        {
            FightActor = fightActor;
            _fightCfg = Loader.Instance.Manager.FightCfg.Cont;
            name = Loader.PlayerAttackActorName;
            _freeUsedList = freeUsedList;
        }

        public void ReBorn()
        {
            // reset transform
            SetPosition(FightActor);

            // start to fly
            gameObject.SetActive(true);
            StartingPoint = transform.position;
            Transform camPos = Camera.main.transform;
            // transform.forward is a unit vector, so the point lies LaunchOffset plus one unit
            // ahead of the camera; LaunchOffset 2 puts it 3 units out.
            float offset = FightActor.transform.forward.magnitude + _fightCfg.LaunchOffset;
            _kickpoint = camPos.forward.normalized * offset + camPos.position;
            StartCoroutine(LanchFly());
        }

        private IEnumerator LanchFly()
        {
            // The direction is fixed once, and this stage ends when the shot is within CheckOffset
            // of the kick point.
            Vector3 dist = _kickpoint - transform.position;
            Vector3 dir = dist.normalized;
            do
            {
                Vector3 offset = dir * FightActor.AttackSpeed * _fightCfg.Acceleration * Time.deltaTime;
                transform.position += offset;
                yield return null;
                dist = transform.position - _kickpoint;
            } 
            while (dist.magnitude > _fightCfg.CheckOffset);
            StartCoroutine(NormalFly());
        }

        private IEnumerator NormalFly()
        {
            Vector3 offset;
            Vector3 dist;
            do
            {
                // The camera's forward is read every frame, so turning the view steers the shot;
                // the distance counted from the spawn point includes the launch stage.
                offset = Camera.main.transform.forward * FightActor.AttackSpeed * Time.deltaTime;
                transform.position += offset;
                yield return null;
                dist = transform.position - StartingPoint;
            } while (dist.magnitude < FightActor.AttackMaxDistance);
            _freeUsedList.Free(this);
        }

        protected override void OnTriggerEnter(Collider other)
        {
            // Colliders other than a monster shot or the monster are ignored and produce no
            // effect.
            string okStr = other.name;
            if (okStr == Loader.MonsterAttackActorName)
            {
                other.GetComponent<MonsterProjectileActor>().Free();
            }
            else if (okStr == Loader.MonsterActorName)
            {
                other.GetComponent<FightActor>().BeHit(this);
            }
            else
            {
                return;
            }
            // The explosion model is picked by the actor's attribute number, and GenHitEffect also
            // returns this shot to its pool.
            GenHitEffect(_fightCfg.BattleExplosions[(int)FightActor.Attribute]);
        }

        public override void Free() => _freeUsedList.Free(this);
    }
}
