using UnityEngine;

namespace Pelvazo.Game.Logic.Objectives.Results
{
	// 結果タイプ
	public enum ResultType : int
	{
		Running				= 0,	// プレイ中
		DiedFromWizard		= 1,	// 魔法使いの魔法で
		DiedFromPitfall		= 2,	// 落とし穴に落ちて
		DiedFromSoldier		= 3,	// 兵隊に捕まって
		DiedFromMagnet		= 4,	// 時空の引力に引かれて

		Died				= 5,
		NoMoreMove			= 6,	// 移動回数が無くなった
		Complete			= 7
	}
}
