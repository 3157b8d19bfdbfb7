using System;
using System.Collections.Generic;
using Pelvazo.Common.Ui;
using Pelvazo.Title.Ui;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's requests (DefaultRequest envelope, login token, error codes, retry) against the server
/// stand-in, in-process, on the engine's frame loop.
/// </summary>
public class RequestTests : GameWorld
{
	public RequestTests() { StartApp(); }

	/// <summary>
	/// Joins the text of every Text under the dialog with '|', inactive ones included, so one
	/// Contains can match across labels, e.g. a title and a button as "お知らせ|ストアへ行く".
	/// </summary>
	static string Texts(Component dialog)
	{
		var texts = new List<string>();
		foreach (var t in dialog.GetComponentsInChildren<UnityEngine.UI.Text>(true)) texts.Add(t.text);
		return string.Join("|", texts);
	}

	[Fact]
	public void TitleStartLogsInAndReadsChaptersCoinsAndStatus()
	{
		UserInfo user = Send(new LoginRequest());
		Assert.False(string.IsNullOrEmpty(user.loginToken));
		Assert.False(string.IsNullOrEmpty(user.GetClientId()));

		List<ChapterInfo> chapters = Send(new GetChapterListRequest());
		Assert.NotEmpty(chapters);
		Assert.Same(chapters, AppManager.Instance.GetChapterInfoList());

		var coins = Send(new GetCoinListRequest());
		Assert.NotEmpty((Dictionary<string, PurchaseCoin>)coins["coin_list"]);

		UserInfo status = Send(new GetStatusRequest());
		// Same instance, not equal content: the status answer fills the UserInfo that the login
		// returned.
		Assert.Same(user, status);
		Assert.NotEqual(0, status.chapterId);
		Assert.NotNull(status.triggerTutorialInfoList);
	}

	[Fact]
	public void ExpiredTokenLogsInAgainAndResendsTheRequest()
	{
		string clientId = Send(new LoginRequest()).GetClientId();
		string oldToken = AppManager.Instance.GetUserInfo().loginToken;
		GameServer.StandInServer.ExpireTokens();

		UserInfo status = Send(new GetStatusRequest());

		Assert.NotEqual(oldToken, status.loginToken);
		Assert.Equal(clientId, status.GetClientId());
		Assert.Null(UnityEngine.Object.FindObjectOfType<UiAlertDialog>());
	}

	[Theory]
	[InlineData(405, typeof(UiAlertDialog), "エラー:405\nお知らせ")]
	[InlineData(302, typeof(UiAlertDialog), "更新ファイルがあります")]
	[InlineData(301, typeof(UiNotAvailableDialog), "お知らせ|ストアへ行く")]
	[InlineData(503, typeof(UiNotAvailableDialog), "お知らせ|タイトルへ戻る")]
	public void ErrorCodeShowsItsDialogInsteadOfTheResult(int code, Type dialogType, string message)
	{
		Send(new LoginRequest());
		// The next /apiUser/getStatus call gets this code and message instead of the normal
		// answer.
		GameServer.StandInServer.AnswerNext("/apiUser/getStatus", code, "お知らせ");
		bool result = false;
		var request = new GetStatusRequest();
		// Sent by hand rather than through Send, so the test can check that OnResult is not called
		// once the error dialog has taken its place.
		request.OnResult = r => result = true;
		request.Send();

		RunUntil(() => UnityEngine.Object.FindObjectOfType(dialogType) != null);
		Assert.Contains(message, Texts((Component)UnityEngine.Object.FindObjectOfType(dialogType)));
		Assert.False(result);
	}

	[Fact]
	public void ServerErrorRestartsTheApp()
	{
		Send(new LoginRequest());
		GameServer.StandInServer.AnswerNext("/apiUser/getStatus", 500, "");
		new GetStatusRequest().Send();

		RunUntil(() => Application.loadedLevelName == "SplashScene");
	}

	[Fact]
	public void TransportFailureOffersARetryThatResends()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:1");
		bool done = false;
		var request = new LoginRequest();
		request.OnResult = r => done = true;
		request.Send();
		RunUntil(() => UnityEngine.Object.FindObjectOfType<UIConnectFailDialog>() != null);
		Assert.False(done);

		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server);
		UnityEngine.Object.FindObjectOfType<UIConnectFailDialog>().OnPositiveButton();

		RunUntil(() => done);
		Assert.False(string.IsNullOrEmpty(AppManager.Instance.GetUserInfo().loginToken));
	}

	[Fact]
	public void TransferDialogDropsADisallowedCharacterInsideThePassword()
	{
		string clientId = Send(new LoginRequest()).GetClientId();
		string code = (string)Send(new GetUserAuthCodeRequest())["auth_code"];
		Send(new RegistMoveDeviceRequest(code, "K3m9"));

		var dialog = TryMoveDeviceDialog.Create();
		dialog.Show();
		dialog.inputCode.text = code;
		// The '!' must be dropped by OnPasswordValueChanged, leaving "K3m9", the registered
		// password; otherwise the transfer is refused.
		dialog.inputPW.text = "K3!m9";
		dialog.OnPasswordValueChanged(dialog.inputPW);
		dialog.OnSend();

		// A successful transfer shows as the client id switching to the other account's.
		RunUntil(() => AppManager.Instance.GetUserInfo().GetClientId() != clientId);
	}
}
