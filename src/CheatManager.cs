/*
 * Watches keyboard input each frame for four typed key sequences, each toggling a debug flag
 * exposed through a read-only property. Each sequence has its own key array, progress index and
 * flag, and the four checks in Update run independently, so one key press can advance or reset
 * several sequences at once. A matching key advances the index, any other key press resets it to
 * 0, and reaching the array length flips the flag, resets the index and logs the new state. Typing
 * a sequence again turns its flag back off.
 */
using UnityEngine;

public class CheatManager : SingletonMonoBehaviour<CheatManager>
{
	//テストステージ---------
    KeyCode[] _chTestStage = new KeyCode[9] {KeyCode.T,KeyCode.E,KeyCode.S,KeyCode.T,KeyCode.S,KeyCode.T,KeyCode.A,KeyCode.G,KeyCode.E};
    bool _isTestStage = false;
    public bool IsTestStage{
        get { return _isTestStage; }
    }

    /// <summary>
    /// Index of the next expected key; it stays below the array length because reaching the length
    /// resets it to 0.
    /// </summary>
    int _indexTestStage = 0;

	//テストリズム---------
	KeyCode[] _chTestRhythm = new KeyCode[10] {KeyCode.T,KeyCode.E,KeyCode.S,KeyCode.T,KeyCode.R,KeyCode.H,KeyCode.Y,KeyCode.T,KeyCode.H,KeyCode.M};
	bool _isTestRhythm = false;
	public bool IsTestRhythm{
		get { return _isTestRhythm; }
	}
	int _indexTestRhythm = 0;

    //無敵モード--------
    KeyCode[] _chPzMuteki = new KeyCode[6] {KeyCode.M,KeyCode.U,KeyCode.T,KeyCode.E,KeyCode.K,KeyCode.I};
	bool _isPzMuteki = false;
    public bool IsMuteki{
        get { return _isPzMuteki; }
    }
    int _indexPzMuteki = 0;

    //とまる------------
    KeyCode[] _chPzHitomasu = new KeyCode[8] {KeyCode.H, KeyCode.I, KeyCode.T, KeyCode.O, KeyCode.M, KeyCode.A, KeyCode.S, KeyCode.U};
	bool _isPzHitomasu = false;
    public bool IsHitomasu{
        get { return _isPzHitomasu; }
    }
    int _indexPzHitomasu = 0;


    
    public void OnStartUp()
	{
	}
    
	/// <summary>
	/// Each block tests only the single key at its current index, using GetKeyDown, so holding a
	/// key counts once.
	/// </summary>
	void Update () {

	    //テストステージ-------------------------------

	    if (UnityEngine.Input.GetKeyDown(_chTestStage[_indexTestStage]))
	    {
	        _indexTestStage++;
	        
	        // Example: the nine-key stage sequence completes when the ninth matching key brings
	        // the index to 9.
	        if (_indexTestStage == _chTestStage.Length)
	        {
	            _isTestStage = !_isTestStage;
	            _indexTestStage = 0;
	            
	            if(_isTestStage)
	            {
	                Debug.Log (" CHEAT MODE ON = testStage ");
	            }
	            else
	            {
	                Debug.Log (" CHEAT MODE OFF = testStage ");
	            }
	        }
	    }
	    // ヒットしない場合はインデックスリセット (タイプミス対応)
	    else if (Input.anyKeyDown)
	    {
	        // A wrong key is not checked as a new start. After T and E, pressing T resets the
	        // index to 0 without counting that T, so T must be pressed again.
	        _indexTestStage = 0;
	    }

		//テストリズム-------------------------------
		
		if (UnityEngine.Input.GetKeyDown(_chTestRhythm[_indexTestRhythm]))
		{
			_indexTestRhythm++;
			
			if (_indexTestRhythm == _chTestRhythm.Length)
			{
				_isTestRhythm = !_isTestRhythm;
				_indexTestRhythm = 0;
				
				if(_isTestRhythm)
				{
					Debug.Log (" CHEAT MODE ON = testRhythm ");
				}
				else
				{
					Debug.Log (" CHEAT MODE OFF = testRhythm ");
				}
			}
		}
		// ヒットしない場合はインデックスリセット (タイプミス対応)
		else if (Input.anyKeyDown)
		{
			// Same reset rule as the stage sequence.
			_indexTestRhythm = 0;
		}

        //無敵モード-------------------------------

        if (UnityEngine.Input.GetKeyDown(_chPzMuteki[_indexPzMuteki]))
        {
            _indexPzMuteki++;

            if (_indexPzMuteki == _chPzMuteki.Length)
            {
                _isPzMuteki = !_isPzMuteki;
                _indexPzMuteki = 0;

                if(_isPzMuteki)
                {
                    Debug.Log (" CHEAT MODE ON = muteki ");
                }
                else
                {
                    Debug.Log (" CHEAT MODE OFF = muteki ");
                }
            }
        }
        // ヒットしない場合はインデックスリセット (タイプミス対応)
        else if (Input.anyKeyDown)
        {
            // Same reset rule; this and the other sequences may reset on the same key press.
            _indexPzMuteki = 0;
        }

        //停止モード-------------------------------

        if (UnityEngine.Input.GetKeyDown(_chPzHitomasu[_indexPzHitomasu]))
        {
            _indexPzHitomasu++;

            if (_indexPzHitomasu == _chPzHitomasu.Length)
            {
                _isPzHitomasu = !_isPzHitomasu;
                _indexPzHitomasu = 0;

                if(_isPzHitomasu)
                {
                    Debug.Log (" CHEAT MODE ON = Hitomasu ");
                }
                else
                {
                    Debug.Log (" CHEAT MODE OFF = Hitomasu ");
                }
            }
        }
        // ヒットしない場合はインデックスリセット (タイプミス対応)
        else if (Input.anyKeyDown)
        {
            // Same reset rule as the sequences above.
            _indexPzHitomasu = 0;
        }



	}
}
