/*
 * Rules of a run, tested one class at a time. These are the ball's growth through size levels,
 * trees cleared away from cars, a score-windowed obstacle pool, vector rotation, steering after
 * turns, remembering taken obstacles per run and per player, and an inverted mesh collider.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RunRulesTests
{
	[Theory]
	[InlineData(new[] { 1f }, 5.5f)]
	[InlineData(new[] { 2f }, 6f)]
	[InlineData(new[] { 3f }, 6f)]
	[InlineData(new[] { 2f, 0.5f }, 6.5f)]
	[InlineData(new[] { 2f, 1f, 4f }, 7f)]
	public void TheBallGrowsThroughItsSizeLevels(float[] points, float size)
	{
		Scene.Reset();
		var magneto = new MagnetoSize();
		// Three levels, from size 5 up to 7. The data below traces them: 1 point moves halfway
		// through the first level (5.5), and 2 points reach 6. A single 3 still stops at 6, so one
		// call's surplus does not carry over. 2 then 0.5 gives 6.5. 2, 1, 4 ends at 7, since the
		// last level takes no points.
		Scene.Set(magneto, "_levels", new[] { GameplayScene.Level(5, 2), GameplayScene.Level(6, 1), GameplayScene.Level(7, 0) });
		foreach (float p in points) magneto.AddPoints(p);
		Assert.Equal(size, magneto.Size, 3);
		// Reset puts the size back to the first level, 5.
		magneto.Reset();
		Assert.Equal(5f, magneto.Size);
	}

	[Theory]
	[InlineData(false, false, 1f, 0f, 30f, true)]
	[InlineData(false, false, 1f, 30f, 0f, false)]
	[InlineData(false, true, 1f, 30f, 0f, true)]
	[InlineData(true, false, 2f, 0f, 30f, true)]
	[InlineData(true, false, 1f, 0f, 30f, false)]
	public void TreesAreKeptAwayFromCars(bool carFirst, bool carAcross, float treeSize, float x, float z, bool treeCleared)
	{
		Scene.Reset();
		var avoider = new SpawnAvoider();
		ObstacleScript car = GameplayScene.Obstacle("car", 3);
		if (carAcross) car.transform.rotation = Quaternion.Euler(0, 90, 0);
		ObstacleScript tree = GameplayScene.Obstacle("drzewo", treeSize, at: new Vector3(x, 0, z));
		if (carFirst) avoider.InspectSpawnedItem(car, "car");
		avoider.InspectSpawnedItem(tree, "drzewo");
		if (!carFirst) avoider.InspectSpawnedItem(car, "car");
		// A cleared tree has its renderer turned off, and the car must always stay visible.
		Assert.Equal(treeCleared, !tree.GetComponent<MeshRenderer>().enabled);
		Assert.True(car.GetComponent<MeshRenderer>().enabled);
	}

	[Fact]
	public void APoolGivesOnlyObstaclesMeantForTheScore()
	{
		Scene.Reset();
		ObstacleScript Window(int min, int max)
		{
			ObstacleScript o = GameplayScene.Obstacle("o", 1);
			o.minPointsToSpawn = min;
			o.maxPointsToSpawn = max;
			return o;
		}
		// Score windows: 0–5, 10–20 and 30–9999. Each obstacle sits in the pool once.
		ObstacleScript early = Window(0, 5), middle = Window(10, 20), late = Window(30, 9999);
		var pool = new ObjectPool<AObstacleScript>(new List<AObstacleScript> { early, middle, late });
		Assert.Same(middle, pool.GetObject(12));
		// 15 fits middle's window, but middle is already out. 7 fits no window at all.
		Assert.Null(pool.GetObject(15));
		Assert.Null(pool.GetObject(7));
		Assert.Same(late, pool.GetObject(100));
		Assert.True(pool.AddObject(middle));
		// Adding middle back succeeds once. A second add of the same object is refused.
		Assert.False(pool.AddObject(middle));
		// Both ends of a window count: 20 gives middle, and 0 gives early. The next 0 finds early
		// already out.
		Assert.Same(middle, pool.GetObject(20));
		Assert.Same(early, pool.GetObject(0));
		Assert.Null(pool.GetObject(0));
	}

	/// <summary>
	/// Positive degrees turn anticlockwise. (1,0) by 90 gives (0,1), and (-0.5,1) by -90 gives
	/// (1,0.5).
	/// </summary>
	[Theory]
	[InlineData(1f, 0f, 90f, 0f, 1f)]
	[InlineData(0f, 1f, 90f, -1f, 0f)]
	[InlineData(-0.5f, 1f, -90f, 1f, 0.5f)]
	public void RotateTurnsAVectorAnticlockwiseByDegrees(float x, float y, float degrees, float rx, float ry)
	{
		Scene.Reset();
		Vector2 r = Helper.Rotate(new Vector2(x, y), degrees);
		Assert.Equal(rx, r.x, 4);
		Assert.Equal(ry, r.y, 4);
	}

	[Theory]
	[InlineData(new[] { BlockDirection.LEFT }, -1f, -0.707f, -1f, 0.707f)]
	[InlineData(new[] { BlockDirection.RIGHT }, 1f, 0.707f, 1f, -0.707f)]
	[InlineData(new[] { BlockDirection.LEFT, BlockDirection.UP }, -0.707f, 1f, 0.707f, 1f)]
	[InlineData(new[] { BlockDirection.RIGHT, BlockDirection.UP }, -0.707f, 1f, 0.707f, 1f)]
	public void TurnsRotateBothSteeringDirections(BlockDirection[] turns, float lx, float ly, float rx, float ry)
	{
		Scene.Reset();
		SimpleMovementScript movement = Scene.Make<SimpleMovementScript>();
		// Raises the pre-start event, which the steering handles before any turn is applied.
		MagnetoScript.OnPreStart(null);
		foreach (BlockDirection d in turns)
			DirectionBlockScript.OnDirectionBlockTriggered(Scene.Make<DirectionBlockScript>("Turn", t => Scene.Set(t, "_direction", d)));
		Assert.Equal(lx, movement.LeftDirection.x, 3);
		Assert.Equal(ly, movement.LeftDirection.y, 3);
		Assert.Equal(rx, movement.RightDirection.x, 3);
		Assert.Equal(ry, movement.RightDirection.y, 3);
		// Each turn flips the movement direction. An odd number of turns leaves it RIGHT, an even
		// number LEFT.
		Assert.Equal(turns.Length % 2 == 1 ? SimpleMovementScript.Direction.RIGHT : SimpleMovementScript.Direction.LEFT, movement.MovementDir);
	}

	[Fact]
	public void TakenObstaclesAreRememberedForTheRunAndForThePlayer()
	{
		Scene.Reset();
		PlayerPrefs.SetString("TencentUserID", "u1");
		var obstacles = new ObstacleManager();
		obstacles.ResetObstacles();
		obstacles.SaveObstacleTakenInfo("dog");
		Assert.True(obstacles.IsObstacleTaken("dog"));
		Assert.False(obstacles.IsObstacleTaken("cat"));
		// The saved key is the current user id followed by "obstacle_taken_" and the obstacle
		// name.
		Assert.Equal(1, PlayerPrefs.GetInt("u1obstacle_taken_dog"));
		// A reset forgets what was taken this run, but the saved pref stays.
		obstacles.ResetObstacles();
		Assert.False(obstacles.IsObstacleTaken("dog"));
		Assert.True(obstacles.IsObstacleInPrefs("dog"));
		// With another user id, the same obstacle is no longer found in prefs.
		PlayerPrefs.SetString("TencentUserID", "u2");
		Assert.False(obstacles.IsObstacleInPrefs("dog"));
	}

	[Fact]
	public void AnInvertedMeshColliderTakesTheMeshTurnedInsideOut()
	{
		Scene.Reset();
		var dome = Scene.Make<AddInvertedMeshCollider>("Dome", a => a.gameObject.AddComponent<MeshFilter>().mesh.triangles = new[] { 0, 1, 2 });
		dome.CreateInvertedMeshCollider();
		// The triangle's indices come back reversed, which flips its winding.
		Assert.Equal(new[] { 2, 1, 0 }, dome.GetComponent<MeshFilter>().mesh.triangles);
		Assert.NotNull(dome.GetComponent<MeshCollider>());
	}
}
