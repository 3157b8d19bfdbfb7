using System;

/// <summary>
/// A maintenance notice. Notices sort by start time and are equal when start time and message match,
/// since every reply builds a new object.
/// </summary>
public class MaintenanceInfo : IComparable<MaintenanceInfo>
{
	public string startAt;
	public string title;
	public string message;
	public bool isShowed;

	public int CompareTo(MaintenanceInfo other)
	{
		return string.CompareOrdinal(startAt, other == null ? null : other.startAt);
	}

	public override bool Equals(object obj)
	{
		MaintenanceInfo other = obj as MaintenanceInfo;
		return other != null && other.startAt == startAt && other.message == message;
	}

	public override int GetHashCode()
	{
		return (startAt + "\n" + message).GetHashCode();
	}
}
