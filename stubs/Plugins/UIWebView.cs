// Stand-in for the native web view (global UIWebView): Show fetches the page over HTTP (through the BestHTTP
// stand-in, so the URL is mapped by UnityEngine.EngineLoop.MapUrl), ShowHTMLString takes the HTML; the page's
// <title>, or else its first line, is printed.
using System;
using System.Text.RegularExpressions;
using BestHTTP;
using UnityEngine;

public class UIWebView : MonoBehaviour
{
	public string Url { get; private set; }
	public string Html { get; private set; }
	public string Title { get; private set; }
	public bool Visible { get; private set; }

	public void Show(string url, bool visible)
	{
		Url = url;
		Html = Title = null;
		Visible = visible;
		new HTTPRequest(new Uri(url), HTTPMethods.Get, (req, resp) =>
		{
			if (Url != url) return;
			if (resp == null) Console.WriteLine("[UIWebView] " + url + " failed: " + (req.Exception != null ? req.Exception.Message : req.State.ToString()));
			else Load(resp.DataAsText);
		}).Send();
	}

	public void ShowHTMLString(string html, string baseUrl)
	{
		Url = baseUrl;
		Visible = true;
		Load(html);
	}

	public void Hide()
	{
		Visible = false;
		Console.WriteLine("[UIWebView] hide");
	}

	void Load(string html)
	{
		Html = html ?? "";
		var m = Regex.Match(Html, "<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		Title = m.Success ? m.Groups[1].Value.Trim() : Html.Trim().Split('\n')[0].Trim();
		Console.WriteLine("[UIWebView] " + Title);
	}
}
