// Test helper: builds the gameplay scene's objects as the scene would (each object inactive, its
// serialized fields set, then activated), only the parts the run's jobs need: the ball (MagnetoScript,
// SimpleMovementScript, its view with MagnetTableScript and spawn points, its collider with
// CollisionScript), HUD, tap-tap text, tutorial, camera, best-distance marker, sound, input and, when
// asked, the road (BlockPoolScript, blocks with spawners, DecorPoolScript's pools).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

class GameplayScene
{
	public MagnetoScript Magneto;
	public SimpleMovementScript Movement;
	public Collider Ball;
	public GluedPoolScript Glued;
	public HudScript Hud;
	public Text ScoreText, CoinsText, BestText;
	public TapTapAnimationScript TapTap;
	public Text TapTapText;
	public TutorialScript Tutorial;
	public CameraScript Camera;
	public BestScoreScript Marker;
	public MeshRenderer MarkerRenderer;
	public BlockPoolScript Road;
	public List<BlockScript> Blocks = new List<BlockScript>();
	public DirectionBlockScript[] Turns;
	public List<AObjectScript> Obstacles = new List<AObjectScript>(), CoinPool = new List<AObjectScript>(), Buildings = new List<AObjectScript>();

	/// <summary>
	/// View is the ball's view transform, read from Magneto once built. The camera follows it and
	/// Bonus places ahead of it.
	/// </summary>
	public Transform View { get { return Magneto.View; } }

	/// <summary>
	/// Makes services, sound, input and the best-score marker first. The glued pool comes before
	/// Magneto because the glue table's _pool refers to it. HUD, tap-tap, tutorial and camera
	/// follow, and the road only when road is true.
	/// </summary>
	public static GameplayScene Build(bool road = false)
	{
		var s = new GameplayScene();
		Scene.Make<Server_Miririo>("Server_Miririo");
		Scene.Make<Plugin_Miririo>("Plugin_Miririo");
		Rig.Sound();
		Scene.Make<InputScript>("Input");
		// The marker's one line renderer is kept in MarkerRenderer as it is assigned.
		s.Marker = Scene.Make<BestScoreScript>("BestScore", b =>
			Scene.Set(b, "_renderers", new[] { s.MarkerRenderer = Scene.Part<MeshRenderer>("Line", b.transform) }));

		s.Glued = Scene.Make<GluedPoolScript>("GluedPool", g =>
		{
			// Makes three glued czlowiek objects under the pool. ToArray creates them once here,
			// since Select alone would remake them on every enumeration.
			var glued = Enumerable.Range(0, 3).Select(i =>
			{
				var r = Scene.Part<MeshRenderer>("glued_czlowiek", g.transform);
				var o = r.gameObject.AddComponent<GluedObjectScript>();
				Scene.Set(o, "_renderer", r);
				Scene.Set(o, "_subtypeTag", "czlowiek");
				return o;
			}).ToArray();
			// The pool's name matches each object's _subtypeTag.
			Scene.Set(g, "_objects", new[] { new GluedPoolScript.ObjectPool { name = "czlowiek", objects = glued } });
		});

		s.Magneto = Scene.Make<MagnetoScript>("Magneto", m =>
		{
			// The movement script sits on Magneto itself. The shield, magnet, particles and
			// collider are children of View.
			s.Movement = m.gameObject.AddComponent<SimpleMovementScript>();
			Transform view = Scene.Part<Transform>("View", m.transform);
			Scene.Set(m, "_view", view);
			var size = new MagnetoSize();
			// Three levels with sizes 5, 6 and 7. The first two need 1 point to the next, the last
			// 0.
			Scene.Set(size, "_levels", new[] { Level(5, 1), Level(6, 1), Level(7, 0) });
			Scene.Set(m, "_size", size);
			var shield = Scene.Part<MeshRenderer>("Shield", view);
			shield.gameObject.AddComponent<Animator>();
			shield.enabled = false;
			Scene.Set(m, "_shield", shield);
			Scene.Set(m, "_shieldParticles", Scene.Part<ParticleSystem>("ShieldParticles", view));
			Scene.Set(m, "_magnet", Scene.Part<MeshRenderer>("Magnet", view));
			Scene.Set(m, "_magnetParticles", Scene.Part<ParticleSystem>("MagnetParticles", view));
			s.Ball = Scene.Part<SphereCollider>("Collider", view);
			s.Ball.gameObject.AddComponent<CollisionScript>();

			// The glue table sits on View with one level. That level's one group has three spawn
			// points under View, made at once by ToList.
			var table = view.gameObject.AddComponent<MagnetTableScript>();
			var group = new SpawnGroup();
			Scene.Set(group, "_spawnPoints", Enumerable.Range(0, 3).Select(i => Scene.Part<SpawnPointScript>("SpawnPoint", view)).ToList());
			var level = new SphereLevel();
			Scene.Set(level, "_groups", new List<SpawnGroup> { group });
			Scene.Set(table, "_levels", new[] { level });
			Scene.Set(table, "_pool", s.Glued);
			Scene.Set(table, "_suckTime", 0.5f);

			// The invisible offset is a child of Magneto here, with z −10 and x 10.
			var offset = Scene.Part<InvisibleOffsetScript>("InvisibleOffset", m.transform);
			Scene.Set(offset, "_zOffset", -10f);
			Scene.Set(offset, "_xOffset", 10f);
		});

		s.Hud = Scene.Make<HudScript>("Hud", h =>
		{
			h.gameObject.AddComponent<Animator>();
			Scene.Set(h, "_bestScore", s.BestText = Scene.Part<Text>("BestScore", h.transform));
			Scene.Set(h, "_currentScore", s.ScoreText = Scene.Part<Text>("CurrentScore", h.transform));
			Scene.Set(h, "_screenshotScore", Scene.Part<Text>("ScreenshotScore", h.transform));
			Scene.Set(h, "_coins", s.CoinsText = Scene.Part<Text>("Coins", h.transform));
		});
		s.TapTap = Scene.Make<TapTapAnimationScript>("TapTap", t =>
		{
			Scene.Set(t, "_animator", t.gameObject.AddComponent<Animator>());
			s.TapTapText = Scene.Part<Text>("Text", t.transform);
		});
		s.Tutorial = Scene.Make<TutorialScript>("Tutorial", t =>
		{
			Scene.Set(t, "_animator", t.gameObject.AddComponent<Animator>());
			Scene.Set(t, "_group", t.gameObject.AddComponent<CanvasGroup>());
			Scene.Set(t, "_tutorialPanels", new[] { Scene.Part<RectTransform>("Panel1", t.transform), Scene.Part<RectTransform>("Panel2", t.transform) });
		});
		s.Camera = Scene.Make<CameraScript>("Main Camera", c =>
		{
			c.gameObject.AddComponent<Camera>();
			// The camera follows View, and its focus and position offsets are three zero vectors
			// each.
			Scene.Set(c, "_follow", s.View);
			Scene.Set(c, "_focusOffsets", new Vector2[3]);
			Scene.Set(c, "_positionOffsets", new Vector2[3]);
		});
		if (road) s.BuildRoad();
		return s;
	}

