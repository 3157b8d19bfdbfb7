/*
 * Sends analytics to Adjust: startApp configures and starts the SDK, and each tracking method
 * builds one event under its fixed token, attaches callback parameters and sends it.
 */
using System.Collections.Generic;
using UnityEngine;
using com.adjust.sdk;

/// <summary>
/// Analytics over the Adjust SDK: screens shown and buttons tapped are tracked as events carrying
/// their details as callback parameters.
/// </summary>
public class AdjustManager : SingletonMonoBehaviour<AdjustManager>
{
	public const string APP_TOKEN = "YOUR_ADJUST_APP_TOKEN";
	public const string EVENT_DISPLAY = "YOUR_ADJUST_DISPLAY_EVENT_TOKEN";
	public const string EVENT_BUTTON_TAP = "YOUR_ADJUST_BUTTON_TAP_EVENT_TOKEN";
	public const string EVENT_CLOSE_STAGE_POPUP = "YOUR_ADJUST_CLOSE_STAGE_POPUP_EVENT_TOKEN";

	/// <summary>
	/// The member name itself is sent as the tap value through ToString, so renaming a member
	/// changes the data that is reported.
	/// </summary>
	public enum EventTapName { ok, yes, no, skip }

	public static void startApp()
	{
		// Debuggable builds report to the Sandbox environment and all other builds to Production,
		// keeping test traffic apart from live data.
		AdjustConfig config = new AdjustConfig(APP_TOKEN, AppManager.IsDebuggable() ? AdjustEnvironment.Sandbox : AdjustEnvironment.Production);
		Adjust.start(config);
	}

	public void addEventAtDisplayName(string screen, string detail = null, string option = null, Dictionary<string, string> parameters = null)
	{
		AdjustEvent ev = new AdjustEvent(EVENT_DISPLAY);
		ev.addCallbackParameter("screen", screen);
		// Optional details that are null are left out of the event entirely rather than sent as
		// empty values.
		if (detail != null) ev.addCallbackParameter("detail", detail);
		if (option != null) ev.addCallbackParameter("option", option);
		if (parameters != null)
		{
			// Extra parameters are added after screen, detail and option, in the dictionary's
			// enumeration order.
			foreach (var p in parameters) ev.addCallbackParameter(p.Key, p.Value);
		}
		Adjust.trackEvent(ev);
	}

	public void addEventAtButtonTap(string screen, EventTapName tap, string button)
	{
		AdjustEvent ev = new AdjustEvent(EVENT_BUTTON_TAP);
		ev.addCallbackParameter("screen", screen);
		// The stage and chapter ids travel as strings, so callers convert numeric ids before
		// calling.
		ev.addCallbackParameter("tap", tap.ToString());
		ev.addCallbackParameter("button", button);
		Adjust.trackEvent(ev);
	}

	public void addEventCloseStagePopup(string stageId, string chapterId)
	{
		AdjustEvent ev = new AdjustEvent(EVENT_CLOSE_STAGE_POPUP);
		// The stage and chapter ids travel as strings, so callers convert numeric ids before
		// calling.
		ev.addCallbackParameter("stage_id", stageId);
		ev.addCallbackParameter("chapter_id", chapterId);
		Adjust.trackEvent(ev);
	}
}
