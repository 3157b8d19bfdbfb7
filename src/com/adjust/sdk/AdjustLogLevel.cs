/*
 * Adjust SDK log levels, from Verbose at 1 up to Assert.
 */
namespace com.adjust.sdk
{
	public enum AdjustLogLevel {
		Verbose = 1,
		Debug,
		Info,
		Warn,
		Error,
		Assert
	}
}
