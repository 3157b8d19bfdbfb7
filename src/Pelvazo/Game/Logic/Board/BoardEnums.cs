using UnityEngine;

namespace Pelvazo.Game.Logic.Board
{
	/// <summary>
	/// The kind of board object to be revived; None means nothing to revive.
	/// </summary>
	public enum ReviveObjType
	{
		None,
		Entity,
		Tile,
		Effect
	}

	/// <summary>
	/// Four directions, listed clockwise starting from Up.
	/// </summary>
	public enum Direction
	{
		Up,
		Right,
		Down,
		Left,
		// The compass names of the board seen at an angle, as the witch AI uses them.
		NORTH_WEST = Up,
		NORTH_EAST = Right,
		SOUTH_EAST = Down,
		SOUTH_WEST = Left
	}

	/// <summary>
	/// The phases of a tile change, which match the start, change and finish events of
	/// IChangeTile.
	/// </summary>
	public enum TileChangeType
	{
		OnStart,
		OnChange,
		OnFinish,
		Enter,
		Leave
	}

	public enum Feel
	{
		Normal,
		Happy,
		FallDown
	}
}
