/*
 * Wraps a TaskState obtained from TaskManager.CreateTask and forwards start, stop, pause, unpause
 * and the running and paused flags to it. The state's Finished notification is relayed through
 * this object's own Finished event with the manual flag unchanged.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace SolnoTec
{
    public class Task
    {
        public delegate void FinishedHandler(bool manual);

        private TaskState task;

        public event FinishedHandler Finished;

        public bool Running
        {
            get
            {
                return task.Running;
            }
        }

        public bool Paused
        {
            get
            {
                return task.Paused;
            }
        }

        public Task(IEnumerator coroutine, bool autoStart = true)
        {
            task = TaskManager.CreateTask(coroutine, autoStart);

            // The handler is attached before the optional Start call below, so it is already in
            // place when this constructor starts the coroutine.
            task.Finished += TaskFinished;

            // autoStart goes to CreateTask and also decides this call; with false the caller must
            // call Start later.
            if (autoStart)
                Start();
        }

        public void Start()
        {
            task.Start();
        }

        public void Stop()
        {
            task.Stop();
        }

        public void Pause()
        {
            task.Pause();
        }

        public void Unpause()
        {
            task.Unpause();
        }

        private void TaskFinished(bool manual)
        {
            if (Finished != null)
                Finished(manual);
        }
    }
}
