/*
 * Tests of the endless road and the decor pools that fill it. Blocks, turns, buildings, obstacles
 * and coins are taken from pools, placed ahead of the view and sent back once left behind. A
 * composite row goes back to its pool only when all its parts have despawned. Each test starts
 * with Scene.Reset, builds its objects, runs frames through EngineHost and then checks positions
 * and active flags.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoadTests
{
	[Fact]
	public void TheRoadKeepsBeingPlacedAheadFromItsPools()
	{
		Scene.Reset();
		// Marks the tutorial as seen, so StartRun begins rolling at once instead of waiting on
		// tutorial taps.
		GameStateSingleton.Instance.WasTutorialShowed = true;
		var s = GameplayScene.Build(road: true);
		Scene.Set(s.Camera, "_startOffsetAfter", 100f);
		EngineHost.Frames(2);
		// Takes the z of every enabled block in order. Nine blocks from -7 to 41 means they are
		// placed 6 apart: (41 - -7) / 8 = 6.
		float[] placed = s.Blocks.Where(b => b.IsEnabled).Select(b => b.transform.position.z).OrderBy(z => z).ToArray();
		Assert.Equal(9, placed.Length);
		Assert.Equal(-7f, placed[0], 3);
		Assert.Equal(41f, placed[8], 3);

		s.StartRun();
		// Runs for up to 900 frames, until the second turn has been placed beyond 41, the end of
		// the first stretch of road. By then blocks have been recycled at least once.
		Assert.True(EngineHost.RunUntil(() => s.Turns[1].transform.position.z > 41, 900));
		// Anything still enabled must lie ahead of this line, 10.5 behind the view. Blocks and
		// decor that fall further back must have despawned.
		float line = s.View.position.z - 10.5f;
		Assert.True(s.View.position.z > 50);
		Assert.All(s.Blocks.Where(b => b.IsEnabled), b => Assert.True(b.transform.position.z > line));
		// The road must also reach more than 20 past the view, so placing keeps running ahead of
		// the ball.
		Assert.True(s.Blocks.Max(b => b.transform.position.z) > s.View.position.z + 20);
		var pooled = s.Obstacles.Concat(s.CoinPool).Concat(s.Buildings).ToList();
		Assert.All(pooled.Where(o => o.IsEnabled), o => Assert.True(o.transform.position.z > line));
		// A pooled object that reports itself disabled must also have its GameObject inactive.
		Assert.All(pooled.Where(o => !o.IsEnabled), o => Assert.False(o.gameObject.activeSelf));
		// Buildings, and either obstacles or coins, must have been placed past z 50. That is
		// beyond the first stretch of road, so decor keeps coming along with the new blocks.
		Assert.Contains(s.Buildings, o => o.IsEnabled && o.transform.position.z > 50);
		Assert.Contains(s.Obstacles.Concat(s.CoinPool), o => o.IsEnabled && o.transform.position.z > 50);
	}

	[Fact] // a composite coin row goes back to its pool once all its coins are gone
	public void ACompositeRowReturnsToItsPoolWhenAllItsPartsDespawn()
	{
		Scene.Reset();
		Scene.Make<InvisibleOffsetScript>("InvisibleOffset", o => Scene.Set(o, "_zOffset", -1000f));
		AObjectScript[] coins = null;
		CompositeDecorScript row = null;
		// The pool has one entry, "coins". Its only object is a row that holds three pooled coins.
		var pool = Scene.Make<DecorPoolScript>("DecorPool", d =>
		{
			row = Scene.Make<CompositeDecorScript>("CoinRow", c =>
				Scene.Set(c, "_objects", coins = GameplayScene.Pooled<CoinScript>(c.transform, 3).ToArray()), d.transform);
			Scene.Set(d, "_decors", new[] { new DecorPoolScript.ObjectPool { name = "coins", objects = new AObjectScript[] { row } } });
		});
		Assert.True(pool.SpawnDecor("coins", new Vector3(0, 0, 20), Quaternion.identity, BlockDirection.UP));
		// The single row is already out, so a second request for "coins" finds nothing to place.
		Assert.False(pool.SpawnDecor("coins", new Vector3(0, 0, 30), Quaternion.identity, BlockDirection.UP));

		coins[0].Despawn();
		coins[1].Despawn();
		// Two of the three coins are gone, and the row stays active.
		Assert.True(row.gameObject.activeSelf);
		coins[2].Despawn();
		Assert.False(row.gameObject.activeSelf);
		// Once the row is back in the pool it can be placed again. Placing it brings back all
		// three coins.
		Assert.True(pool.SpawnDecor("coins", new Vector3(0, 0, 30), Quaternion.identity, BlockDirection.UP));
		Assert.True(row.gameObject.activeSelf);
		Assert.All(coins, c => Assert.True(c.IsEnabled));
	}

	[Fact] // a block asked for while every block is on the road is skipped, and the turn still comes after its blocks
	public void ABlockAskedForWhileAllAreOnTheRoadIsSkipped()
	{
		Scene.Reset();
		GameStateSingleton.Instance.WasTutorialShowed = true;
		var s = GameplayScene.Build(road: true);
		// Set after Build, through the instance the scene made.
		Scene.Set(InvisibleOffsetScript.Instance, "_zOffset", -1000f);
		bool started = false;
		// A static event. Scene.Reset puts static fields back as it first found them, so this
		// handler does not carry into later tests.
		MagnetoScript.OnGameStart += m => started = true;
		EngineHost.Frames(2);
		s.StartRun();
		Assert.True(EngineHost.RunUntil(() => started, 900));
		// Four more requests arrive while the road is already full, and every block ends up in
		// use.
		for (int i = 0; i < 4; i++) s.Road.SpawnBlock();
		Assert.All(s.Blocks, b => Assert.True(b.IsEnabled));
		// Each round frees the rearmost block and asks for a new one. The second turn stays parked
		// at -100 for all seven rounds.
		for (int i = 0; i < 7; i++)
		{
			Assert.Equal(-100f, s.Turns[1].transform.position.z);
			s.Blocks.OrderBy(b => b.transform.position.z).First().Despawn();
			s.Road.SpawnBlock();
		}
		// After the blocks, the turn is placed 6 past the farthest block, the same step as between
		// blocks.
		Assert.Equal(s.Blocks.Max(b => b.transform.position.z) + 6, s.Turns[1].transform.position.z, 3);
	}

	[Fact] // a block placed on the road tells so once
	public void APlacedBlockTellsItIsPlacedOnce()
	{
		Scene.Reset();
		var s = GameplayScene.Build(road: true);
		EngineHost.Frames(2);
		BlockScript block = s.Blocks.First(b => !b.IsEnabled);
		int told = 0;
		block.OnRespawned += b => told++;
		block.Respawn(new Vector3(0, 0, 60), Quaternion.identity, BlockDirection.UP, 6);
		// Several frames pass after Respawn, and OnRespawned must still have fired only once.
		EngineHost.Frames(3);
		Assert.Equal(1, told);
	}

	[Fact] // a moving obstacle in a row heads the same way each time the row is placed
	public void AMovingObstacleInARowHeadsTheSameWayEachTimeTheRowIsPlaced()
	{
		Scene.Reset();
		Scene.Make<InvisibleOffsetScript>("InvisibleOffset", o => Scene.Set(o, "_zOffset", -1000f));
		ObstacleMovementScript car = null;
		var pool = Scene.Make<DecorPoolScript>("DecorPool", d =>
		{
			var row = Scene.Make<CompositeDecorScript>("CarRow", c =>
			{
				car = Scene.Make<ObstacleMovementScript>("car", m =>
				{
					Scene.Set(m, "_renderer", m.gameObject.AddComponent<MeshRenderer>());
					Scene.Set(m, "_invisibleChecker", m.gameObject.AddComponent<InvisibleCheckerScript>());
					// The car starts with its movement set to BACKWARD.
					Scene.Set(m, "_current", ObstacleMovementScript.MovementDirection.BACKWARD);
				}, c.transform);
				Scene.Set(c, "_objects", new AObjectScript[] { car });
			}, d.transform);
			Scene.Set(d, "_decors", new[] { new DecorPoolScript.ObjectPool { name = "cars", objects = new AObjectScript[] { row } } });
		});
		// The row is placed, checked and despawned twice. Each time, the car must face back along
		// the road (forward.z = -1) for a row placed UP with no rotation.
		for (int i = 0; i < 2; i++)
		{
			Assert.True(pool.SpawnDecor("cars", new Vector3(0, 0, 20), Quaternion.identity, BlockDirection.UP));
			Assert.Equal(-1f, car.transform.forward.z, 3);
			car.Despawn();
		}
	}
}
