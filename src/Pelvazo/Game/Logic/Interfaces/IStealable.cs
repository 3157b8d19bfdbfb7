/*
 * Contract for something an ISteal acts on, given an EntityType, raising Stolen.
 */
using System;

using Pelvazo.Game.Logic.Board.Entities;

namespace Pelvazo.Game.Logic.Interfaces
{
	public interface IStealable
	{
		event EventHandler<StolenEventArgs> Stolen;

		void Stole(ISteal stealer, EntityType type);
	}
}
