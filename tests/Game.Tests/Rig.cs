// Test helper: small builders for the objects and parts the game's scenes hold.
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>Objects every scene of the game holds: the sound controller and the Android/server plugins.</summary>
static class Rig
{
	static readonly string[] Sounds = { "buy", "candyAnimation", "candyCounter", "coinHit", "countDown", "crash", "earnCoins", "highScore",
		"machine", "magnetHit", "obstacleHit", "play", "scoreCounter", "select", "shieldHit", "slideUp", "turn", "magnetRay", "shieldRay" };

	public static T Set<T>(T target, params object[] fieldsAndValues)
	{
		for (int i = 0; i < fieldsAndValues.Length; i += 2) Scene.Set(target, (string)fieldsAndValues[i], fieldsAndValues[i + 1]);
		return target;
	}

	public static Text Text(Component owner, string name) { return Scene.Part<Text>(name, owner.transform); }
	public static GameObject Child(Component owner, string name) { return Scene.Part<Transform>(name, owner.transform).gameObject; }
	public static Animator Animated(Component c) { return c.gameObject.AddComponent<Animator>(); }
	public static Animator Animator(Component owner, string name) { return Scene.Part<Animator>(name, owner.transform); }

	public static SFXControllerScript Sound()
	{
		return Scene.Make<SFXControllerScript>("SFX", s => Set(s,
			"_audioSource", s.GetComponent<AudioSource>(),
			"_bonusAudioSource", Scene.Part<AudioSource>("Bonus", s.transform),
			"_mainTitle", Scene.Part<AudioSource>("MainTitle", s.transform),
			"_mainMixer", new AudioMixer(),
			"_items", Sounds.Select(k => new SFXControllerScript.AudioKeyValue { key = k, value = new AudioClip() }).ToArray()));
	}

	/// <summary>Sound, a camera, and the plugins the loading scene leaves behind (addresses on the stand-in; settings loaded only when online).</summary>
	public static void Common(bool online = false)
	{
		Sound();
		Scene.Make<Server_Miririo>("Server_Miririo", s => { ServerStandIn.PointAtStandIn(s); s.OffLineMode = !online; });
		Scene.Make<Plugin_Miririo>("Plugin_Miririo");
		new GameObject("Camera").AddComponent<Camera>();
	}
}
