using System.Linq;
using UnityEngine;
using Xunit;

public class RoadTests
{
	[Fact] // J9
	public void TheRoadKeepsBeingPlacedAheadFromItsPools()
	{
		Scene.Reset();
		GameStateSingleton.Instance.WasTutorialShowed = true;
		var s = GameplayScene.Build(road: true);
		Scene.Set(s.Camera, "_startOffsetAfter", 100f);
		EngineHost.Frames(2);
		float[] placed = s.Blocks.Where(b => b.IsEnabled).Select(b => b.transform.position.z).OrderBy(z => z).ToArray();
		Assert.Equal(9, placed.Length);
		Assert.Equal(-7f, placed[0], 3);
		Assert.Equal(41f, placed[8], 3);

		s.StartRun();
		Assert.True(EngineHost.RunUntil(() => s.Turns[1].transform.position.z > 41, 900));
		float line = s.View.position.z - 10.5f;
		Assert.True(s.View.position.z > 50);
		Assert.All(s.Blocks.Where(b => b.IsEnabled), b => Assert.True(b.transform.position.z > line));
		Assert.True(s.Blocks.Max(b => b.transform.position.z) > s.View.position.z + 20);
		var pooled = s.Obstacles.Concat(s.CoinPool).Concat(s.Buildings).ToList();
		Assert.All(pooled.Where(o => o.IsEnabled), o => Assert.True(o.transform.position.z > line));
		Assert.All(pooled.Where(o => !o.IsEnabled), o => Assert.False(o.gameObject.activeSelf));
		Assert.Contains(s.Buildings, o => o.IsEnabled && o.transform.position.z > 50);
		Assert.Contains(s.Obstacles.Concat(s.CoinPool), o => o.IsEnabled && o.transform.position.z > 50);
	}
}
