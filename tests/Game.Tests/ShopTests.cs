// Tests of getting avatars: the prize machine, the characters screen, the paid avatar,
// and AvatarManager's rules.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The characters scene: avatars on a rotator, the activation panel, the purchaser and IAPpay.</summary>
sealed class ShopRig
{
	/// <summary>
	/// The activation panel and its name and price texts, read by the tests.
	/// </summary>
	public CharacterActivation Panel;
	public Text Name, Price;
	/// <summary>
	/// The rotator's children in creation order: chicken, lion, tiger and the magic ball.
	/// </summary>
	public Transform[] Avatars;

	/// <summary>
	/// Takes arguments in pairs, prefab name then avatar name. An odd count would read past the
	/// end.
	/// </summary>
	public static AvatarData Data(params string[] prefabsAndNames)
	{
		var list = new List<AvatarData.AvatarStruct>();
		for (int i = 0; i < prefabsAndNames.Length; i += 2)
		{
			// Boxed so Rig.Set writes into the struct that is added, not into a copy.
			object a = new AvatarData.AvatarStruct();
			Rig.Set(a, "_avatarPrefabName", prefabsAndNames[i], "_avatarName", prefabsAndNames[i + 1]);
			list.Add((AvatarData.AvatarStruct)a);
		}
		return Rig.Set(new AvatarData(), "_avatars", list);
	}

	public ShopRig(bool online = false)
	{
		Rig.Common(online);
		Scene.Make<IAPpay>("IAPpay");
		var data = Data("kurczak", "chicken", "lion", "lion", "tiger", "tiger", "magic", "magic ball");
		// The selector looks from the main camera.
		var selector = Scene.Make<SelectorScript>("Selector", s => Scene.Set(s, "_camera", Camera.main.transform));
		var scroller = Scene.Make<CharactersScroller>("Rotator", s =>
		{
			s.Relocate = true;
			foreach (var a in data.Avatars)
			{
				// Each avatar is a child of the rotator with a textured renderer, a tap handler
				// and an audio source.
				var r = Scene.Part<MeshRenderer>(a.AvatarPrefab, s.transform);
				r.material.mainTexture = new Texture2D(4, 4);
				r.gameObject.AddComponent<TapAvatarScript>();
				r.gameObject.AddComponent<AudioSource>();
			}
			Panel = s.gameObject.AddComponent<CharacterActivation>();
			Panel.BuyButton = Scene.Part<Button>("Buy");
			Panel.SelectButton = Scene.Part<Button>("Select");
			Panel.Roseta = Scene.Part<Animator>("Roseta");
			Panel.LoaderVigniete = Scene.Part<RectTransform>("Loader");
			Rig.Set(Panel, "_coloredShader", Shader.Find("Colored"), "_grayscaleShader", Shader.Find("Grayscale"), "_selector", selector,
				"_avatar", data, "_name", Name = Scene.Part<Text>("Name"), "_price", Price = Scene.Part<Text>("Price"),
				"_purchaser", Scene.Part<PurchaserScript>("Purchaser"));
		});
		Avatars = scroller.transform.Cast<Transform>().ToArray();
		// 30 frames let the rotator settle on the first avatar.
		EngineHost.Frames(30);
	}

	/// <summary>Drags the finger up (or down) by about one avatar's step, then lets it snap.</summary>
	public void Drag(int steps)
	{
		EngineHost.PressMouse(new Vector3(500, 500, 0));
		EngineHost.Frames(2);
		// Each step moves the finger 2400 pixels up, or down for negative steps. The release is
		// followed by 60 frames so it can snap.
		Input.mousePosition = new Vector3(500, 500 + steps * 2400, 0);
		EngineHost.Frames(2);
		EngineHost.ReleaseMouse();
		EngineHost.Frames(60);
	}

	public void Tap(int avatar)
	{
		// Sends both messages, as a real tap would.
		Avatars[avatar].gameObject.SendMessage("OnMouseDown");
		Avatars[avatar].gameObject.SendMessage("OnMouseUp");
	}

