using System.Collections;
using UnityEngine;

namespace SolnoTec
{
    /// <summary>
    /// One coroutine run by the TaskManager; Finished tells whether Stop ended it (manual) or it
    /// ran to its end.
    /// </summary>
    public class TaskState
    {
        public event Task.FinishedHandler Finished;

        IEnumerator coroutine;
        bool stopped;

        public bool Running { get; private set; }
        public bool Paused { get; private set; }

        public TaskState(IEnumerator coroutine)
        {
            this.coroutine = coroutine;
        }

        public void Pause() { Paused = true; }

        public void Unpause() { Paused = false; }

        public void Start()
        {
            Running = true;
            TaskManager.Instance.StartCoroutine(CallWrapper());
        }

        public void Stop()
        {
            stopped = true;
            Running = false;
        }

        IEnumerator CallWrapper()
        {
            yield return null;
            while (Running)
            {
                if (Paused)
                    yield return null;
                else if (coroutine != null && coroutine.MoveNext())
                    yield return coroutine.Current;
                else
                    Running = false;
            }
            if (Finished != null)
                Finished(stopped);
        }
    }

    /// <summary>
    /// Hidden object that runs every task's coroutine; it is made on first use in a scene and ends
    /// with that scene, and its tasks with it.
    /// </summary>
    public class TaskManager : MonoBehaviour
    {
        static TaskManager instance;

        internal static TaskManager Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("TaskManager");
                    instance = go.AddComponent<TaskManager>();
                }
                return instance;
            }
        }

        public static TaskState CreateTask(IEnumerator coroutine, bool autoStart)
        {
            return new TaskState(coroutine);
        }
    }
}
