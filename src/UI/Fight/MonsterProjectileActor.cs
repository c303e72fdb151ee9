/*
 * Flies a pooled monster shot in a straight line at AttackSpeed, from just in front of its monster
 * toward where the target stood at launch. It goes back to the pool after travelling
 * AttackMaxDistance. It reacts only to the collider named as the player actor, which it hits
 * before spawning an explosion that also frees the shot.
 */
using System.Collections;
using Config.Script;
using Logics.Fight;
using UnityEngine;
using Auxiliary.Algorithm;

namespace UI.Fight
{
    public class MonsterProjectileActor : ProjectileActor
    {
        private Vector3 _dir;

        private FreeUsedList<MonsterProjectileActor> _freeUsedList;

        private FightActor _target;

        public void Initialize(FightActor self, FightActor target, FreeUsedList<MonsterProjectileActor> freeUsedList)
        {
            FightActor = self;
            _target = target;
            _freeUsedList = freeUsedList;
            name = Loader.MonsterAttackActorName;
        }

        public void ReBorn()
        {
            gameObject.SetActive(true);
            SetPosition(FightActor);
            StartingPoint = transform.position;
            // The aim is fixed at launch, so the shot does not follow the target; it is taken from
            // the monster's position, not from the offset spawn point.
            _dir = (_target.transform.position - FightActor.transform.position).normalized;
            transform.localRotation = Quaternion.LookRotation(FightActor.transform.right);
            StartCoroutine(Fly());
        }

        private IEnumerator Fly()
        {
            Vector3 offset;
            Vector3 dist;
            do
            {
                offset = _dir * FightActor.AttackSpeed * Time.deltaTime;
                transform.position += offset;
                yield return null;
                // The distance from the spawn point is measured after each frame's move.
                dist = transform.position - StartingPoint;
            } while (dist.magnitude < FightActor.AttackMaxDistance);
            _freeUsedList.Free(this);
        }

        protected override void OnTriggerEnter(Collider other)
        {
            if (other.name != Loader.PlayerActorName)
            {
                return;
            }
            other.GetComponent<FightActor>().BeHit(this);
            GenHitEffect(Loader.Instance.Manager.FightCfg.Cont.Explosion);
        }

        // A shot already back in the pool (inactive) is not added twice, as when two player shots
        // reach it in one step.
        public override void Free()
        {
            if (gameObject.activeSelf) _freeUsedList.Free(this);
        }
    }
}
