/*
 * Contract for an object with a Switch action that raises Switched.
 */
using System;

namespace Pelvazo.Game.Logic.Interfaces
{
	public interface ISwitchable
	{
		event System.EventHandler Switched;

		void Switch();
	}
}
