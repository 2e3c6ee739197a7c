/// <summary>
/// Sets up the banner at start, and if Plugin_Miririo.yz is "1" or "2" it sends "5" or "6" to
/// TencentResult and then clears yz so the call happens only once. Pressing Escape calls
/// Exit(true), but only while lk is set.
/// </summary>
public class Lk : UnityEngine.MonoBehaviour
{
	public static bool lk;

	private void Start()
	{
		Plugin_Miririo.Instance.InitBanner();
		UnityEngine.Debug.Log("lklklklk");
		if (Plugin_Miririo.yz == "1")
		{
			Plugin_Miririo.Instance.TencentResult("5");
			Plugin_Miririo.yz = string.Empty;
		}
		if (Plugin_Miririo.yz == "2")
		{
			Plugin_Miririo.Instance.TencentResult("6");
			Plugin_Miririo.yz = string.Empty;
		}
	}

	private void Update()
	{
		if (Lk.lk && UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape))
		{
			Plugin_Miririo.Instance.Exit(true);
		}
	}
}
