namespace Pelvazo.Map.Logic
{
	/// <summary>
	/// Each stage type may have its own prefab in StagePrefab.
	/// </summary>
	public enum StageType
	{
		// シナリオステージ
		Scenario,
		// パズルステージ
		Puzzle,
		// リズムステージ
		Rhythm
	}
}