	/// <summary>
	/// Builds a size level from the ball's size and the points needed to reach the next level.
	/// </summary>
	public static MagnetoSize.SizeLevel Level(float size, float points)
	{
		var l = new MagnetoSize.SizeLevel();
		Scene.Set(l, "_magnetoSize", size);
		Scene.Set(l, "_pointsToNextLevel", points);
		return l;
	}

	/// <summary>
	/// Makes the decor pool first so each block's _pool can point at it. Then come 12 blocks, an UP
	/// and a LEFT turn, and the block pool that lays them out from z −10.
	/// </summary>
	void BuildRoad()
	{
		var decor = Scene.Make<DecorPoolScript>("DecorPool", d =>
		{
			Obstacles.AddRange(Pooled<ObstacleScript>(d.transform, 4));
			CoinPool.AddRange(Pooled<CoinScript>(d.transform, 4));
			Buildings.AddRange(Pooled<BuildingScript>(d.transform, 3));
			// The pool names are the ones the spawners ask for: czlowiek and coin on the road,
			// building beside it.
			Scene.Set(d, "_decors", new[]
			{
				new DecorPoolScript.ObjectPool { name = "czlowiek", objects = Obstacles.ToArray() },
				new DecorPoolScript.ObjectPool { name = "coin", objects = CoinPool.ToArray() },
				new DecorPoolScript.ObjectPool { name = "building", objects = Buildings.ToArray() },
			});
		});
		for (int i = 0; i < 12; i++)
			Blocks.Add(Scene.Make<BlockScript>("Block", b =>
			{
				Scene.Set(b, "_renderer", Sized(b.gameObject.AddComponent<MeshRenderer>()));
				Scene.Set(b, "_pool", decor);
				var roadSpawner = b.gameObject.AddComponent<RoadSpawnerScript>();
				Scene.Set(roadSpawner, "_namePool", new[] { "czlowiek", "coin" });
				Scene.Set(roadSpawner, "_spawnChancePercent", 1f);
				// Each block has one 2×2 spawn area of type LEFT_TOP.
				Scene.Set(roadSpawner, "Areas", new[] { new RoadSpawnerScript.SpawnAreas { _spawnArea = new Vector2(2, 2), _type = SpawnAreaType.LEFT_TOP } });
				var buildings = b.gameObject.AddComponent<BuildingSpawnerScript>();
				Scene.Set(buildings, "_namePool", new[] { "building" });
				Scene.Set(buildings, "_spawnChancePercent", 1f);
				Scene.Set(buildings, "_leftSpawnPoint", Scene.Part<Transform>("Left", b.transform));
				Scene.Set(buildings, "_rightSpawnPoint", Scene.Part<Transform>("Right", b.transform));
			}));
		Turns = new[] { BlockDirection.UP, BlockDirection.LEFT }.Select(dir => Scene.Make<DirectionBlockScript>("Turn", t =>
		{
			Scene.Set(t, "_renderer", Sized(t.gameObject.AddComponent<MeshRenderer>()));
			Scene.Set(t, "_direction", dir);
		})).ToArray();
		Road = Scene.Make<BlockPoolScript>("BlockPool", p =>
		{
			Scene.Set(p, "_blocks", Blocks);
			Scene.Set(p, "_directionBlocks", Turns);
			Scene.Set(p, "_firstSpawnPoint", new Vector3(0, 0, -10));
		});
	}

