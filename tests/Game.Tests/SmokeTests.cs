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
