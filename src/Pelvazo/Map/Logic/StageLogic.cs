/*
 * Holds one map stage's data, taking the stage type as text and the position and state through the
 * base map point. Only StageNumber can change after construction, and it raises a change
 * notification through the base class only when the value actually differs.
 */
using System;

namespace Pelvazo.Map.Logic {
    public class StageLogic : MapPointLogic {
        private int stageNumber;

        public StageLogic (int stageNumber, string type, string state, string[] characters, int difficulty, int move, int key, int x = 0, int y = 0) : base(state, x, y) {
            this.stageNumber = stageNumber;
            // Enum.Parse matches member names case-sensitively, and it throws if the text names no
            // StageType member.
            this.Type = (StageType) Enum.Parse (typeof (StageType), type);
            this.Characters = characters;
            this.Difficulty = difficulty;
            this.Move = move;
            this.Key = key;
        }

        public int StageNumber {
            get {
                return stageNumber;
            }

            set {
                // Setting the same number again returns early, so listeners are not notified.
                if (stageNumber == value)
                    return;

                stageNumber = value;
                NotifyPropertyChanged ("StageNumber");
            }
        }

        public StageType Type { get; private set; }

        public string[] Characters { get; private set; }

        public int Move { get; private set; }

        public int Key { get; private set; }

        public int Difficulty { get; private set; }

        public override string ToString () {
            // Characters is an array, so the output shows the array's type name rather than its
            // elements.
            return string.Format ("[StageLogic: StageNumber={0}, Type={1}, Characters={2}, Move={3}, Key={4}, Difficulty={5}]", StageNumber, Type, Characters, Move, Key, Difficulty);
        }
    }
}
