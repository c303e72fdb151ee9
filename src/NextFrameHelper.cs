/*
 * Defers actions to a later frame. Enqueue stamps each action with the current frame. Update must
 * be called by the owner each frame, and it runs queued actions from earlier frames in FIFO order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class NextFrameHelper
{
    private struct Job
    {
        public int Frame;
        public Action Action;
    }

    private readonly Queue<Job> _queue = new Queue<Job>();

    public void Enqueue(Action action)
    {
        _queue.Enqueue(new Job {Frame = Time.frameCount, Action = action});
    }

    public void Update()
    {
        int currFrame = Time.frameCount;
        while (_queue.Count > 0)
        {
            Job job = _queue.Peek();
            // Jobs are stored in frame order. The first job stamped with the current frame stops
            // the loop, and it and every job after it wait for the next Update.
            if (job.Frame == currFrame)
                break;
            _queue.Dequeue();
            job.Action.Invoke();
        }
    }
}
