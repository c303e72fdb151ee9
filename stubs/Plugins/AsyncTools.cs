// Stand-in for the AsyncTools plug-in (AsyncTools, ATools): awaiters that resume in the game loop after some frames
// or seconds, holding only the members the game client calls.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;

public static class AsyncTools {
    static readonly List<Awaiter> pending = new List<Awaiter>();
    static readonly object gate = new object();

    // Creates the hidden object whose Update resumes the awaiters that are due.
    public static void Initialize() {
        if (GameObject.Find("[AsyncTools]")) return;
        var go = new GameObject("[AsyncTools]");
        UnityEngine.Object.DontDestroyOnLoad(go);
        go.AddComponent<Pump>();
    }

    // Resumes in the game loop at the next frame.
    public static Awaiter Default => GetAwaiter();
    public static Awaiter GetAwaiter() => GetAwaiter(0);
    // As extensions they also make `await 0` (frames) and `await 1f` (seconds) work.
    public static Awaiter GetAwaiter(this int frames) => new FrameAwaiter(frames);
    public static Awaiter GetAwaiter(this float seconds) => new DelayAwaiter(seconds, CancellationToken.None);

    public abstract class Awaiter : INotifyCompletion {
        public abstract bool IsCompleted { get; }
        public abstract void OnCompleted(Action continuation);
        public void GetResult() { }
        public Awaiter GetAwaiter() => this;
    }

    // An awaiter checked by the loop every frame until it is due.
    public abstract class LoopAwaiter : Awaiter {
        Action continuation;
        internal abstract bool Due();
        public override void OnCompleted(Action action) {
            continuation = action;
            lock (gate) pending.Add(this);
        }
        internal void Resume() => continuation?.Invoke();
    }

    public sealed class FrameAwaiter : LoopAwaiter {
        readonly int frame;
        public FrameAwaiter(int frames) { frame = Time.frameCount + Math.Max(1, frames); }
        public override bool IsCompleted => false;
        internal override bool Due() => Time.frameCount >= frame;
    }

    public sealed class DelayAwaiter : LoopAwaiter {
        readonly float end;
        readonly CancellationToken token;
        public DelayAwaiter(float seconds, CancellationToken token) {
            end = Time.time + seconds;
            this.token = token;
        }
        public override bool IsCompleted => false;
        // A cancelled delay never resumes.
        internal override bool Due() => token.IsCancellationRequested || Time.time >= end;
        internal bool Cancelled => token.IsCancellationRequested;
    }

    sealed class Pump : MonoBehaviour {
        void Update() {
            List<LoopAwaiter> due;
            lock (gate) {
                due = pending.FindAll(a => ((LoopAwaiter) a).Due()).ConvertAll(a => (LoopAwaiter) a);
                pending.RemoveAll(a => ((LoopAwaiter) a).Due());
            }
            foreach (var a in due) if (!(a is DelayAwaiter d && d.Cancelled)) a.Resume();
        }
    }
}

// The plug-in's short helper: a wait for the next frame.
public static class ATools {
    public static AsyncTools.Awaiter WaitFrame() => AsyncTools.GetAwaiter();
}
