/*
 * Contract for an object turned to face a Direction, raising Rotated.
 */
using UnityEngine;

using Pelvazo.Game.Logic.Board;

namespace Pelvazo.Game.Logic.Interfaces
{
	public interface IRotatable
	{
		event System.EventHandler Rotated;

		Direction Orientation { get; }

		void Rotate(Direction direction);
	}
}
