using System;
using System.IO;
using Pelvazo.Title.Ui;
using UnityEngine;
using Xunit;

/// <summary>The start of the game as the player runs it: AppManager.StartUp, the splash, then the title.</summary>
public class StartTests : IDisposable
{
	public StartTests()
	{
		EngineLoop.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "pelvazo-start-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Application.persistentDataPath);
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		Directory.Delete(Application.persistentDataPath, true);
	}

	[Fact]
	public void StartReachesTheTitleWithItsTermsDialog()
	{
		Program.Boot();
		for (int i = 0; i < 59; i++) EngineLoop.RunFrame();
		Assert.Equal("SplashScene", Application.loadedLevelName);
		for (int i = 0; i < 20; i++) EngineLoop.RunFrame();
		Assert.Equal("TitleScene", Application.loadedLevelName);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<TermsAgreeDialog>());
	}
}
