/*
 * Contract for an object with a Trigger action that raises Triggered.
 */
using System;

namespace Pelvazo.Game.Logic.Interfaces
{
	public interface ITriggerable
	{
		event EventHandler Triggered;

		void Trigger();
	}
}
