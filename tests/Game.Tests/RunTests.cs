/*
 * End-to-end tests of a run on the full gameplay scene. They cover the tutorial start, tapping,
 * rolling up or crashing into obstacles, the shield, speedo and magnet bonuses, coins, turns, the
 * best-distance marker, and the current avatar's look. Running() gives a scene already rolling
 * with the tutorial marked as seen. Each test then hits objects with s.Hit and lets frames pass.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests
{
	static GameplayScene Running()
	{
		Scene.Reset();
		GameStateSingleton.Instance.WasTutorialShowed = true;
		var s = GameplayScene.Build();
		EngineHost.Frames(15);
		s.StartRun();
		return s;
	}

	[Fact]
	public void AFirstRunStartsWithTheTutorialAndRollsAtTheSpeedOfItsSize()
	{
		Scene.Reset();
		GameStateSingleton.Instance.TotalCoins = 7;
		GameStateSingleton.Instance.CurrentScore = 3;
		var s = GameplayScene.Build();
		((MagnetoSize)Scene.Get(s.Magneto, "_size")).AddPoints(0.5f);
		EngineHost.Frame();
		Assert.Equal(0, GameStateSingleton.Instance.CurrentScore);
		Assert.Equal(5f, s.Magneto.CurrentSize);
		Assert.True(s.Hud.gameObject.activeSelf);
		Assert.Equal("7", s.CoinsText.text);
		Assert.Equal("0", s.ScoreText.text);

		s.Magneto.StartGame();
		Assert.True(s.Magneto.IsEnabled);
		Assert.True(s.Tutorial.gameObject.activeSelf);
		// Speed follows the size: 3 * log2(5 - 1) = 3 * 2 = 6.
		Assert.Equal(3 * Mathf.Log(5 - 1, 2), s.Movement.CurrentSpeed, 3);
		Vector3 p = s.View.position;
		EngineHost.Frames(30);
		// During the tutorial, 30 frames carry the view 6 straight along z, with x unchanged.
		Assert.Equal(p.z + 6, s.View.position.z, 2);
		Assert.Equal(p.x, s.View.position.x, 3);

		// One tap is not enough. Only after the second tap is the tutorial marked as seen, the
		// camera offset started and steering set to RIGHT, so x grows.
		s.Tutorial.OnTap();
		EngineHost.Frames(35);
		Assert.False(GameStateSingleton.Instance.WasTutorialShowed);
		s.Tutorial.OnTap();
		EngineHost.Frames(35);
		Assert.True(GameStateSingleton.Instance.WasTutorialShowed);
		Assert.NotNull(Scene.Get(s.Camera, "_offsetCoroutine"));
		Assert.Equal(SimpleMovementScript.Direction.RIGHT, s.Movement.MovementDir);
		p = s.View.position;
		EngineHost.Frame();
		Assert.True(s.View.position.x > p.x);
	}

	[Fact]
	public void TappingSwapsTheDirectionOnlyWhileTheBallIsEnabled()
	{
		Scene.Reset();
		GameStateSingleton.Instance.WasTutorialShowed = true;
		var s = GameplayScene.Build();
		EngineHost.Frame();
		int changes = 0;
		SimpleMovementScript.OnDirectionChanged += m => changes++;
		s.Magneto.StartGame();
		Assert.Equal("点 击 屏 幕", s.TapTapText.text);
		// A tap before the countdown changes nothing.
		GameplayScene.Tap();
		Assert.Equal(0, changes);

		// Starting the countdown raises one direction change. From then on each tap flips the
		// direction.
		s.TapTap.InitCountDownNextTime();
		Assert.Equal(1, changes);
		var dir = s.Movement.MovementDir;
		GameplayScene.Tap();
		Assert.Equal(2, changes);
		Assert.NotEqual(dir, s.Movement.MovementDir);
	}

	[Fact]
	public void SmallObstaclesAreRolledUpAndABigOneEndsTheRun()
	{
		var s = Running();
		// A size-1 obstacle worth 0.5 points: the score goes to 1 and the size to 5.5. The speed
		// becomes 3 * log2(5.5 - 1) = 3 * log2(4.5).
		ObstacleScript small = GameplayScene.Obstacle("czlowiek", 1, 0.5f);
		s.Hit(small);
		Assert.Equal(1, GameStateSingleton.Instance.CurrentScore);
		Assert.Equal(5.5f, s.Magneto.CurrentSize, 3);
		Assert.Equal("1", s.ScoreText.text);
		Assert.Equal(3 * Mathf.Log(4.5f, 2), s.Movement.CurrentSpeed, 3);
		Assert.True(GameStateSingleton.Instance.IsObstacleInPrefs("czlowiek"));
		// After 20 frames the obstacle is hidden and glued onto the ball as a single child under
		// the view.
		EngineHost.Frames(20);
		Assert.False(small.GetComponent<MeshRenderer>().enabled);
		Assert.Single(s.View.GetComponentsInChildren<GluedObjectScript>());

		// A size-9 car is too big to roll up: the ball stops, the speed drops to 0, and the best
		// text shows the score of 1.
		s.Hit(GameplayScene.Obstacle("car", 9));
		Assert.False(s.Magneto.IsEnabled);
		Assert.Equal(0f, s.Movement.CurrentSpeed);
		Assert.Equal("最好成绩 1", s.BestText.text);
	}

	[Fact] // an obstacle still on its way onto the ball when the results show is put on the table once
	public void AnObstacleStillPulledInWhenResultsShowIsPutOnTheTableOnce()
	{
		var s = Running();
		s.Hit(GameplayScene.Obstacle("czlowiek", 1));
		s.Hit(GameplayScene.Obstacle("car", 9));
		// Skipping the results while the first obstacle is still being pulled in must still leave
		// just one glued copy after 20 frames.
		ResultScript.OnSkipShow();
		EngineHost.Frames(20);
		Assert.Single(s.View.GetComponentsInChildren<GluedObjectScript>());
	}

	[Fact] // a shield saves one big hit
	public void AShieldSavesOneBigHit()
	{
		var s = Running();
		s.Hit(s.Bonus<ShieldScript>());
		ObstacleScript big = GameplayScene.Obstacle("car", 9);
		// With the shield, the big car is hidden and the ball keeps going. The car gives no score.
		s.Hit(big);
		Assert.True(s.Magneto.IsEnabled);
		Assert.False(big.GetComponent<MeshRenderer>().enabled);
		Assert.Equal(0, GameStateSingleton.Instance.CurrentScore);

		// The shield is used up by the first hit, so the next big car ends the run.
		EngineHost.Frames(5);
		s.Hit(GameplayScene.Obstacle("car", 9));
		Assert.False(s.Magneto.IsEnabled);
	}

	[Fact] // a shield not hit ends after its time, and the road may place a bonus again
	public void AShieldRunsOutAfterItsTime()
	{
		var s = Running();
		s.Hit(s.Bonus<ShieldScript>());
		// After 170 frames with no hit, the shield has run out. The bonus flag is clear again, and
		// a big car ends the run.
		EngineHost.Frames(170);
		Assert.False(ABonusScript.gBonusRespawned);
		s.Hit(GameplayScene.Obstacle("car", 9));
		Assert.False(s.Magneto.IsEnabled);
	}

	[Fact]
	public void ATurnTurnsMovementCameraAndDistanceAndAWallEndsTheRun()
	{
		var s = Running();
		EngineHost.Frames(15);
		var turn = Scene.Make<DirectionBlockScript>("Turn", t =>
		{
			t.transform.position = new Vector3(0, 0, 20);
			Scene.Set(t, "_direction", BlockDirection.LEFT);
			Scene.Set(t, "_renderer", t.gameObject.AddComponent<MeshRenderer>());
			// The turn gets two triggers: entering it turns the camera, and the direction trigger
			// turns the steering.
			Scene.Set(Scene.Part<BoxCollider>("Enter", t.transform).gameObject.AddComponent<EnterTriggerScript>(), "_block", t);
			Scene.Set(Scene.Part<BoxCollider>("Trigger", t.transform).gameObject.AddComponent<DirectionTriggerScript>(), "_block", t);
		});
		s.Hit(turn.GetComponentInChildren<EnterTriggerScript>());
		Assert.Equal(BlockDirection.LEFT, Scene.Get(s.Camera, "_movementDirection"));
		s.Hit(turn.GetComponentInChildren<DirectionTriggerScript>());
		// After a LEFT turn, both steering directions point along -x.
		Assert.Equal(-1f, s.Movement.LeftDirection.x, 3);
		Assert.Equal(-1f, s.Movement.RightDirection.x, 3);

		float d0 = GameStateSingleton.Instance.CurrentDistance;
		GameplayScene.Tap();
		float x0 = s.View.position.x;
		EngineHost.Frames(45);
		float x1 = s.View.position.x;
		// 45 frames after the tap, the view has moved more than 4 toward -x.
		Assert.True(x1 < x0 - 4);
		// Distance keeps counting along the new heading. With x1 negative, d0 - x1 adds the
		// distance gone along -x, within 0.5.
		Assert.InRange(GameStateSingleton.Instance.CurrentDistance, d0 - x1 - 0.5f, d0 - x1 + 0.5f);

		s.Hit(Scene.Make<TurnColliderScript>("TurnCollider"));
		Assert.False(s.Magneto.IsEnabled);
	}

	[Fact]
	public void ACoinCountsAndASpeedoRunsByItselfForItsTime()
	{
		Scene.Reset();
		GameStateSingleton.Instance.TotalCoins = 4;
		GameStateSingleton.Instance.WasTutorialShowed = true;
		var s = GameplayScene.Build();
		EngineHost.Frame();
		s.StartRun();
		CoinScript coin = s.Bonus<CoinScript>();
		s.Hit(coin);
		Assert.Equal(5, GameStateSingleton.Instance.TotalCoins);
		Assert.Equal("5", s.CoinsText.text);
		Assert.False(coin.GetComponent<MeshRenderer>().enabled);

		int ended = 0;
		SpeedoScript.OnSpeedoEnd += sp => ended++;
		// A speedo set to 2 s. While it lasts, a tap keeps the direction and a big car does not
		// stop the ball.
		s.Hit(s.Bonus<SpeedoScript>(b => Scene.Set(b, "_speedoTime", 2f)));
		var dir = s.Movement.MovementDir;
		GameplayScene.Tap();
		Assert.Equal(dir, s.Movement.MovementDir);
		s.Hit(GameplayScene.Obstacle("car", 9));
		float z = s.View.position.z;
		// It has not ended at 50 frames but has by 60, and the view has gone more than 10 further.
		// Afterwards a tap steers again.
		EngineHost.Frames(50);
		Assert.Equal(0, ended);
		EngineHost.Frames(10);
		Assert.True(s.View.position.z > z + 10);
		Assert.Equal(1, ended);
		GameplayScene.Tap();
		Assert.NotEqual(dir, s.Movement.MovementDir);
	}

	[Fact] // the magnet pulls for its time
	public void AMagnetPullsSmallObstaclesForItsTime()
	{
		Scene.Reset();
		GameStateSingleton.Instance.WasTutorialShowed = true;
		var s = GameplayScene.Build();
		ObstacleScript near = GameplayScene.Obstacle("czlowiek", 1, at: new Vector3(0, 0, 40));
		Scene.Set(near.gameObject.AddComponent<ObjectMagnetScript>(), "_object", near);
		EngineHost.Frame();
		s.StartRun();
		// Puts the obstacle 5 ahead of the ball just before the magnet is taken.
		near.transform.position = s.View.position + new Vector3(0, 0, 5);
		// A magnet set to 4 s.
		s.Hit(s.Bonus<MagnetScript>(b => Scene.Set(b, "_magnetTime", 4f)));
		EngineHost.Frames(75);
		Vector3 p = near.transform.position;
		EngineHost.Frames(15);
		// Still inside the magnet's time, the obstacle keeps moving between frames and stays
		// within 7 of the ball. The bonus flag is set.
		Assert.NotEqual(p, near.transform.position);
		Assert.InRange(Vector3.Distance(near.transform.position, s.View.position), 0, 7);
		Assert.True(ABonusScript.gBonusRespawned);

		// Once the magnet has ended, the obstacle stays still and the bonus flag is clear.
		EngineHost.Frames(90);
		p = near.transform.position;
		EngineHost.Frames(15);
		Assert.Equal(p, near.transform.position);
		Assert.False(ABonusScript.gBonusRespawned);
	}

	[Fact]
	public void TheBestDistanceIsKeptAndMarkedOnTheNextRun()
	{
		var s = Running();
		EngineHost.Frames(60);
		s.Hit(Scene.Make<BuildingScript>("Wall"));
		float best = GameStateSingleton.Instance.BestDistance;
		// 60 frames at speed 6 give a best distance of about 12.
		Assert.InRange(best, 11f, 13f);
		Assert.False(s.MarkerRenderer.enabled);

		s.Magneto.RestartGame();
		s.StartRun();
		// On the next run the marker is shown, best ahead of the view.
		Assert.True(s.MarkerRenderer.enabled);
		Assert.Equal(s.View.position.z + best, s.Marker.transform.position.z, 2);
		EngineHost.Frames(30);
		// A shorter second run leaves the best distance unchanged.
		s.Hit(Scene.Make<BuildingScript>("Wall"));
		Assert.Equal(best, GameStateSingleton.Instance.BestDistance);
	}

	static T With<T>(T value, params (string field, object v)[] fields)
	{
		// The struct is boxed so reflection writes into a single copy, which is then unboxed.
		// Setting fields on the unboxed value would change only a temporary copy.
		object boxed = value;
		foreach (var (field, v) in fields) Scene.Set(boxed, field, v);
		return (T)boxed;
	}

	[Fact]
	public void TheRunTakesTheLookOfTheCurrentAvatarAndDropsItWhenResultsShow()
	{
		Scene.Reset();
		GameStateSingleton.Instance.UnlockAvatar("dynia");
		GameStateSingleton.Instance.SetCurrentAvatar("dynia");
		var avatars = new AvatarData();
		// One avatar, "dynia", with the ScaryNight effect, the Pig color setup and the Bomb trail.
		// The Pig entry below gives the colors for the HSV road shader.
		Scene.Set(avatars, "_avatars", new System.Collections.Generic.List<AvatarData.AvatarStruct> { With(new AvatarData.AvatarStruct(),
			("_avatarPrefabName", "dynia"), ("_avatarLevelEffect", CharacterEffect.Effect.ScaryNight),
			("_avatarLevelColor", HSVColorCorrection.ColorSetupName.Pig), ("_avatarTrail", CharacterTrailEffect.TrailName.Bomb)) });
		var colors = new ColorHSVData();
		Scene.Set(colors, "_colorHSV", new System.Collections.Generic.List<ColorHSVData.ColorHSVStruct> { With(new ColorHSVData.ColorHSVStruct(),
			("_colorSetupName", HSVColorCorrection.ColorSetupName.Pig), ("_red", new Vector3(180, 1, 1)), ("_green", new Vector3(0, 1, 1)), ("_blue", new Vector3(0, 1, 1))) });
		RenderSettings.fog = true;
		var s = GameplayScene.Build();
		Camera camera = s.Camera.GetComponent<Camera>();
		camera.backgroundColor = Color.white;
		Light sun = Scene.Part<Light>("Sun");
		Light ballLight = Scene.Part<Light>("BallLight", s.View);
		var road = new Material((Shader)null) { name = "road" };
		var materials = new[] { "Road", "Corner", "Bridge" }.Select(n => new CharacterEffect.MaterialsEffect { _materialName = n, _material = new Material((Shader)null) }).ToList();
		Scene.Make<CharacterEffect>("CharacterEffect", c =>
		{
			Scene.Set(c, "_avatar", avatars);
			Scene.Set(c, "_mainCamera", camera);
			Scene.Set(c, "_rain", Scene.Part<ParticleSystem>("Rain", c.transform));
			Scene.Set(c, "_snow", Scene.Part<ParticleSystem>("Snow", c.transform));
			Scene.Set(c, "_lightsOnScene", sun.gameObject);
			Scene.Set(c, "_magnetoLight", ballLight);
			Scene.Set(c, "_screenNoise", Scene.Part<UnityStandardAssets.ImageEffects.NoiseAndScratches>("Noise", c.transform));
			Scene.Set(c, "_materials", materials);
			Scene.Set(c, "_textures", materials.Select(m => new CharacterEffect.TexturesEffect { _textureName = m._materialName, _texture = new Texture2D(4, 4) }).ToList());
		});
		Scene.Make<ChangeMaterials>("ChangeMaterials", c =>
		{
			Scene.Set(c, "_mainLight", sun);
			Scene.Set(c, "_HSVData", colors);
			Scene.Set(c, "_avatarData", avatars);
			Scene.Set(c, "_materials", new System.Collections.Generic.List<Material> { road });
		});
		var trails = new[] { CharacterTrailEffect.TrailName.Standard, CharacterTrailEffect.TrailName.Bomb }.Select(n =>
			With(new CharacterTrailEffect.Trails(), ("name", n), ("prefab", Scene.Part<ParticleSystem>(n.ToString()).gameObject))).ToList();
		Transform rotation = Scene.Part<Transform>("AvatarRotation", s.View);
		var trailEffect = Scene.Make<CharacterTrailEffect>("Trail", t =>
		{
			Scene.Set(t, "_avatarRotation", rotation);
			Scene.Set(t, "_avatar", avatars);
			Scene.Set(t, "_trails", trails);
			Scene.Set(t, "_trailsPool", Scene.Part<Transform>("TrailsPool"));
		}, s.View);
		var look = Scene.Make<CharacterMagnetoReplace>("Avatar", a => Scene.Set(a, "_defaultAvatar", Scene.Part<Transform>("kurczak", a.transform).gameObject), rotation);
		// The first frame applies the current avatar's look.
		EngineHost.Frame();

		// The ScaryNight effect turns off fog and the sun, lights the ball and darkens the
		// background.
		Assert.False(RenderSettings.fog);
		Assert.False(sun.enabled);
		Assert.True(ballLight.enabled);
		Assert.Equal(0.1f, camera.backgroundColor.r, 3);
		// The road material switches to the HSV shader and gets the Pig setup's matrix values.
		Assert.Equal("Custom/HSV Simple", road.shader.name);
		Assert.Equal(0.33f, sun.shadowStrength);
		Assert.Equal(0.299f - 0.701f, road.GetFloat("_RX"), 3);
		Assert.Equal(0.587f + 0.587f, road.GetFloat("_RY"), 3);
		Assert.Equal(1f, road.GetFloat("_GY"), 3);
		Assert.Equal(1f, road.GetFloat("_BZ"), 3);
		// The Bomb trail is moved under the avatar's rotation and starts playing. The avatar model
		// is loaded as a clone next to the default one.
		GameObject bomb = trails[1].TrailPrefab;
		Assert.True(bomb.activeSelf);
		Assert.Equal(rotation, bomb.transform.parent);
		Assert.True(bomb.GetComponent<ParticleSystem>().isPlaying);
		Assert.Equal("Characters/dynia(Clone)", look.transform.GetChild(1).name);

		// Showing the results puts back fog, sun, background, road shader and shadow strength, and
		// turns off the trail.
		ResultScript.OnResultShow();
		Assert.True(RenderSettings.fog);
		Assert.True(sun.enabled);
		Assert.Equal(Color.white, camera.backgroundColor);
		Assert.Equal("Legacy Shaders/Diffuse", road.shader.name);
		Assert.Equal(1f, sun.shadowStrength);
		Assert.False(bomb.activeSelf);
	}
}
