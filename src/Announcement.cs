/*
 * A clickable banner. ReShow downloads an image from a URL, fires animator trigger a1 and puts the
 * image on this object's renderer, and a mouse click is reported through
 * Plugin_Miririo.UploadClick.
 */
using System.Collections;
using UnityEngine;

public class Announcement : MonoBehaviour
{
	public Animator a;

	public static bool isShowInsert;

	private static Announcement sInstance;

	public static int adcont;

	public GameObject png;

	/// <summary>
	/// Finds the scene's Announcement on first use and caches it. If none exists it returns null
	/// and searches again on the next call.
	/// </summary>
	public static Announcement Instance
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = Object.FindObjectOfType<Announcement>();
			}
			return sInstance;
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void ShowAdPNG()
	{
	}

	/// <summary>
	/// Unity calls OnMouseDown only if this object has a collider.
	/// </summary>
	public void OnMouseDown()
	{
		Plugin_Miririo.Instance.UploadClick();
	}

	public void ReShow(string url)
	{
		base.StartCoroutine(this.ShowAd(url));
	}

	/// <summary>
	/// The animation trigger and the texture swap both wait until the download has finished, and
	/// a failed download shows nothing.
	/// </summary>
	private IEnumerator ShowAd(string url)
	{
		WWW www = new WWW(url);
		yield return www;
		if (www.error == null)
		{
			this.a.SetTrigger("a1");
			base.gameObject.GetComponent<Renderer>().material.mainTexture = www.texture;
		}
		www.Dispose();
		yield return null;
	}
}