	/// <summary>
	/// Owned avatars use the colored shader and others the grayscale one.
	/// </summary>
	public bool Colored(int avatar) { return Avatars[avatar].GetComponent<MeshRenderer>().material.shader.name == "Colored"; }
}

public class ShopTests
{
	[Fact]
	public void BuyingAnAvatarWithCoins()
	{
		Scene.Reset();
		var shop = new ShopRig();
		GameStateSingleton.Instance.TotalCoins = 250;
		// The first avatar is owned, so Select is shown.
		Assert.Equal("帅 鸡 球", shop.Name.text);
		Assert.True(shop.Panel.SelectButton.gameObject.activeSelf);

		shop.Drag(1);
		Assert.Equal(shop.Avatars[1], shop.Panel.CurrentSelectedAvatar);
		Assert.Equal("酷 狮 球", shop.Name.text);
		// The lion costs 200. It shows Buy and is still gray.
		Assert.Equal("金币*200", shop.Price.text);
		Assert.True(shop.Panel.BuyButton.gameObject.activeSelf);
		Assert.False(shop.Colored(1));
		shop.Tap(1);
		// Tapping buys it: 250 - 200 = 50 coins left. It turns colored and Select replaces Buy.
		Assert.Equal(50, GameStateSingleton.Instance.TotalCoins);
		Assert.True(GameStateSingleton.Instance.IsAvatarBought("lion"));
		Assert.True(shop.Colored(1));
		Assert.True(shop.Panel.SelectButton.gameObject.activeSelf);

		shop.Drag(1);
		Assert.Equal("萌 虎 球", shop.Name.text);
		shop.Tap(2);
		// 50 coins are too few for the tiger, so nothing is spent and it stays unbought.
		Assert.Equal(50, GameStateSingleton.Instance.TotalCoins);
		Assert.False(GameStateSingleton.Instance.IsAvatarBought("tiger"));
		Assert.True(shop.Panel.BuyButton.gameObject.activeSelf);

		shop.Drag(-1);
		shop.Tap(1);
		Assert.Equal("lion", GameStateSingleton.Instance.GetCurrentAvatar());
		// Tapping an owned avatar makes it current, and the gameplay scene is asked for within 200
		// frames.
		Assert.True(EngineHost.RunUntil(() => EngineHost.ScenesRequested.Contains("gameplay"), 200));
	}

	[Fact]
	public void BuyingThePaidAvatar()
	{
		Scene.Reset();
		var shop = new ShopRig(online: true);
		// Waits for the settings request to finish before the paid avatar shows its price.
		Assert.True(EngineHost.RunUntil(() => Server_Miririo.ServerProgress == 100));
		// Dragging back from the first avatar wraps around to the last one, the magic ball.
		shop.Drag(-1);
		Assert.Equal("魔 法 球", shop.Name.text);
		Assert.Equal("￥6.00", shop.Price.text);

		// The purchase goes to the Java plugin. Until it reports back, the avatar stays unbought
		// and the result text reports failure.
		shop.Tap(3);
		Assert.Contains("purchaseProduct(008,008,0,1,魔法球,6,True)", AndroidJavaObject.Calls);
		Assert.Equal("失败购买魔法球", DebugCanvas.resultstring);
		Assert.False(GameStateSingleton.Instance.IsAvatarBought("magic"));
		Assert.True(shop.Panel.BuyButton.gameObject.activeSelf);

		// The plugin's success message marks the player as paying, unlocks the avatar and colors
		// it.
		EngineHost.UnitySendMessage("Plugin_Miririo", "BuySuccess", "");
		Assert.Equal(1, PlayerPrefs.GetInt("PaiedUser"));
		Assert.True(GameStateSingleton.Instance.IsAvatarBought("magic"));
		Assert.True(shop.Colored(3));
		Assert.True(shop.Panel.SelectButton.gameObject.activeSelf);

		// Dragging forward from the last avatar wraps around to the first.
		shop.Drag(1);
		Assert.Equal("帅 鸡 球", shop.Name.text);
		// After the plugin's NotPay message, a further drag leaves the first avatar shown.
		EngineHost.UnitySendMessage("Plugin_Miririo", "NotPay", "");
		shop.Drag(1);
		Assert.Equal("帅 鸡 球", shop.Name.text);
	}

