/*
 * Contract for a thief acting on an IStealable, raising Stealed.
 */
using System;

namespace Pelvazo.Game.Logic.Interfaces
{
	public interface ISteal
	{
		event EventHandler Stealed;

		void Steal(IStealable stealable);
	}
}
