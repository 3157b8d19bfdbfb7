/*
 * Contract for an IChangeTile object that teleports to a tile, with TeleportFinish as a separate
 * closing call and an IsTeleporting flag.
 */
using System;

using Pelvazo.Game.Logic.Board.Tiles;

namespace Pelvazo.Game.Logic.Interfaces
{
	public interface ITeleportable : IChangeTile
	{
		event EventHandler<TeleportingEventArgs> Teleporting;
		event EventHandler Teleported;

		bool IsTeleporting { get; }

		void Teleport(TileBase tile);
		void TeleportFinish();
	}
}
