// Tests of the end of a run: game over and continue, ads, results, free gift,
// and the rules they rest on. RunRig builds the gameplay scene's objects that these jobs join.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The gameplay scene's ball, glue table, HUD, end-of-game panels, result view and ads.</summary>
sealed class RunRig
{
	/// <summary>
	/// The rig's parts are public fields so tests can read their private fields through Scene.Get
	/// and call their methods directly.
	/// </summary>
	public MagnetoScript Magneto;
	public Collider Ball;
	public MagnetTableScript Table;
	public HudScript Hud;
	public EndGameScript End;
	public ContinueUIScript Continue;
	public SmallContinueScript SmallContinue;
	public ResultScript Result;
	public PopupScript Gift, CoinsPopup;
	public CoinsPanelScript Coins;
	public AdScript Ad;
	/// <summary>
	/// Counts SmallContinueScript.OnGameContinueSkipped events raised after this rig was built. The
	/// tests read it to see whether a run went on to results instead of continuing.
	/// </summary>
	public int Skipped;

	/// <summary>
	/// Builds a glue-table level with one spawn group and no spawn points. The constructor gives
	/// the table three of these.
	/// </summary>
	static SphereLevel Level()
	{
		var group = Rig.Set(new SpawnGroup(), "_spawnPoints", new List<SpawnPointScript>());
		return Rig.Set(new SphereLevel(), "_groups", new List<SpawnGroup> { group });
	}

	/// <summary>
	/// Makes an animated popup with a Slider child in its _slider field, then runs the caller's
	/// extra setup. Continue, SmallContinue and both coin popups are built through this.
	/// </summary>
	static T Popup<T>(string name, Action<T> setup = null) where T : Component
	{
		return Scene.Make<T>(name, p => { Rig.Animated(p); Scene.Set(p, "_slider", Scene.Part<Slider>("Slider", p.transform)); setup?.Invoke(p); });
	}

