/*
 * Wraps in a Task a coroutine that yields WaitForEndOfFrame frameCount times, built with autoStart
 * false so the constructor does not start it.
 */
using System.Collections;
using UnityEngine;

namespace SolnoTec
{
    public class FrameTask : Task
    {
        public FrameTask(int frameCount) : base(FrameChecker(frameCount), false)
        {
        }

        private static IEnumerator FrameChecker(int frameCount)
        {
            // A frameCount of zero or less yields nothing, so the coroutine ends on its first
            // step.
            for (var i = 0; i < frameCount; i++)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
