namespace Pelvazo.Rhythm
{
	/// <summary>
	/// What Bubble.Trigger reports when a tap is no hit to grade; the values are NoteAccuracy's
	/// (NOTE_START, TOY_GET, TOY_TAP), all below -1, so they score 0 and show no label.
	/// </summary>
	public enum NoteType
	{
		LongStart = NoteAccuracy.NOTE_START,
		PapemeloEnd = NoteAccuracy.TOY_GET,
		Papemelo = NoteAccuracy.TOY_TAP
	}
}
