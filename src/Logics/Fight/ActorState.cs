/*
 * Actor visual effects as combinable flags with Normal meaning none, and separate exclusive actor
 * states.
 */
using System;

namespace Logics.Fight {
    [Flags]
    public enum ActorEffectState {
        Normal = 0,
        Elapse = 1,
        Flash = 2,
    }

    public enum ActorState {
        Idle,
        Fly,
        LookAt,
        Attack,
        Elapse,
        Death,
    }
}