	public RunRig()
	{
		Rig.Common();
		Hud = Scene.Make<HudScript>("Hud", h => { Rig.Animated(h); Rig.Set(h, "_bestScore", Rig.Text(h, "Best"), "_currentScore", Rig.Text(h, "Score"),
			"_screenshotScore", Rig.Text(h, "Shot"), "_coins", Rig.Text(h, "Coins")); });
		// Makes two size levels. The first keeps its defaults and the second sets _magnetoSize to
		// 2.
		var size = Rig.Set(new MagnetoSize(), "_levels", new[] { new MagnetoSize.SizeLevel(), Rig.Set(new MagnetoSize.SizeLevel(), "_magnetoSize", 2f) });
		Magneto = Scene.Make<MagnetoScript>("Magneto", m =>
		{
			// The ball starts at x 3, so PayingCoinsContinuesTheRun can see a continue bring it
			// back to x 0.
			m.transform.position = new Vector3(3, 0, 20);
			var shield = Scene.Part<MeshRenderer>("Shield", m.transform);
			shield.gameObject.AddComponent<Animator>();
			Rig.Set(m, "_size", size, "_shield", shield, "_shieldParticles", Scene.Part<ParticleSystem>("ShieldFx", m.transform),
				"_magnet", Scene.Part<MeshRenderer>("Magnet", m.transform), "_magnetParticles", Scene.Part<ParticleSystem>("MagnetFx", m.transform));
			m.gameObject.AddComponent<PositionAfterContinueScript>();
		});
		var bridge = Scene.Make<BlockScript>("Bridge", b => b.transform.position = new Vector3(0, 0, 500));
		// The bridge block, 500 units ahead on z, can only exist after the ball. So the link from
		// PositionAfterContinueScript to it is set here, outside the ball's setup.
		Scene.Set(Magneto.GetComponent<PositionAfterContinueScript>(), "_bridge", bridge);
		// The ball's collider is a child of Magneto. Hit passes it to an obstacle's OnTriggerEnter
		// as the other collider.
		Ball = Scene.Part<SphereCollider>("Ball", Magneto.transform);
		Ball.gameObject.AddComponent<CollisionScript>();
		// The view carries the glue table and is parented to Magneto by the last argument.
		// Magneto's _view points back to it on the next line.
		Table = Scene.Make<MagnetTableScript>("View", t =>
		{
			Rig.Set(t, "_levels", new[] { Level(), Level(), Level() }, "_suckTime", 0.1f);
			t.gameObject.AddComponent<CharacterMagnetoReplace>();
			Scene.Set(t.GetComponent<CharacterMagnetoReplace>(), "_defaultAvatar", Rig.Child(t, "DefaultAvatar"));
		}, Magneto.transform);
		Scene.Set(Magneto, "_view", Table.transform);
		Scene.Make<InvisibleOffsetScript>("InvisibleOffset", o => Rig.Set(o, "_zOffset", -1000f, "_xOffset", 1000f));
		Scene.Make<TapTapAnimationScript>("TapTap", t => { Scene.Set(t, "_animator", Rig.Animated(t)); Rig.Text(t, "Text"); });

		// The continue popup shows its price in _coinsText and has a Pay button. The tests read
		// _coinsText to check the price rule.
		Continue = Popup<ContinueUIScript>("Continue", c => Rig.Set(c, "_coinsText", Rig.Text(c, "Price"), "_coinsButton", Scene.Part<Button>("Pay", c.transform),
			"_payCoinsIcon", Scene.Part<Image>("Icon", c.transform), "_payCoinsText", Rig.Text(c, "PayText")));
		SmallContinue = Popup<SmallContinueScript>("SmallContinue", c => Scene.Set(c, "_coinsText", Rig.Text(c, "Price")));
		Gift = Popup<PopupScript>("GiftPopup");
		CoinsPopup = Popup<PopupScript>("CoinsPopup");
		Coins = Scene.Make<CoinsPanelScript>("CoinsPanel", c =>
		{
			var all = Rig.Text(c, "All");
			all.gameObject.AddComponent<RectTransform>();
			Rig.Set(c, "_addCoins", Rig.Text(c, "Add"), "_allCoins", all, "_animator", Rig.Animated(c), "_animator_Camera", Rig.Animator(c, "CameraAnim"),
				"_giftPopup", Gift, "_coinsPopup", CoinsPopup, "_cukierekSpriteRendererContainer", Rig.Child(c, "Candy"), "_canvas", Scene.Part<Canvas>("Canvas", c.transform));
		});
		// Wires the end-of-game panel to the HUD and to every popup above. Its _url is the time
		// server's /timer, which the gift checks ask.
		End = Scene.Make<EndGameScript>("EndGame", e => Rig.Set(e, "_hud", Hud, "_continue", Continue, "_smallContinue", SmallContinue, "_gift", Gift,
			"_coins", CoinsPopup, "_giftCoins", Coins, "_coinsNum", Rig.Text(e, "CoinsNum"), "_overSetp", Rig.Child(e, "OverStep"),
			"_rank", Rig.Text(e, "Rank"), "_parcent", Rig.Text(e, "Percent"), "_url", ServerStandIn.Url + "/timer"));
		Result = Scene.Make<ResultScript>("Result", r =>
		{
			Rig.Animated(r);
			var background = Scene.Part<Animator>("Background", r.transform).gameObject;
			// Each of these result-view fields gets its own child object named after the field. A
			// test can then fetch it by that name and check activeSelf.
			foreach (string f in new[] { "_light", "_bestScoreSprite", "_highScoreSprite", "_newLogo", "_settingsPanle", "_sharePanle", "_settingPanle",
				"_outButton", "_shareButton", "_shareTimeing", "_shareTimeing_1" })
				Scene.Set(r, f, Rig.Child(r, f));
			// _avatar is the glue table's object, the same one the ball carries.
			Rig.Set(r, "_rolledItems", Rig.Text(r, "Rolled"), "_bestScore", Rig.Text(r, "BestScore"), "_confetti", Scene.Part<ParticleSystem>("Confetti", r.transform),
				"_spriteRendererBackground", background, "_avatarResultContainer", Rig.Child(r, "AvatarContainer").transform,
				"_avatar", Table.gameObject, "_canvas", Scene.Part<Canvas>("Canvas", r.transform));
		});
		Ad = Scene.Make<AdScript>("AdScript", a => Rig.Set(a, "_coinsScript", Coins, "_adCions", Rig.Child(a, "AdCoins"), "_adOver", Rig.Child(a, "AdOver"),
			"_noInter", Rig.Child(a, "NoInter"), "_coinsNum", Rig.Text(a, "CoinsNum")));
		// The event is static, so the counter sees a skip from any SmallContinueScript, not only
		// this rig's.
		SmallContinueScript.OnGameContinueSkipped += () => Skipped++;
		EngineHost.Frame();
	}

