using Pelvazo.Title.Ui;
using UnityEngine;
using Xunit;

/// <summary>The start of the game as the player runs it: AppManager.StartUp, the splash, then the title.</summary>
public class StartTests : GameWorld
{
	public StartTests() : base(false) { }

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
