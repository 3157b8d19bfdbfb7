/*
 * Contract for an IChangeTile object that moves along a list of tiles and can pause or stop,
 * raising Moved, Paused and Stopped; Speed is read-only, while SpeedBoost can be set.
 */
using System;
using System.Collections.Generic;

using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Interfaces;

namespace Pelvazo.Game.Logic.Interfaces
{
		public interface IMovable : IChangeTile
		{
				event EventHandler<MovedEventArgs> Moved;
				event EventHandler<StoppedEventArgs> Paused;
				event EventHandler<StoppedEventArgs> Stopped;

				bool IsMoving { get; }
				float Speed { get; }
				float SpeedBoost { get; set; }

				void Move(List<TileBase> tiles);
				void Pause();
				void Stop();
		}
}
