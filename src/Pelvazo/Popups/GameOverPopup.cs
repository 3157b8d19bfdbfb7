/*
 * Game-over popup that picks its message from the objectives result. Running out of moves shows
 * the text together with the add-move button. Each death type shows its own text with the button
 * hidden. Any other result hides both.
 */
using UnityEngine;
using UnityEngine.UI;
using SolnoTec;
using SolnoTec.UI;

namespace Pelvazo.Popups
{
    public class GameOverPopup : PopupDefault
    {
        [SerializeField]
        Text noMoreMoveText;
        [SerializeField]
        Button addMoveBtn;

        /// <summary>
        /// For some result types, the Variation string chooses among several texts.
        /// </summary>
        public void ShowActiveOfNoMoreMoveText(Game.Logic.Objectives.ObjectivesEventArgs gameResultArgs)
        {
            switch (gameResultArgs.Type)
            {
                case Game.Logic.Objectives.Results.ResultType.NoMoreMove:
                    // This is the only case that makes the add-move button visible. addMoveBtn is
                    // optional and is skipped when unassigned.
                    this.noMoreMoveText.gameObject.SetActive(true);
                    if (addMoveBtn != null)
                    {
                        addMoveBtn.gameObject.SetActive(true);
                    }
                    this.noMoreMoveText.text = "のこりが0になっちゃったよ";
                    break;
                case Game.Logic.Objectives.Results.ResultType.DiedFromWizard:
                    setTextKilled();

                    if (gameResultArgs.Variation == "Skeleton")
                    {
                        noMoreMoveText.text = "ガイコツへいに見つかったよ！";
                    }
                    else
                    {
                        // Any Variation other than "Skeleton" gets this text.
                        noMoreMoveText.text = "見はりに見つかったよ！";
                    }

                    break;
                case Game.Logic.Objectives.Results.ResultType.DiedFromPitfall:
                    setTextKilled();
                    noMoreMoveText.text = "落としあなに落ちたよ！";

                    break;
                case Game.Logic.Objectives.Results.ResultType.DiedFromSoldier:
                    setTextKilled();

                    if (gameResultArgs.Variation == "Witch")
                    {
                        noMoreMoveText.text = "魔女につかまっちゃった";
                    }
                    else if (gameResultArgs.Variation == "Soldier")
                    {
                        noMoreMoveText.text = "アンリのへいしにまけたよ！";
                    }
                    else if (gameResultArgs.Variation == "Trump")
                    {
                        noMoreMoveText.text = "トランプへいにまけたよ！";
                    }
                    else if (gameResultArgs.Variation == "Chess")
                    {
                        noMoreMoveText.text = "チェスへいにまけたよ！";
                    }
                    else
                    {
                        noMoreMoveText.text = "トランプへいにまけたよ！";
                    }
                    break;
                case Game.Logic.Objectives.Results.ResultType.DiedFromMagnet:
                    setTextKilled();
                    noMoreMoveText.text = "ブラックホールにすいこまれたよ！";
                    break;
                default:
                    // Any other result type hides both the message and the button, so a reused
                    // popup shows neither after an earlier death or no-move result.
                    this.noMoreMoveText.gameObject.SetActive(false);
                    if (addMoveBtn != null)
                    {
                        addMoveBtn.gameObject.SetActive(false);
                    }

                    break;
            }
        }

        /// <summary>
        /// Shows the result text and hides the add move button
        /// </summary>
        private void setTextKilled()
        {
            this.noMoreMoveText.gameObject.SetActive(true);
            if (addMoveBtn != null)
            {
                addMoveBtn.gameObject.SetActive(false);
            }
        }

    }
}
