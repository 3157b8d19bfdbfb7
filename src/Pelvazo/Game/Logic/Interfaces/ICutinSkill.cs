/*
 * Contract exposing the duration of a skill cut-in as a float.
 */
using UnityEngine;

namespace Pelvazo.Game.Logic.Interfaces
{
	public interface ICutinSkill
	{
		float cutinSkillDuration { get; }
	}
}
