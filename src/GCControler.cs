/*
 * Maps achievement enum values to platform achievement ID strings and reports scores, achievement
 * progress and the leaderboard UI through Unity's Social API. The two static dictionaries are
 * filled in Start, so achievement reporting works only after some instance has started. They are
 * shared by all instances, and repeated Start calls simply overwrite the same entries.
 * GCReportAchivement checks that the local user is authenticated, looks up the ID and passes the
 * points to Social.ReportProgress, then logs the callback result. GCReportScore and Leaderboard
 * call Social directly, with no authentication check.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

public class GCControler : MonoBehaviour {
	/// <summary>
	/// Keys for both ID tables; every value listed here gets an entry in each table in Start.
	/// </summary>
	public enum Achivements
	{
		WallHit,
		Shield,
		Magnet,
		RookieDistance,
		AdvanceDistance,
		ExpertDistance,
		LightWeight,
		HeavyWeight,
		SolidWorker,
		Tytan,
		PouchOfGold,
		GoldMiner,
		RichAsKing,
		SlalomGigant,
		NoShield,
		NoMagnet,
		fox,
		ladybug,
		lion,
		seal,
		pig,
		mouse,
		tiger,
		bear,
		unicorn,
		panda,
		kitten,
		puppy,
		koala,
		monkey,
		pitchy,
		tenny,
		volly,
		footy,
		snooky,
		bowly,
		spaldy,
		rock,
		sun,
		earth,
		nut,
		raspberry,
		blueberry,
		praline,
		bomb,
		magical,
		disco,
		watermelon,
		mango,
		lemon,
		apple,
		orange,
		strawberry,
		tomato
	}
	/// <summary>
	/// Static so the static report methods can reach them; both stay empty until Start runs.
	/// </summary>
	static Dictionary<Achivements,string> android = new Dictionary<Achivements,string>();
	static Dictionary<Achivements,string> ios = new Dictionary<Achivements,string>();


	// Use this for initialization
	void Start () {
		// Indexer assignment adds or overwrites, so running Start on several instances or more
		// than once leaves the same 54 entries instead of throwing on a duplicate key.
		android [Achivements.WallHit] = "ANDROID_ACHIEVEMENT_ID_WallHit";
		android [Achivements.Shield] = "ANDROID_ACHIEVEMENT_ID_Shield";
		android [Achivements.Magnet] = "ANDROID_ACHIEVEMENT_ID_Magnet";
		android [Achivements.RookieDistance] = "ANDROID_ACHIEVEMENT_ID_RookieDistance";
		android [Achivements.AdvanceDistance] = "ANDROID_ACHIEVEMENT_ID_AdvanceDistance";
		android [Achivements.ExpertDistance] = "ANDROID_ACHIEVEMENT_ID_ExpertDistance"; 
		android [Achivements.LightWeight] = "ANDROID_ACHIEVEMENT_ID_LightWeight";
		android [Achivements.HeavyWeight] = "ANDROID_ACHIEVEMENT_ID_HeavyWeight";
		android [Achivements.SolidWorker] = "ANDROID_ACHIEVEMENT_ID_SolidWorker";
		android [Achivements.Tytan] = "ANDROID_ACHIEVEMENT_ID_Tytan";
		android [Achivements.PouchOfGold] = "ANDROID_ACHIEVEMENT_ID_PouchOfGold";
		android [Achivements.GoldMiner] = "ANDROID_ACHIEVEMENT_ID_GoldMiner";
		android [Achivements.RichAsKing] = "ANDROID_ACHIEVEMENT_ID_RichAsKing";
		android [Achivements.SlalomGigant] = "ANDROID_ACHIEVEMENT_ID_SlalomGigant";
		android [Achivements.NoShield] = "ANDROID_ACHIEVEMENT_ID_NoShield";
		android [Achivements.NoMagnet] = "ANDROID_ACHIEVEMENT_ID_NoMagnet";
		android [Achivements.fox] = "ANDROID_ACHIEVEMENT_ID_fox";
		android [Achivements.ladybug] = "ANDROID_ACHIEVEMENT_ID_ladybug";
		android [Achivements.lion] = "ANDROID_ACHIEVEMENT_ID_lion";
		android [Achivements.seal] = "ANDROID_ACHIEVEMENT_ID_seal";
		android [Achivements.pig] = "ANDROID_ACHIEVEMENT_ID_pig";
		android [Achivements.mouse] = "ANDROID_ACHIEVEMENT_ID_mouse";
		android [Achivements.tiger] = "ANDROID_ACHIEVEMENT_ID_tiger";
		android [Achivements.bear] = "ANDROID_ACHIEVEMENT_ID_bear";
		android [Achivements.unicorn] = "ANDROID_ACHIEVEMENT_ID_unicorn";
		android [Achivements.panda] = "ANDROID_ACHIEVEMENT_ID_panda";
		android [Achivements.kitten] = "ANDROID_ACHIEVEMENT_ID_kitten";
		android [Achivements.puppy] = "ANDROID_ACHIEVEMENT_ID_puppy";
		android [Achivements.koala] = "ANDROID_ACHIEVEMENT_ID_koala";
		android [Achivements.monkey] = "ANDROID_ACHIEVEMENT_ID_monkey";
		android [Achivements.pitchy] = "ANDROID_ACHIEVEMENT_ID_pitchy";
		android [Achivements.tenny] = "ANDROID_ACHIEVEMENT_ID_tenny";
		android [Achivements.volly] = "ANDROID_ACHIEVEMENT_ID_volly";
		android [Achivements.footy] = "ANDROID_ACHIEVEMENT_ID_footy";
		android [Achivements.snooky] = "ANDROID_ACHIEVEMENT_ID_snooky";
		android [Achivements.bowly] = "ANDROID_ACHIEVEMENT_ID_bowly";
		android [Achivements.spaldy] = "ANDROID_ACHIEVEMENT_ID_spaldy";
		android [Achivements.rock] = "ANDROID_ACHIEVEMENT_ID_rock";
		android [Achivements.sun] = "ANDROID_ACHIEVEMENT_ID_sun";
		android [Achivements.earth] = "ANDROID_ACHIEVEMENT_ID_earth";
		android [Achivements.nut] = "ANDROID_ACHIEVEMENT_ID_nut";
		android [Achivements.raspberry] = "ANDROID_ACHIEVEMENT_ID_raspberry";
		android [Achivements.blueberry] = "ANDROID_ACHIEVEMENT_ID_blueberry";
		android [Achivements.praline] = "ANDROID_ACHIEVEMENT_ID_praline";
		android [Achivements.bomb] = "ANDROID_ACHIEVEMENT_ID_bomb";
		android [Achivements.magical] = "ANDROID_ACHIEVEMENT_ID_magical";
		android [Achivements.disco] = "ANDROID_ACHIEVEMENT_ID_disco";
		android [Achivements.watermelon] = "ANDROID_ACHIEVEMENT_ID_watermelon";
		android [Achivements.mango] = "ANDROID_ACHIEVEMENT_ID_mango";
		android [Achivements.lemon] = "ANDROID_ACHIEVEMENT_ID_lemon";
		android [Achivements.apple] = "ANDROID_ACHIEVEMENT_ID_apple";
		android [Achivements.orange] = "ANDROID_ACHIEVEMENT_ID_orange";
		android [Achivements.strawberry] = "ANDROID_ACHIEVEMENT_ID_strawberry";
		android [Achivements.tomato] = "ANDROID_ACHIEVEMENT_ID_tomato";

		// Uses the same keys as the table above. GCReportAchivement silently skips a value missing
		// from this table. A value present here but missing above makes its lookup throw
		// KeyNotFoundException.
		ios [Achivements.WallHit] = "net.dalladex.rtb.firstWallHit";
		ios [Achivements.Shield] = "net.dalladex.rtb.shiledPower";
		ios [Achivements.Magnet] = "net.dalladex.rtb.magnetPower";
		ios [Achivements.RookieDistance] = "net.dalladex.rtb.rookieDistance";
		ios [Achivements.AdvanceDistance] = "net.dalladex.rtb.advanceDistance";
		ios [Achivements.ExpertDistance] = "net.dalladex.rtb.expertDistance";
		ios [Achivements.LightWeight] = "net.dalladex.rtb.lightWeight";
		ios [Achivements.HeavyWeight] = "net.dalladex.rtb.heavyWeight";
		ios [Achivements.SolidWorker] = "net.dalladex.rtb.solidWorker";
		ios [Achivements.Tytan] = "net.dalladex.rtb.Tytan";
		ios [Achivements.PouchOfGold] = "net.dalladex.rtb.pouchOfGold";
		ios [Achivements.GoldMiner] = "net.dalladex.rtb.goldMiner";
		ios [Achivements.RichAsKing] = "net.dalladex.rtb.richAsKing";
		ios [Achivements.SlalomGigant] = "net.dalladex.rtb.slalomGigant";
		ios [Achivements.NoShield] = "net.dalladex.rtb.noShield";
		ios [Achivements.NoMagnet] = "net.dalladex.rtb.noMagnet";
		ios [Achivements.fox] = "net.dalladex.rtb.fox";
		ios [Achivements.ladybug] = "net.dalladex.rtb.ladybug";
		ios [Achivements.lion] = "net.dalladex.rtb.lion";
		ios [Achivements.seal] = "net.dalladex.rtb.seal";
		ios [Achivements.pig] = "net.dalladex.rtb.pig";
		ios [Achivements.mouse] = "net.dalladex.rtb.mouse";
		ios [Achivements.tiger] = "net.dalladex.rtb.tiger";
		ios [Achivements.bear] = "net.dalladex.rtb.bear";
		ios [Achivements.unicorn] = "net.dalladex.rtb.unicorn";
		ios [Achivements.panda] = "net.dalladex.rtb.panda";
		ios [Achivements.kitten] = "net.dalladex.rtb.kitten";
		ios [Achivements.puppy] = "net.dalladex.rtb.puppy";
		ios [Achivements.koala] = "net.dalladex.rtb.koala";
		ios [Achivements.monkey] = "net.dalladex.rtb.monkey";
		ios [Achivements.pitchy] = "net.dalladex.rtb.pitchy";
		ios [Achivements.tenny] = "net.dalladex.rtb.tenny";
		ios [Achivements.volly] = "net.dalladex.rtb.volly";
		ios [Achivements.footy] = "net.dalladex.rtb.footy";
		ios [Achivements.snooky] = "net.dalladex.rtb.snooky";
		ios [Achivements.bowly] = "net.dalladex.rtb.bowly";
		ios [Achivements.spaldy] = "net.dalladex.rtb.spaldy";
		ios [Achivements.rock] = "net.dalladex.rtb.rock";
		ios [Achivements.sun] = "net.dalladex.rtb.sun";
		ios [Achivements.earth] = "net.dalladex.rtb.earth";
		ios [Achivements.nut] = "net.dalladex.rtb.nut";
		ios [Achivements.raspberry] = "net.dalladex.rtb.raspberry";
		ios [Achivements.blueberry] = "net.dalladex.rtb.blueberry";
		ios [Achivements.praline] = "net.dalladex.rtb.praline";
		ios [Achivements.bomb] = "net.dalladex.rtb.bomb";
		ios [Achivements.magical] = "net.dalladex.rtb.magical";
		ios [Achivements.disco] = "net.dalladex.rtb.disco";
		ios [Achivements.watermelon] = "net.dalladex.rtb.watermelon";
		ios [Achivements.mango] = "net.dalladex.rtb.mango";
		ios [Achivements.lemon] = "net.dalladex.rtb.lemon";
		ios [Achivements.apple] = "net.dalladex.rtb.apple";
		ios [Achivements.orange] = "net.dalladex.rtb.orange";
		ios [Achivements.strawberry] = "net.dalladex.rtb.strawberry";
		ios [Achivements.tomato] = "net.dalladex.rtb.tomato";
	}

	/// <summary>
	/// Plays the "play" sound effect through SFXControllerScript, then asks the active social
	/// platform to show its leaderboard screen.
	/// </summary>
	public void Leaderboard()
	{
		SFXControllerScript.Instance.Play ("play");
		Social.Active.ShowLeaderboardUI ();
	}


	/// <summary>
	/// Sends the score to a fixed leaderboard ID without checking authentication. The result
	/// arrives asynchronously in the callback, which only logs success or failure, so a failed
	/// report is not retried.
	/// </summary>
	public static void GCReportScore(long score)
	{
		Social.ReportScore (score, "ANDROID_LEADERBOARD_ID", result => {
	
			if (result)
				Debug.Log ("Successfully score saved");
			else
				Debug.Log ("Failed to save score");
		});
	}

	public static void GCReportAchivement(Achivements achivementId,int points)
	{
		// When the local user is not signed in, the call returns without reporting or queuing
		// anything, so progress reported before authentication is lost.
		if (Social.localUser.authenticated)
		{
			// Returns quietly for an enum value with no entry, and for every value when Start has
			// not yet filled the tables.
			if (!ios.ContainsKey(achivementId))
				return;

			string ID = android [achivementId];

			// The int points are widened to the double progress argument. The callback only logs,
			// and nothing is retried on failure.
			Social.ReportProgress (ID, points, result => {
				if (result)
					Debug.Log ("Successfully achievement reported");
				else
					Debug.Log ("Failed to report achievement");
			});
		}
	}
}
