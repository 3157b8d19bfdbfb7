namespace Pelvazo.Game.Logic.Board.Tiles
{
	/// <summary>
	/// Each tile has three pairs, for leaving and entering it: at the moment, during, and after.
	/// </summary>
	public enum InteractionTriggerType
	{
		MoveFrom,		// プレイヤーが足場を降りたとき
		MoveTo,			// プレイヤーが足場に乗ったとき

		MovingFrom,		// プレイヤーが足場から降りている間
		MovingTo,		// プレイヤーが足場に乗っている間

		MovedFrom,		// プレイヤーが足場から降りた後
		MovedTo			// プレイヤーが足場に乗った後
	}
}
