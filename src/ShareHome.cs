/*
 * Captures the full screen to Share.png under persistentDataPath and passes that path to the
 * plugin's SharePNG, with ifTimeLine as the second argument. ReadlyShare starts
 * ShareScreenShotShare by name. That coroutine sets the path field first, so the later
 * CloseSharePanel call sends the same path, and then starts the capture. The capture waits for the
 * end of the frame, encodes the pixels as PNG, writes the file and calls CloseSharePanel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShareHome : MonoBehaviour
{
    private string mFilePath = string.Empty;
    public static ShareHome sic;

    /// <summary>
    /// A static choice passed straight through to SharePNG on every share.
    /// </summary>
    public static bool ifTimeLine = true;

    void Awake()
    {
        sic = this;
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void CloseSharePanel()
    {
        Plugin_Miririo.Instance.SharePNG(mFilePath,ifTimeLine);
    }
    private IEnumerator ShareScreenShotShare()
    {
        mFilePath = Application.persistentDataPath + "/Share.png";
        StartCoroutine(CaptureByRect(new Rect(0, 0, Screen.width, Screen.height), mFilePath));
        yield return new WaitForSeconds(.01f);
    }
    private IEnumerator CaptureByRect(Rect mRect, string mFilePath)
    {
        System.IO.FileInfo info = new System.IO.FileInfo(mFilePath);
        // ReadPixels has to run after rendering completes for the frame; before that, it would
        // read an unfinished image.
        yield return new WaitForEndOfFrame();

        Texture2D mTexture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, false);
        mTexture.ReadPixels(mRect, 0, 0);
        mTexture.Apply();
        byte[] bytes = mTexture.EncodeToPNG();
        Destroy(mTexture);
        System.IO.File.WriteAllBytes(mFilePath, bytes);

        Debug.Log("路径:" + mFilePath);
        while (!info.Exists)
        {
            yield return new WaitForSeconds(.1f);
        }
        CloseSharePanel();
    }
    public void ReadlyShare()
    {
        StartCoroutine("ShareScreenShotShare");
    }
}