	/// <summary>
	/// Gives every block and turn bounds of 6×1×6 around the origin. These renderers have no mesh
	/// to size them.
	/// </summary>
	static MeshRenderer Sized(MeshRenderer r)
	{
		r.bounds = new Bounds(Vector3.zero, new Vector3(6, 1, 6));
		return r;
	}

	/// <summary>
	/// Makes count objects of type T under pool, each on its own renderer with a box collider and
	/// _renderer set. ToList creates them now, so the objects a caller adds to a pool are the ones
	/// created here.
	/// </summary>
	public static IEnumerable<AObjectScript> Pooled<T>(Transform pool, int count) where T : AObjectScript
	{
		return Enumerable.Range(0, count).Select(i =>
		{
			var r = Scene.Part<MeshRenderer>(typeof(T).Name, pool);
			r.gameObject.AddComponent<BoxCollider>();
			T o = r.gameObject.AddComponent<T>();
			Scene.Set(o, "_renderer", r);
			return (AObjectScript)o;
		}).ToList();
	}

	/// <summary>Starts a run as the start button and the tap-tap animation's event do (tutorial already seen).</summary>
	public void StartRun()
	{
		Magneto.StartGame();
		TapTap.InitCountDownNextTime();
	}

	/// <summary>Holds the screen for one frame and lets it go, as a tap.</summary>
	public static void Tap()
	{
		// The press lasts two frames before release. One more frame lets the release be seen.
		EngineHost.PressMouse(Vector3.zero);
		EngineHost.Frames(2);
		EngineHost.ReleaseMouse();
		EngineHost.Frame();
	}

	/// <summary>Delivers a contact with the ball's collider, as the physics engine would.</summary>
	public void Hit(Component obj)
	{
		// SendMessage calls OnTriggerEnter on every script of the object, with the ball's collider
		// as the argument.
		obj.gameObject.SendMessage("OnTriggerEnter", Ball);
	}

	/// <summary>An obstacle on the road, as its pool leaves it when placed.</summary>
	public static ObstacleScript Obstacle(string type, float size, float addToSize = 0.05f, Vector3 at = default(Vector3))
	{
		// Places the obstacle at the origin unless at is given. IsEnabled is set inside the setup,
		// before the object is activated.
		return Scene.Make<ObstacleScript>(type, o =>
		{
			o.transform.position = at;
			Scene.Set(o, "_renderer", o.gameObject.AddComponent<MeshRenderer>());
			o.gameObject.AddComponent<BoxCollider>();
			Scene.Set(o, "_size", size);
			Scene.Set(o, "_addToMagnetoSize", addToSize);
			Scene.Set(o, "_typeTag", type);
			o.IsEnabled = true;
		});
	}

	/// <summary>A bonus placed on the road ahead of the ball from its DecorPoolScript pool, as the road spawner places it.</summary>
	public T Bonus<T>(System.Action<T> setup = null) where T : ABonusScript
	{
		// The bonus is made as a child of its own pool inside the pool's setup, so _decors lists
		// it before the pool is activated. SpawnDecor must then place it 5 units ahead of View.
		T bonus = null;
		var pool = Scene.Make<DecorPoolScript>("BonusPool", d =>
		{
			bonus = Scene.Make<T>(typeof(T).Name, b =>
			{
				Scene.Set(b, "_renderer", b.gameObject.AddComponent<MeshRenderer>());
				b.gameObject.AddComponent<BoxCollider>();
				b.gameObject.AddComponent<Animator>();
				setup?.Invoke(b);
			}, d.transform);
			Scene.Set(d, "_decors", new[] { new DecorPoolScript.ObjectPool { name = "bonus", objects = new AObjectScript[] { bonus } } });
		});
		Xunit.Assert.True(pool.SpawnDecor("bonus", View.position + new Vector3(0, 0, 5), Quaternion.identity, BlockDirection.UP));
		return bonus;
	}
}