	/// <summary>An obstacle on the road ahead; each one glued grows the ball by half a level.</summary>
	public ObstacleScript Obstacle(string name, float size)
	{
		var o = Scene.Make<ObstacleScript>(name, x =>
		{
			x.gameObject.AddComponent<BoxCollider>();
			Rig.Set(x, "_renderer", x.gameObject.AddComponent<MeshRenderer>(), "_size", size, "_typeTag", name, "_addToMagnetoSize", 0.5f);
		});
		// Places the obstacle 5 units ahead of the ball along z.
		o.Respawn(Magneto.transform.position + new Vector3(0, 0, 5), false);
		o.IsEnabled = true;
		return o;
	}

	/// <summary>The ball rolls into the obstacle, as the physics engine reports it.</summary>
	public void Hit(AObstacleScript o) { o.gameObject.SendMessage("OnTriggerEnter", Ball); }

	/// <summary>Starts a run and glues obstacles of the given sizes, waiting until they are stuck on.</summary>
	public void Glue(params float[] sizes)
	{
		Magneto.StartGame();
		Assert.True(Magneto.IsEnabled);
		// Names alternate bench0 and bench1 by i % 2. For example, three sizes give bench0,
		// bench1, bench0.
		for (int i = 0; i < sizes.Length; i++) Hit(Obstacle("bench" + i % 2, sizes[i]));
		// MagnetTableScript.nowScore is static and counts the obstacles stuck on. Gluing takes
		// frames, so the loop waits, within its limit of 60, until the count equals the number
		// hit.
		Assert.True(EngineHost.RunUntil(() => MagnetTableScript.nowScore == sizes.Length, 60));
	}

	/// <summary>A run that glues the obstacles, then ends on a big one; gives that one.</summary>
	public ObstacleScript Run(params float[] sizes)
	{
		Glue(sizes);
		// A size-5 house ends the run. The assertion below checks that the ball is disabled in the
		// same call as the hit.
		var wall = Obstacle("house", 5);
		Hit(wall);
		Assert.False(Magneto.IsEnabled);
		return wall;
	}
}

public class EndOfRunTests
{
	[Fact]
	public void PayingCoinsContinuesTheRun()
	{
		Scene.Reset();
		var rig = new RunRig();
		GameStateSingleton.Instance.TotalCoins = 100;
		// Five glued meets the offer's minimum. 17 is the same price the theory below expects for
		// a score of 5: 10 + floor(0.6 * 5^1.1 * 2) = 10 + floor(7.05).
		var house = rig.Run(1, 1, 1, 1, 1);

		Assert.True(rig.Continue.gameObject.activeSelf);
		Assert.Equal("17", ((Text)Scene.Get(rig.Continue, "_coinsText")).text);
		rig.Continue.PayCoins();
		EngineHost.Frames(200);

		// 100 − 17 = 83, so the price was taken once.
		Assert.Equal(83, GameStateSingleton.Instance.TotalCoins);
		Assert.True(rig.Magneto.IsEnabled);
		// After the continue, the house that ended the run is hidden and the ball is back at x 0.
		Assert.False(house.GetComponent<MeshRenderer>().enabled);
		Assert.Equal(0f, rig.Magneto.transform.position.x);
		Assert.Equal(0, rig.Skipped);
	}

	/// <summary>
	/// Rows, traced: 4 glued gets no offer. 5 glued with 100 coins gets Continue at 17. 10 coins
	/// against 42 still get Continue while an ad is loaded. With no ad, 300 coins against 200 get
	/// SmallContinue. With no ad, 5 coins against 10 + floor(1.2 * 10^1.1) = 25 get nothing.
	/// </summary>
	[Theory] // rule: the continue offer needs 5 glued; price 10 + floor(0.6 * score^1.1 * 2); too few coins or time out skip to results
	[InlineData(4, 4, 100, true, null, null)]
	[InlineData(5, 5, 100, true, "Continue", "17")]
	[InlineData(5, 20, 10, true, "Continue", "42")]
	[InlineData(9, 100, 300, false, "SmallContinue", "200")]
	[InlineData(5, 10, 5, false, null, null)]
	public void ContinueOfferFollowsGluedCountAndCoins(int glued, int score, int coins, bool adLoaded, string offer, string price)
	{
		Scene.Reset();
		var rig = new RunRig();
		// Sets the end state directly instead of playing a run: glued count, score, coins and
		// whether an ad is loaded. EndGame is then called.
		MagnetTableScript.nowScore = glued;
		GameStateSingleton.Instance.CurrentScore = score;
		GameStateSingleton.Instance.TotalCoins = coins;
		AdScript.ifLoad = adLoaded;
		rig.End.EndGame(rig.Magneto);
		EngineHost.Frames(40);

		Assert.Equal(offer == "Continue", rig.Continue.gameObject.activeSelf);
		Assert.Equal(offer == "SmallContinue", rig.SmallContinue.gameObject.activeSelf);
		// Without an offer, EndGame itself goes to results with one skip.
		Assert.Equal(offer == null ? 1 : 0, rig.Skipped);
		if (offer == null) return;
		var shown = offer == "Continue" ? rig.Continue : rig.SmallContinue;
		Assert.Equal(price, ((Text)Scene.Get(shown, "_coinsText")).text);
		// With too few coins, paying must fail. With enough, the offer's timer is left to run out
		// over 200 frames. Either way the run ends in one skip and the coins are untouched.
		if (coins < int.Parse(price)) shown.PayCoins();
		else EngineHost.Frames(200);
		Assert.Equal(1, rig.Skipped);
		Assert.Equal(coins, GameStateSingleton.Instance.TotalCoins);
		Assert.False(rig.Magneto.IsEnabled);
	}

