/*
 * Averages per-frame rates over each updateInterval and writes the result, coloured by speed, to
 * the Text on this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDFPS : MonoBehaviour
{
    public float updateInterval = 0.5f;

    private float accum = 0;
    private int frames = 0;
    private float timeleft;
    private Text fpsText;

    void Start()
    {
        fpsText = GetComponent<Text>();
        timeleft = updateInterval;
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // Scales by timeScale: at timeScale 1, 30 frames of 1/60 s give accum 1800 and an average
        // of 60; halving timeScale halves the figure.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;
        if (timeleft <= 0.0)
        {
            float fps = accum / frames;
            string format = System.String.Format("{0:F2} FPS", fps);
            fpsText.text = format;

            if (fps < 10)
                fpsText.material.color = Color.red;
            else
                if (fps < 30)
                fpsText.material.color = Color.yellow;
            else
                fpsText.material.color = Color.white;
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }
}
