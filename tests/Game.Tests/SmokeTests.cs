using UnityEngine;
using Xunit;

public class SmokeTests
{
	[Fact]
	public void EngineRuns()
	{
		Scene.Reset();
		EngineHost.Frames(2);
		Assert.Equal(2, Time.frameCount);
	}
}

public class SettingsLoadTests
{
	[Fact] // J1
	public void LoadingFetchesTheSettings()
	{
		Scene.Reset();
		Scene.Make<Server_Miririo>("Server_Miririo", ServerStandIn.PointAtStandIn);
		Scene.Make<Plugin_Miririo>("Plugin_Miririo");
		Assert.True(EngineHost.RunUntil(() => Server_Miririo.ServerProgress == 100 || Server_Miririo.LoadFailed));
		Assert.Equal(100, Server_Miririo.ServerProgress);
		Assert.Equal("1", PlayerPrefs.GetString("isSDKNeed"));
	}
}
