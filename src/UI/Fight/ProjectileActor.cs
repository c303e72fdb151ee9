using Auxiliary.Algorithm;
using UnityEngine;
using Logics.Fight;

namespace UI.Fight
{
    /// <summary>
    /// Base for pooled shots. Recycle deactivates a shot for reuse, and Dispose destroys it when
    /// the pool is torn down.
    /// </summary>
    public abstract class ProjectileActor : MonoBehaviour, IRecyclable
    {
        public FightActor FightActor { get; protected set; }

        protected Vector3 StartingPoint;

        protected void SetPosition(FightActor actor)
        {
            Vector3 transPos = actor.transform.position;
            // The spawn point is pushed MonsterLanchOffset along the actor's forward. Both sides
            // use this offset.
            transPos += actor.transform.forward.normalized * Loader.Instance.Manager.FightCfg.Cont.MonsterLanchOffset;
            transform.position = transPos;
        }

        /// <summary>
        /// 产生一个碰撞碎片特效
        /// </summary>
        /// <param name="effectName">特效的模型名字</param>
        protected void GenHitEffect(string effectName)
        {
            GameObject go = Loader.Instance.Manager.GetFightModelObject(transform.position, effectName);
            // The shot goes back to its pool on hit, which deactivates it, and the effect object
            // removes itself after one second.
            Free();
            Destroy(go, 1.0f);
        }

        protected abstract void OnTriggerEnter(Collider other);

        /// <summary>
        /// Returns the shot to the pool it came from; the pool's Remove calls Recycle.
        /// </summary>
        public abstract void Free();

        public void Dispose()
        {
            Destroy(gameObject);
        }

        public void Recycle()
        {
            gameObject.SetActive(false);
        }
    }
}
