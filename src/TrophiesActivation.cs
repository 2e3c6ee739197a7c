/*
 * Plays a sound, grows a vignette over the screen and then loads the gameplay scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TrophiesActivation : MonoBehaviour
{
    public RectTransform LoaderVigniete;

    public void Back()
    {
        SFXControllerScript.Instance.Play("play");
        StartCoroutine(ShowLoaderVigniete(0));
        Plugin_Miririo.Instance.InitBanner();
    }
    IEnumerator ShowLoaderVigniete(int waitForLoad)
    {
        yield return new WaitForSeconds(waitForLoad);

        // Lerping toward 2 only approaches it, so the loop stops at 1.9 to be sure it ends.
        while (LoaderVigniete.localScale.x < 1.9f)
        {
            LoaderVigniete.localScale = Vector3.Lerp(LoaderVigniete.localScale, Vector3.one * 2, Time.deltaTime * 4);
            yield return null;
        }

        SceneManager.LoadScene("gameplay");
    }
}
