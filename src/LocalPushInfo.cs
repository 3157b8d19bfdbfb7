/*
 * Computes when a local push should fire: BaseTime, which subclasses override, moved forward by
 * days, pinned to the "HH:MM" clock time when time has that shape, then pulled back by
 * aheadScheadule seconds.
 */
using System;

public class LocalPushInfo
{
    protected static readonly DateTime UNIX_EPOCH =
        new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public int id;
	public string typeDetail;
	public int days;
	public string time;
	public int aheadScheadule;
	public string title;
	public string message;

	public virtual DateTime BaseTime() {
		return DateTime.Now;
	}

	public DateTime FireDateTime() {
		DateTime baseDate = BaseTime();
		baseDate = baseDate.AddSeconds(this.TotalDaysSeconds());
		// Example: days 1, time "20:30" and aheadScheadule 600 give tomorrow at 20:20.
		if( this.time.Length == "00:00".Length && this.time.Contains(":") ) {
			baseDate = this.SetTime(baseDate);
		}
		baseDate = baseDate.AddSeconds(-this.aheadScheadule);
		return baseDate;
	}

	public long TotalDaysSeconds() {
		return this.days * 60 * 60 * 24;
	}

	public DateTime SetTime(DateTime date) {
		int hour = csAssistFunc.ToInt(this.time.Split(':')[0]);
		int second = csAssistFunc.ToInt(this.time.Split(':')[1]);
		return new DateTime(date.Year, date.Month, date.Day, 
			hour, second, 0 );
	}

}
