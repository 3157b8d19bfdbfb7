/*
 * Generic base for settings singletons that holds an environment value and records the thread on
 * which Awake ran, so IsMainThread can tell later callers whether they are on that thread.
 */
using System;
using System.Threading;
using UnityEngine;

namespace SolnoTec
{
	public abstract class SettingsManagerBase<T> : SingletonComponent<T> where T : Component, new()
	{
        private EnvironmentType environment;
        private Thread initialisedThread;

		public EnvironmentType Environment
		{
			get
			{
				return environment;
			}
			set
			{
				environment = value;
			}
		}

        public bool IsMainThread
        {
            get
            {
                // Before Awake has run, initialisedThread is null and this returns false on every
                // thread.
                return initialisedThread != null && initialisedThread.Equals(Thread.CurrentThread);
            }
        }

        protected SettingsManagerBase()
        {
        }

        void Awake()
        {
            initialisedThread = Thread.CurrentThread;
        }
    }
}
