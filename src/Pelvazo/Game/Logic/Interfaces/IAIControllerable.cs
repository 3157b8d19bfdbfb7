/*
 * Contract for an entity driven by a move index, set directly or passed to DoControlle.
 */
using Pelvazo.Game.Logic.Board;

namespace Pelvazo.Game.Logic.Interfaces
{
	public interface IAIControllerable
	{
		int MoveIndex { get; set; }

		void DoControlle(int moveIndex);
	}
}
