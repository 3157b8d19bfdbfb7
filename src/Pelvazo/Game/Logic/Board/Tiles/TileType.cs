/*
 * Numbers each kind of board tile: the plain tile is 1, special tiles fill the 100s, Goal is 200
 * and the start tiles sit at 1000 and above.
 */
namespace Pelvazo.Game.Logic.Board.Tiles
{
	public enum TileType
	{
		None = 0,

		//StartGoal
		Start				= 1000,
		StartStone			= 1101,
		Normal				= 1,
		Breakable			= 100,
		Stone				= 101,
		Pitfall				= 102,
		Arrow				= 103,
        Spring              = 104,
        Tunnel              = 105,
        MovingTunnel        = 106,
        Stairs              = 107,
        Switch              = 108,
        Wall                = 109,
		Goal				= 200
    }
}