	[Fact]
	public void PrizeMachineGivesARandomAvatar()
	{
		Scene.Reset();
		Rig.Common();
		string[] names = { "ladybug", "lion", "seal", "unicorn", "sun" }, shown = { "瓢 虫 球", "酷 狮 球", "海 豹 球", "独 角 兽 球", "太 阳" };
		// 36 avatars, "ball0" to "ball35", whose names repeat the five above in turn.
		var data = ShopRig.Data(Enumerable.Range(0, 36).SelectMany(i => new[] { "ball" + i, names[i % 5] }).ToArray());
		var prize = Scene.Make<PrizePanelAvatar>("Prize", p =>
		{
			var ball = Scene.Make<RandomBallColorScript>("Ball", b => { b.gameObject.AddComponent<MeshRenderer>(); Scene.Set(b, "_randomColors", new[] { Color.red }); });
			Rig.Set(p, "_coins", Rig.Text(p, "Coins"), "_avatarName", Rig.Text(p, "Name"), "_animator", Rig.Animated(p), "_animator_Camera", Rig.Animator(p, "Camera"),
				"_giftPopup", Scene.Make<PopupScript>("Gift", g => Rig.Animated(g)), "_attachAvatar", Rig.Child(p, "Attach").transform, "_data", data,
				"_ballColor", ball, "_maszynaSpriteRendererContainer", Rig.Child(p, "Machine"), "_canvas", Scene.Part<Canvas>("Canvas", p.transform));
		});
		GameStateSingleton.Instance.TotalCoins = 250;
		prize.InitAnimation();
		prize.TurnOnMachine();
		// A second turn-on while the machine runs charges nothing: only 100 is taken, leaving 150.
		prize.TurnOnMachine();
		Assert.Equal(150, GameStateSingleton.Instance.TotalCoins);
		prize.SetAvatar();

		string avatar = GameStateSingleton.Instance.GetCurrentAvatar();
		Assert.StartsWith("ball", avatar);
		Assert.True(GameStateSingleton.Instance.IsAvatarBought(avatar));
		// The name shown comes from the winning index: for example ball7 gives shown[7 % 5], the
		// lion.
		Assert.Equal(shown[int.Parse(avatar.Substring(4)) % 5], ((Text)Scene.Get(prize, "_avatarName")).text);

		prize.Skip();
		GameStateSingleton.Instance.TotalCoins = 99;
		// With 99 coins, less than one spin's 100, the machine takes nothing.
		prize.TurnOnMachine();
		Assert.Equal(99, GameStateSingleton.Instance.TotalCoins);
	}

	[Fact] // AvatarManager rule: the default avatar is owned; the current avatar changes only to a bought one
	public void OnlyBoughtAvatarsBecomeCurrent()
	{
		Scene.Reset();
		var state = GameStateSingleton.Instance;
		Assert.Equal("kurczak", state.GetCurrentAvatar());
		Assert.True(state.IsAvatarBought("kurczak"));
		Assert.False(state.SetCurrentAvatar("lion"));
		Assert.Equal("kurczak", state.GetCurrentAvatar());
		state.UnlockAvatar("lion");
		Assert.True(state.SetCurrentAvatar("lion"));
		Assert.Equal("lion", state.GetCurrentAvatar());
		// Purchases are kept per user id. Another player owns only the default avatar and has it
		// as current.
		PlayerPrefs.SetString("TencentUserID", "player2");
		Assert.False(state.IsAvatarBought("lion"));
		Assert.Equal("kurczak", state.GetCurrentAvatar());
	}
}
