/*
 * Records one stage play session as a compact action string, plus play and clear counters, coin
 * and heart amounts, which resource was used, and start and end timestamps. SetCharacter must come
 * first, because it replaces SendStrs with a one-letter character code and erases anything
 * appended before it. Each Add method then appends one character per event. For example, Noa
 * moving up and then right, undoing once and finishing gives "N12be".
 */
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board;

public class GamePlayingAnalytics
{

	//全てのステージでプレイした回数
	public int TotalPlayCount { get; private set;}
	//全てのステージをクリアしたときの回数
	public int TotalClearCount { get; private set; }
	//ステージでプレイした回数
	public int StagePlayCount { get; private set; }
	//ステージをクリアした回数
	public int StageClearCount { get; private set; }
	//所持してたコイン
	public int Coin { get; private set; }
	//所持していたハート数
	public int Heart { get; private set; }
	//ステージ開始時間
	public string StartTimeStr { get; private set; }
	//ステージ終了時間
	public string EndTimeStr { get; private set; }

	public string SendStrs { get; private set; }

	public string UsedPassing { get; private set;}

	/// <summary>
	/// The counters start at -1 so that counts never supplied through SetPlayingCount can be told
	/// apart from real zeros.
	/// </summary>
	public GamePlayingAnalytics(){
		TotalPlayCount = -1;
		TotalClearCount = -1;
		StagePlayCount = -1;
		StageClearCount = -1;

	}

	/// <summary>
	/// Any type outside the five listed characters starts the string with "0".
	/// </summary>
	public void SetCharacter(EntityType type){
		switch(type){
		case EntityType.Risa:
			SendStrs = "L";
			break;
		case EntityType.Pierrot: 
		
			SendStrs = "P";
			break;
		case EntityType.Noa: 
		
			SendStrs = "N";
			break;
		case EntityType.Emeralda: 
			SendStrs = "E";
			break;
		case EntityType.Daniel:
			SendStrs = "D";
		
			break;
		default:
		
			SendStrs = "0";
			break;
		}
	}

	/// <summary>
	/// UsedPassing holds only the latest choice, so calling SetUseCoin and then SetUseHeart leaves
	/// "Heart".
	/// </summary>
	public void SetUseCoin(){
		UsedPassing = "Coin";
	}
	public void SetUseHeart(){
		UsedPassing = "Heart";
	}
	public void SetPlayingCount(int totalPlayCount, int totalClearCount, int stagePlayCount, int stageClearCount){

		TotalPlayCount = totalPlayCount;
		TotalClearCount = totalClearCount;
		StagePlayCount = stagePlayCount;
		StageClearCount = stageClearCount;

	}

	public void SetCoinAndHeart(int coin, int heart){
		UnityEngine.Debug.Log (" COIN = " +coin +", heart = " +heart);
		this.Coin = coin;
		this.Heart = heart;
	}

	/// <summary>
	/// Up, Right, Down and Left map to the digits 1 to 4; any other direction appends nothing.
	/// </summary>
	public void AddMoved(Direction direction){
		switch(direction){
		case Direction.Up:
			SendStrs += "1";
			break;
		case Direction.Right: 
			SendStrs += "2";
			break;
		case Direction.Down:
			SendStrs += "3";
			break;
		case Direction.Left:
			SendStrs += "4";
			break;
		default:
			SendStrs += "";
			break;
		}
	}

	/// <summary>
	/// Appends a single "m" whatever addCnt is.
	/// </summary>
	public void AddMoveCountMax(int addCnt){
		SendStrs += "m";
	}

	public void AddUndo(){
		SendStrs += "b";
	}

	public void AddBuyUndo(){
		SendStrs += "u";
	}

	public void AddPause(){
		SendStrs += "p";
	}

	public void AddFinished(){
		SendStrs += "e";
	}

	/// <summary>
	/// Uses the local clock with a 24-hour year/month/day hour:minute:second pattern, so start and
	/// end strings sort and compare as text.
	/// </summary>
	public void setStartTime(){
		StartTimeStr = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");


	}

	public void setEndTime(){
		EndTimeStr = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");

	}
}
