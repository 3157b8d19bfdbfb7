using System;
using BestHTTP;

/// <summary>
/// One HTTP call over BestHTTP. Send builds a fresh HTTPRequest each time, so a request can be sent
/// again for a retry. On a reply, OnFinish(false) runs first, then processServerError for a non-2xx
/// status, then parse; on a transport error or timeout, OnFinish(true) then onFailed. After Abort no
/// callback runs.
/// </summary>
public abstract class BaseRequest
{
	protected HTTPMethods method = HTTPMethods.Get;

	/// <summary>Called with the error flag when the call ends, before the reply is handled.</summary>
	public Action<bool> OnFinish;

	HTTPRequest request;

	public BaseRequest() { }

	public virtual bool ssl { get { return false; } }
	public virtual string host { get { return string.Empty; } }
	public virtual string path { get { return string.Empty; } }
	public virtual string url { get { return (ssl ? "https" : "http") + "://" + host + path; } }

	public virtual void Send()
	{
		request = new HTTPRequest(new Uri(url), method, OnRequestFinished);
		request.Timeout = TimeSpan.FromSeconds(30);
		Initialize(request);
		request.Send();
	}

	public void Abort()
	{
		HTTPRequest req = request;
		request = null;
		if (req != null) req.Abort();
	}

	void OnRequestFinished(HTTPRequest req, HTTPResponse resp)
	{
		// A reply to an aborted or superseded send is dropped.
		if (req != request) return;
		request = null;

		bool error = req.State != HTTPRequestStates.Finished || resp == null;
		if (OnFinish != null) OnFinish(error);
		if (error)
		{
			onFailed(req, resp);
			return;
		}
		if (!resp.IsSuccess) processServerError(req, resp);
		parse(req, resp);
	}

	protected virtual void Initialize(HTTPRequest request) { }

	protected virtual void parse(HTTPRequest req, HTTPResponse resp) { }

	protected virtual void onFailed(HTTPRequest req, HTTPResponse resp) { }

	protected virtual void processServerError(HTTPRequest req, HTTPResponse resp) { }
}
