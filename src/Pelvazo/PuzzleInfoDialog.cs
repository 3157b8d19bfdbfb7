/*
 * Stage information dialog for puzzle stages. Create instantiates the prefab and stores the
 * StageInfo, Start fills the description, and the positive button starts the puzzle through
 * PuzzleSceneAdapter.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

using Pelvazo.Common.Audio;
using Pelvazo.Common.Ui;
using Pelvazo.Data;
using Pelvazo.Master;

namespace Pelvazo
{
    namespace Map
    {
        namespace Ui
        {
            /// <summary>
            /// ステージ情報ダイアログ.
            /// </summary>
            public class PuzzleInfoDialog : StageInfoDialog
            {
                /// <summary>
                /// 説明
                /// </summary>
                public Text descr;

                /// <summary>
                /// Create puzzle info dialog.
                /// </summary>
                /// <returns>The create.</returns>
                /// <param name="info">Info.</param>
                public static new PuzzleInfoDialog Create(StageInfo info)
                {
                    // The new modifier hides StageInfoDialog.Create, so callers must call
                    // PuzzleInfoDialog.Create to get this prefab.
                    var prefab = Resources.Load<PuzzleInfoDialog>("PuzzleInfoDialog");
                    var obj = Instantiate(prefab);
                    // stageInfo is set right after Instantiate and before Unity calls Start, so
                    // Start and OnPositive can read it.
                    obj.stageInfo = info;
                    return obj;
                }

                protected override void Start()
                {
                    // The description shows the stage title and is written before the base
                    // dialog's own Start runs. A null StageInfo given to Create makes this line
                    // throw.
                    descr.text = stageInfo.title;
                    base.Start();
                }

                /// <summary>
                /// 次へボタン.
                /// </summary>
                public override void OnPositive()
                {
                    // Base handling runs before the puzzle starts. The second argument to
                    // StartPuzzle is always 0.
                    base.OnPositive();

                    // Only the first mate's move is used; an empty mate list starts with 0.
                    var mate = stageInfo.mateList.FirstOrDefault();
                    PuzzleSceneAdapter.Instance.StartPuzzle(stageInfo, 0, mate == null ? 0 : mate.move);
                }
            }
        }
    }
}
