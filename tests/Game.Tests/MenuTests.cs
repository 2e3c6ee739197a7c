// Tests of the menus around the run: trophies, sound and shadow settings, achievements and
// leaderboard.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// The trophy starts with a Grayscale material and a hidden-or-shown Tick as its first child.
	/// _name holds the type that TrophyScript is expected to match against the glued types.
	/// </summary>
	static TrophyScript Trophy(string type)
	{
		return Scene.Make<TrophyScript>("Trophy_" + type, t =>
		{
			t.gameObject.AddComponent<Image>().material = new Material(Shader.Find("Grayscale"));
			Rig.Child(t, "Tick");
			Scene.Set(t, "_name", type);
		});
	}

	[Fact]
	public void TrophiesTickTheGluedTypes()
	{
		Scene.Reset();
		// After Glue(1) the test expects bench0 to count as glued and lamp not to.
		new RunRig().Glue(1);

		TrophyScript glued = Trophy("bench0"), never = Trophy("lamp");
		// A glued trophy shows Tick and switches to Default UI Material. An unglued one keeps Tick
		// hidden and the Grayscale shader.
		Assert.True(glued.transform.GetChild(0).gameObject.activeSelf);
		Assert.Equal("Default UI Material", glued.GetComponent<Image>().material.name);
		Assert.False(never.transform.GetChild(0).gameObject.activeSelf);
		Assert.Equal("Grayscale", never.GetComponent<Image>().material.shader.name);

		// LoaderVigniete is filled before Back, which is expected to request the gameplay scene
		// within the RunUntil limit of 100.
		var menu = Scene.Make<TrophiesActivation>("Trophies", t => t.LoaderVigniete = Scene.Part<RectTransform>("Loader"));
		menu.Back();
		Assert.True(EngineHost.RunUntil(() => EngineHost.ScenesRequested.Contains("gameplay"), 100));
	}

	[Fact]
	public void SoundAndShadowSettings()
	{
		Scene.Reset();
		Rig.Sound();
		var sources = new AudioSource[3];
		Scene.Make<SoundTurningScript>("SoundTurning", s =>
		{
			// The volumes are 0.8, 0.6 and 0.4. After muting and unmuting, source 2 comes back at
			// 0.6, not 0.4, so restored SFX volumes are expected to follow _audioSFX.
			for (int i = 0; i < 3; i++) (sources[i] = Scene.Part<AudioSource>("Source" + i, s.transform)).volume = 0.8f - i * 0.2f;
			Rig.Set(s, "_audioMainTitle", sources[0], "_audioSFX", sources[1], "_audioSFX2", sources[2]);
		});
		// The tags are how ShadowTurningScript is expected to find these two. The player shadow is
		// handed over as _playerFakeShadow instead.
		var fake = new GameObject("FakeShadow") { tag = "fakeShadow" };
		var coin = new GameObject("CoinShadow") { tag = "coinShadow" };
		var light = Scene.Part<Light>("Light");
		var player = new GameObject("PlayerShadow");
		Scene.Make<ShadowTurningScript>("ShadowTurning", s => Rig.Set(s, "_light", light, "_playerFakeShadow", player));
		var sound = Scene.Make<SoundButtonScript>("Sound", b => Scene.Set(b, "_image", b.gameObject.AddComponent<Image>()));
		var shadow = Scene.Make<ShadowButtonScript>("Shadow", b => Scene.Set(b, "_image", b.gameObject.AddComponent<Image>()));
		EngineHost.Frame();

		// The first toggle of each turns sound off: both settings are stored as 0 and all three
		// volumes drop to 0.
		sound.TriggerMainTitle();
		sound.TriggerSFX();
		Assert.Equal(0, PlayerPrefs.GetInt(SoundButtonScript.SOUND_SETTINGS));
		Assert.Equal(0, PlayerPrefs.GetInt(SoundButtonScript.SOUND_SETTINGS_SFX));
		Assert.Equal(new[] { 0f, 0f, 0f }, new[] { sources[0].volume, sources[1].volume, sources[2].volume });
		sound.TriggerMainTitle();
		sound.TriggerSFX();
		Assert.Equal(1, PlayerPrefs.GetInt(SoundButtonScript.SOUND_SETTINGS));
		Assert.Equal(new[] { 0.8f, 0.6f, 0.6f }, new[] { sources[0].volume, sources[1].volume, sources[2].volume });

		// Shadows cycle through three states. The first Trigger stores 2 with hard shadows and
		// only the coin shadow shown. The second turns light shadows off with all three hidden.
		// The third stores 1 with all three shown.
		shadow.Trigger();
		Assert.Equal(2, PlayerPrefs.GetInt(ShadowButtonScript.SHADOW_SETTINGS));
		Assert.Equal(LightShadows.Hard, light.shadows);
		Assert.Equal((false, true, false), (fake.activeSelf, coin.activeSelf, player.activeSelf));
		shadow.Trigger();
		Assert.Equal(LightShadows.None, light.shadows);
		Assert.Equal((false, false, false), (fake.activeSelf, coin.activeSelf, player.activeSelf));
		shadow.Trigger();
		Assert.Equal(1, PlayerPrefs.GetInt(ShadowButtonScript.SHADOW_SETTINGS));
		Assert.Equal((true, true, true), (fake.activeSelf, coin.activeSelf, player.activeSelf));
	}

	[Fact]
	public void ScoresReachTheSocialStandIn()
	{
		Scene.Reset();
		var rig = new RunRig();
		var gc = Scene.Make<GCControler>("GC");
		Scene.Make<GameCenterManagerScript>("GameCenter");
		// The run is expected to report 2 once to the Android leaderboard id and to show 2 as the
		// best score on the HUD.
		rig.Run(1, 1);
		Assert.Equal(new[] { "ANDROID_LEADERBOARD_ID=2" }, Social.Reports);
		Assert.Equal("最好成绩 2", ((Text)Scene.Get(rig.Hud, "_bestScore")).text);
		// Opening the leaderboard must leave the local user unauthenticated.
		gc.Leaderboard();
		Assert.False(Social.localUser.authenticated);
	}
}