	[Fact]
	public void WatchingAVideoContinuesTheRun()
	{
		Scene.Reset();
		var rig = new RunRig();
		PlayerPrefs.SetString("HW", "1");
		rig.Run(1, 1, 1, 1, 1);
		Assert.True(rig.Continue.gameObject.activeSelf);

		// The plugin reports a video ready before the button is pressed. AdsGiveCoinsOrSkip shows
		// that ShowAd makes no ShowVideo call without this.
		EngineHost.UnitySendMessage("Plugin_Miririo", "onVideoAdReady", "1");
		rig.Ad.ShowAd(); // the offer's video button: the ad, and the offer's own continueGame, which stops its timer
		rig.Continue.continueGame();
		// AndroidJavaObject.Calls records the native calls, so this checks that the video was
		// asked for.
		Assert.Contains("ShowVideo()", AndroidJavaObject.Calls);
		EngineHost.UnitySendMessage("AdScript", "ShowRewardedAd", "");
		EngineHost.Frames(200);

		Assert.True(rig.Magneto.IsEnabled);
		Assert.Equal(0, rig.Skipped);
		// The continue by video cost no coins.
		Assert.Equal(0, GameStateSingleton.Instance.TotalCoins);
	}

	[Fact] // the coins ad adds 35; the video for coins doubles the run's coins; no video ready skips to results
	public void AdsGiveCoinsOrSkip()
	{
		Scene.Reset();
		var rig = new RunRig();
		Scene.Make<AdMockScript>("AdMock", m => Scene.Set(m, "_group", m.gameObject.AddComponent<CanvasGroup>())); // initializes Unity Ads
		PlayerPrefs.SetString("HW", "1");
		rig.Magneto.StartGame();
		GameStateSingleton.Instance.TotalCoins = 7; // coins picked up in the run
		// Nothing is glued, so there is no continue offer and the hit goes straight to results
		// with one skip.
		rig.Hit(rig.Obstacle("house", 5));
		Assert.Equal(1, rig.Skipped);

		// No video is ready. The popup's video button and ShowAd together raise two more skips,
		// taking the count from 1 to 3, and make no native video call.
		rig.CoinsPopup.videoShow();
		rig.Ad.ShowAd();
		Assert.Equal(3, rig.Skipped);
		Assert.DoesNotContain("ShowVideo()", AndroidJavaObject.Calls);

		EngineHost.UnitySendMessage("Plugin_Miririo", "onVideoAdReady", "1");
		rig.CoinsPopup.videoShow();
		EngineHost.UnitySendMessage("AdScript", "ShowRewardedAd", "");
		// 7 + 2 × 7 = 21, and _coinsNum shows the 14 added.
		Assert.Equal(21, GameStateSingleton.Instance.TotalCoins);
		Assert.Equal("14", ((Text)Scene.Get(rig.Ad, "_coinsNum")).text);
		Assert.False(rig.Magneto.IsEnabled);

		// ShowRewardedCoinsAd puts 35 in the coins panel. AddCoins, after 60 frames, gives 21 + 35
		// = 56.
		rig.Ad.ShowRewardedCoinsAd();
		Assert.Equal("35", ((Text)Scene.Get(rig.Coins, "_addCoins")).text);
		rig.Coins.AddCoins();
		EngineHost.Frames(60);
		Assert.Equal(56, GameStateSingleton.Instance.TotalCoins);
	}

