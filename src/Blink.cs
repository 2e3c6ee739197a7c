/*
 * Switches the attached Text between white and fully transparent every 0.2 seconds while the
 * object is enabled. OnEnable starts the loop, OnDisable stops it, and each switch prints a log
 * message.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(Text))]
public class Blink : MonoBehaviour {

    private Text _text;
    private Coroutine _blink;

    void Awake()
    {
        _text = GetComponent<Text>();
        
    }

    private void OnEnable()
    {
        _blink = StartCoroutine(BlinkMe());
    }

    private void OnDisable()
    {
        // The handle is null only if no coroutine was started.
        if (_blink != null)
            StopCoroutine(_blink);
    }

    IEnumerator BlinkMe()
    {
        while(true)
        {
            print("color change");
            // Any nonzero alpha counts as visible, so a half-transparent text is cleared first.
            if(_text.color.a > 0)
            {
                _text.color = Color.clear;
            }
            else
            {
                _text.color = Color.white;
            }
            yield return new WaitForSeconds(0.2f);
        }
    }
}
