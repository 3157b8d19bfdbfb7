using System.Collections;
using UnityEngine;

namespace SolnoTec
{
    /// <summary>
    /// Finishes after the given seconds of game time. Never auto-starts; callers must call Start.
    /// </summary>
    public class TimerTask : Task
    {
        public TimerTask(float seconds) : base(Wait(seconds), false)
        {
        }

        private static IEnumerator Wait(float seconds)
        {
            yield return new WaitForSeconds(seconds);
        }
    }
}
