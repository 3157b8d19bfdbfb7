/*
 * Contract over the Adjust SDK: start with a config, track events, switch enabled and offline
 * modes, pass pause and resume, and read device ids.
 */
using System;

namespace com.adjust.sdk
{
	public interface IAdjust
	{
		bool isEnabled();
		void onPause();
		void onResume();
		void setEnabled(bool enabled);
		void setOfflineMode(bool enabled);
		void start(AdjustConfig adjustConfig);
		void trackEvent(AdjustEvent adjustEvent);
		void setDeviceToken(string deviceToken);
		string getIdfa();
		void setReferrer(string referrer);
		/// <summary>
		/// The Google ad id arrives through the callback, unlike getIdfa, which returns its value
		/// directly.
		/// </summary>
		void getGoogleAdId(Action<string> onDeviceIdsRead);
	}
}