	[Fact]
	public void ResultsCountTheGluedObstacles()
	{
		Scene.Reset();
		var rig = new RunRig();
		GameStateSingleton.Instance.BestScore = 3;
		var counted = new List<string>();
		// OnScore fires once per counted obstacle with the count and the running total. OnScored
		// fires with the final pair, marked here with a leading =.
		MagnetTableScript.OnScore += (n, total) => counted.Add(n + ":" + total);
		MagnetTableScript.OnScored += (n, total) => counted.Add("=" + n + ":" + total);
		// Sizes 1, 1, 2 and 1.5 give ceil(size × 2.6) = 3, 3, 6, 4, times 1, 2, 3, 4. The running
		// totals are 3, 9, 27, 43.
		rig.Run(1, 1, 2, 1.5f);
		Assert.Equal(1, rig.Skipped);
		EngineHost.RunUntil(() => counted.Count == 5, 100);

		Assert.Equal(new[] { "1:3", "2:9", "3:27", "4:43", "=4:43" }, counted);
		Assert.Equal("4", ((Text)Scene.Get(rig.Result, "_rolledItems")).text);
		// Four glued beats the stored best of 3. So best becomes 4 and the high-score sprite and
		// confetti show.
		Assert.Equal(4, GameStateSingleton.Instance.BestScore);
		Assert.True(((GameObject)Scene.Get(rig.Result, "_highScoreSprite")).activeSelf);
		Assert.True(((ParticleSystem)Scene.Get(rig.Result, "_confetti")).isPlaying);
		// _newLogo is taken before the restart. It shows when the next game starts after a new
		// best, and stays hidden after the one-obstacle run below, which sets none.
		var newLogo = (GameObject)Scene.Get(rig.Result, "_newLogo");
		rig.Magneto.RestartGame();
		EngineHost.Frames(30);
		Assert.True(newLogo.activeSelf);

		rig.Run(1);
		Assert.False(((GameObject)Scene.Get(rig.Result, "_highScoreSprite")).activeSelf);
		EngineHost.Frames(30);
		rig.Magneto.RestartGame();
		EngineHost.Frames(30);
		Assert.False(newLogo.activeSelf);
	}

	[Theory] // rule: total = sum of ceil(size * 2.6) * min(1 + i % 10, 10); Skip gives it at once
	[InlineData(3, 1f)]
	[InlineData(43, 1f, 1f, 2f, 1.5f)]
	[InlineData(168, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f)]
	public void SkippedResultsGiveTheScoreAtOnce(int total, params float[] sizes)
	{
		Scene.Reset();
		var rig = new RunRig();
		string scored = null;
		MagnetTableScript.OnScored += (n, t) => scored = n + ":" + t;
		rig.Glue(sizes);
		rig.Result.Skip();
		Assert.Equal(sizes.Length + ":" + total, scored);
	}

	/// <summary>
	/// Builds a free-gift banner with timer and texts, a button and two animators. The tests read
	/// its animator's Triggers and the button's interactable.
	/// </summary>
	static FreeGiftBannerScript Banner()
	{
		return Scene.Make<FreeGiftBannerScript>("Banner", b => Rig.Set(b, "_timer", Rig.Text(b, "Timer"), "_greeGiftText", Rig.Text(b, "FreeGift"),
			"_getNowText", Rig.Text(b, "GetNow"), "_button", Scene.Part<Button>("Button", b.transform), "_animator", Rig.Animated(b), "_mainPanelAnimator", Rig.Animator(b, "Main")));
	}

