/*
 * Serializable record of one rhythm note: its timestamp, duration, track, bubble type, toy and tap
 * count.
 */
using System;

namespace Pelvazo.Rhythm
{
    [Serializable]
    public class NoteData
    {
        public int timestamp;
        public int duration;
        public int track;
        public BubbleType type;
        public int toy;
        public int tapCount;

        public NoteData ()
        {}
    }
}
