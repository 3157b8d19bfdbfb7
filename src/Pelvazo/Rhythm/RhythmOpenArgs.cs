/*
 * Bundle of the chapter, stage, difficulty, high score and tutorial info passed when a rhythm
 * stage opens.
 */
using System;
namespace Pelvazo.Rhythm
{
    public class RhythmOpenArgs
    {
        public int chapter;
        public int stage;
        public int difficulty;
        public int highScore;
        public TutorialInfo tutorialInfo;

        public RhythmOpenArgs(int chapter, int stage, int difficulty, int highScore, TutorialInfo tutorialInfo)
        {
            this.chapter = chapter;
            this.stage = stage;
            this.difficulty = difficulty;
            this.tutorialInfo = tutorialInfo;
            this.highScore = highScore;
        }

        /// <summary>
        /// Reports only stage and difficulty, e.g. "[RhythmOpenArgs stage: 2, difficulty: 1]".
        /// </summary>
        public override string ToString()
        {
            return String.Format("[RhythmOpenArgs stage: " + this.stage + ", difficulty: " + this.difficulty + "]");
        }
    }
}
