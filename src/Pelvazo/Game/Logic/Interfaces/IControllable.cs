/*
 * Contract for an entity that takes directional moves through a PathSolver; HandleMoveDirection
 * takes a direction alone, with a tile, or with a following direction, and returns a bool.
 */
using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Tiles;

namespace Pelvazo.Game.Logic.Interfaces
{
	public interface IControllable
	{
		PathSolver PathSolver { get; set; }

		bool HandleMoveDirection(Board.Direction movement);
		bool HandleMoveDirection(Board.Direction movement, TileBase tile);
		bool HandleMoveDirection(Board.Direction movement, Board.Direction nextDirection);
	}
}
