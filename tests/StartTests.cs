using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void BothScenesLoadAndTheModeScreenIsUp()
	{
		Harness.Start();

		Assert.Equal(1, Application.loadedLevel);
		Assert.True(AISelectGameMode.Instance.gameObject.activeInHierarchy);
		Assert.True(WindowMaster.Instance.Screens.SCSelectMode);
		string screen = Harness.Screen();
		Assert.Contains("Main/AISelectGameMode/Online", screen);
		Assert.Contains("Main/AISelectGameMode/OfflineAI", screen);
		Assert.Contains("Main/AISelectGameMode/PassAndPlay", screen);
		Assert.True(NetworkEngine.Instance.SFServer.IsConnected);
	}
}
