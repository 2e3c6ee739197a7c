/*
 * Captures what a dedicated camera sees, with a dedicated canvas shown, writes it as a PNG to
 * persistent storage and can pass it to ShareScript.ShareImage. MakeScreenshot starts the capture
 * coroutine. The save and share-panel flags decide whether the file is written and whether it is
 * shared. Share_Start and NoShow swap the settings object for a share icon for one second while
 * sharing starts.
 */
using System.Collections;
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class ScreenshotScript : MonoBehaviour {

    [SerializeField] Camera _cameraToScreen;
    [SerializeField] GameObject _screenshotCanvas;
    [SerializeField] bool _saveScreenshow;
    [SerializeField] bool _sharePanel = true;
    [SerializeField] GameObject _shareIcon;
    [SerializeField] GameObject _setting;

    public bool SharePanel
    {
        get { return _sharePanel; }
        set { _sharePanel = value; }
    }

	public bool SaveScreenshow
	{
		get { return _saveScreenshow; }
		set { _saveScreenshow = value; }
	}

    /// <summary>
    /// The camera and canvas stay hidden except during the capture frame.
    /// </summary>
    void Awake()
    {
        _cameraToScreen.gameObject.SetActive(false);
        _screenshotCanvas.SetActive(false);
    }

    public void MakeScreenshot()
    {
        SFXControllerScript.Instance.Play("play");
        StartCoroutine(SaveScreenshot_RenderToTexAsynch());
    }

    IEnumerator SaveScreenshot_RenderToTexAsynch()
    {
        _screenshotCanvas.SetActive(true);
        _cameraToScreen.gameObject.SetActive(true);

        // Waits until the current frame has rendered, so the camera and canvas enabled just above
        // are drawn.
        yield return new WaitForEndOfFrame();

        RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
        Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

        _cameraToScreen.targetTexture = rt;
        _cameraToScreen.Render();
        // ReadPixels copies from the active render texture, so it must be set before the read.
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        // Both references are cleared before Destroy, so neither the camera nor the active slot is
        // left pointing at the freed texture.
        _cameraToScreen.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);

        _cameraToScreen.gameObject.SetActive(false);
        _screenshotCanvas.SetActive(false);

		yield return null;

		if (_saveScreenshow || _sharePanel)
		{
			// The file name is the same each time, so every capture overwrites the previous one.
			string path = Application.persistentDataPath + "/screen.png";
			byte[] bytes = screenShot.EncodeToPNG();
			File.WriteAllBytes(path, bytes);
			if (_sharePanel)
			{
                ShareScript.ShareImage(path);
			}
		}
		Destroy(screenShot);
    }

	public void ifTimeLineT()
	{
		ShareHome.ifTimeLine = true;
	}
	public void ifTimeLineF()
	{
		ShareHome.ifTimeLine = false;
	}

    public void Share_Start()
	{
        if (Plugin_Miririo.fix == "1"||Plugin_Miririo.fix=="2")
        {
            ShareHome.sic.ReadlyShare();
            return;
        }
        else
        {
            _shareIcon.SetActive(true);
            ShareHome.sic.ReadlyShare();
            ResultScript.rs.Shareing();
            _setting.SetActive(false);
            // NoShow is invoked by name, so renaming it breaks this without a compile error; it
            // restores the settings object after one second.
            Invoke("NoShow", 1.0f);
        }
	}

    public void NoShow()
    {
        _shareIcon.SetActive(false);
        _setting.SetActive(true);
    }
}
