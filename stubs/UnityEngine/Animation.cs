// Stand-in for UnityEngine.Animator (+AnimatorStateInfo), Animation and ParticleSystem: they keep the
// parameters and play state they are given (no clips are played).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public float length;
	}

	public class Animator : Behaviour
	{
		public float speed { get; set; } = 1;
		/// <summary>The last trigger set (readable by a run or test); triggers of a blank placeholder lead nowhere.</summary>
		public string lastTrigger { get; private set; }
		/// <summary>Length reported for the current state; a placeholder has no clips, so 0 unless set.</summary>
		public float stateLength { get; set; }
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetTrigger(string name) { lastTrigger = name; parameters[name] = true; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) ? (int)v : 0; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) ? (float)v : 0; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { length = stateLength }; }
	}

	public class Animation : Behaviour
	{
		/// <summary>Starts the default clip; a placeholder has none, so it reports false (as Unity does without a clip).</summary>
		public bool Play() { return false; }
		public void Stop() { }
	}

	public class ParticleSystem : Component
	{
		public float startLifetime { get; set; } = 5;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
