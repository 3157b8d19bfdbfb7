/*
 * Integer codes for note outcomes: negative values mark misses, toy events and note starts, and
 * positive ones name accuracy grades.
 */
namespace Pelvazo.Rhythm
{
    public class NoteAccuracy
    {
        public const int TOY_TAP = -2;
        public const int TOY_GET = -3;
        public const int NOTE_START = -4;
        public const int MISSED = -1;

        public const int GOOD = 9000;
        public const int GREAT = 5000;
        public const int PERFECT = 3000;
    }
}
