using UnityEngine;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Interfaces;

namespace Pelvazo.Game.Logic.Board.Solvers
{
	/// <summary>
	/// Lets an entity resolve what happens at a jump stop or collision.
	/// </summary>
	public interface ISolver
	{
		/// <param name="entity">The Entity with the solver</param>
		/// <param name="e">Piece of data returned from PathSolver relative to a Jump-Stop or collision</param>
		bool Solve(EntityBase entity, TileChangedEventArgs e);
	}
}
