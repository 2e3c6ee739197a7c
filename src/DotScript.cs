/*
 * Acts as one indicator dot for the tutorial screens. The dot is fully opaque when the current
 * screen index equals its _index, and 30% opaque otherwise. It hides itself when the tutorial
 * finishes.
 */
using UnityEngine;
using UnityEngine.UI;

public class DotScript : MonoBehaviour {

    [SerializeField]
    private int _index;

    [SerializeField]
    private Image _image;

    private void Awake()
    {
        TutorialScript.OnTutorialFinished += Hide;
        TutorialScript.OnTutorialScreen += Select;
        // Selecting screen 0 at start means the first screen's dot is highlighted before any
        // tutorial event arrives.
        Select(0);
    }

    private void OnDestroy()
    {
        TutorialScript.OnTutorialFinished -= Hide;
        TutorialScript.OnTutorialScreen -= Select;
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }

    private void Select(int index)
    {
        if (index == _index) {
            _image.color = Color.white;
        }
        else {
            _image.color = new Color(1f, 1f, 1f, 0.3f);
        }
    }

}
