namespace Pelvazo.Map.Logic
{
	/// <summary>
	/// Hidden means the point is not shown at all.
	/// </summary>
	public enum MapPointState : int
	{
		Locked,     // ロック中
		Unlocked,   // アンロック
		Hidden      // 表示なし
	}
}