	[Fact]
	public void FreeGiftEveryTwelveHours()
	{
		Scene.Reset();
		var rig = new RunRig();
		var banner = Banner();
		GameStateSingleton.Instance.TotalCoins = 5;
		// Blocks until one request to the time server's /timer has finished, before CheckGift asks
		// the same URL.
		var warm = new WWW(ServerStandIn.Url + "/timer");
		while (!warm.isDone) System.Threading.Thread.Sleep(5);
		rig.End.CheckGift();
		// The first check opens the gift popup with a show trigger.
		Assert.True(EngineHost.RunUntil(() => rig.Gift.gameObject.activeSelf, 30));
		Assert.Contains("show", rig.Gift.GetComponent<Animator>().Triggers);

		// Taking the gift gives 5 + 10 = 15 coins. It also stores LASTCHECKKEY as Unix seconds
		// from within the last minute.
		rig.Coins.InitAnimation();
		rig.Coins.SetGiftPanel();
		rig.Coins.AddCoins();
		Assert.True(EngineHost.RunUntil(() => PlayerPrefs.HasKey(EndGameScript.LASTCHECKKEY), 30));
		EngineHost.Frames(60);
		Assert.Equal(15, GameStateSingleton.Instance.TotalCoins);
		double now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		Assert.InRange(double.Parse(PlayerPrefs.GetString(EndGameScript.LASTCHECKKEY)), now - 60, now);

		// A second check right after is inside the 12 hours. It gives no second show trigger, and
		// the run skips to results instead.
		rig.Coins.Skip();
		int skipped = rig.Skipped;
		rig.End.CheckGift();
		Assert.True(EngineHost.RunUntil(() => rig.Skipped > skipped, 30));
		Assert.Single(rig.Gift.GetComponent<Animator>().Triggers, "show");

		// The banner counts down from 12 hours, so a minute or so after the check it reads 11:58
		// or 11:59. Its button is locked.
		Assert.Matches("^11:5[89]:[0-5][0-9]$", ((Text)Scene.Get(banner, "_timer")).text);
		Assert.False(((Button)Scene.Get(banner, "_button")).interactable);
		// The banner stays hidden for four restarts and shows on the fifth.
		for (int game = 1; game <= 5; game++)
		{
			Assert.Empty(banner.GetComponent<Animator>().Triggers);
			rig.Magneto.RestartGame();
		}
		Assert.Equal(new[] { "show" }, banner.GetComponent<Animator>().Triggers);
	}

	[Fact] // offline, a gift popup closed by the prize machine stops its timer, so it closes once
	public void AnOfflineGiftPopupClosesOnce()
	{
		Scene.Reset();
		var rig = new RunRig();
		int closed = 0;
		PopupScript.OnPopupClosed += () => closed++;
		// The network is reported unreachable only for this popup. The finally block restores LAN
		// reachability for later tests.
		Application.internetReachability = NetworkReachability.NotReachable;
		try
		{
			rig.Gift.gameObject.SetActive(true);
			rig.Gift.Show();
			EngineHost.Frames(30);
			rig.Gift.HideGiftPopup();
			EngineHost.Frames(300);
		}
		finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
		// 300 frames leave room for a second close, and exactly one is counted.
		Assert.Equal(1, closed);
	}

	/// <summary>A banner on the gameplay scene, the last gift check stored that many hours ago, once the time server has answered.</summary>
	static FreeGiftBannerScript BannerAfterTimeCheck(double hoursSinceCheck, string timeServer)
	{
		Scene.Reset();
		// For example, 13 hours stores now − 46800 seconds as a decimal string.
		PlayerPrefs.SetString(EndGameScript.LASTCHECKKEY, (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - hoursSinceCheck * 3600).ToString());
		int checks = 0;
		// OnCheckDiff fires when the time check ends, whether it succeeded or not; the port-1 case
		// below depends on that. The helper waits for the first one.
		EndGameScript.OnCheckDiff += (succeed, left) => checks++;
		var banner = Banner();
		// Only _url is set. Once active, this EndGameScript checks the time on its own, which the
		// wait below relies on.
		Scene.Make<EndGameScript>("EndGame", e => Scene.Set(e, "_url", timeServer));
		Assert.True(EngineHost.RunUntil(() => checks == 1, 60));
		return banner;
	}

	[Fact] // the banner counts down from the time server's answer
	public void TheGiftBannerShowsTheTimeLeftFromTheServer()
	{
		// 13 hours is past the 12-hour wait: the banner shows, its button is usable and the timer
		// is hidden.
		var banner = BannerAfterTimeCheck(13, ServerStandIn.Url + "/timer");
		Assert.Equal(new[] { "show" }, banner.GetComponent<Animator>().Triggers);
		Assert.True(((Button)Scene.Get(banner, "_button")).interactable);
		Assert.False(((Text)Scene.Get(banner, "_timer")).enabled);

		// One hour ago leaves 11 hours, shown as 11:00:00 or a few seconds under.
		banner = BannerAfterTimeCheck(1, ServerStandIn.Url + "/timer");
		Assert.Equal(new[] { "show" }, banner.GetComponent<Animator>().Triggers);
		Assert.Matches("^(11:00:00|10:59:5[0-9])$", ((Text)Scene.Get(banner, "_timer")).text);

		// Port 1 on the local host cannot be reached. The check fails and the banner is not shown.
		banner = BannerAfterTimeCheck(13, "http://127.0.0.1:1/timer");
		EngineHost.Frames(5);
		Assert.Empty(banner.GetComponent<Animator>().Triggers);
	}
}
