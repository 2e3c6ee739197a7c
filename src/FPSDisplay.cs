/*
 * Shows an averaged frame rate, coloured green, blue or red, followed by the total and enabled
 * counts of the Animators found at Start, in a UI Text every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FPSDisplay : MonoBehaviour
{
    int max = 60;
    public Text _fps;
    List<float> deltaTime;
    private int index = 0;
    private Animator[] animators;
    private static FPSDisplay gInstance;

    public static FPSDisplay Instance
    {
        get
        {
            if (gInstance == null)
            {
                gInstance = FindObjectOfType<FPSDisplay>();
            }
            return gInstance;
        }
    }
    void Awake()
    {
        // Fills a 60-slot ring buffer of frame times with zeros; until it wraps, the zeros shrink
        // the average, e.g. after 6 frames of 1/60 s the mean is 0.1/60 and the shown rate is 600.
        deltaTime = new List<float>();
        for (int i = 0; i < max; ++i)
        {
            deltaTime.Add(0);
        }
    }
    public void Start()
    {
        animators = FindObjectsOfType<Animator>();
        ShadowButtonScript.OnShadowSettingChanged(0);
    }
    void Update()
    {
        deltaTime[index] = Time.deltaTime;
        index = (index + 1) % max;
        float time = 0;
        for (int i = 0; i < deltaTime.Count; i++)
        {
            time += deltaTime[i];
        }
        time = time / deltaTime.Count;
        float fps = 1 / time;
        if (fps > 55)
        {
            _fps.color = new Color(0, 0.5f, 0, 1);
        }
        else if(fps > 50)
        {
            _fps.color = new Color(0, 0, 0.5f, 1);
        }
        else
        {
            _fps.color = new Color(0.5f, 0, 0, 1);
        }
        _fps.text = fps.ToString();
        int animCount = 0;
        // Counts only Animators from the Start snapshot, so ones created later are not included.
        for (int i = 0; i < animators.Length; i++)
        {
            if (animators[i].enabled)
            {
                animCount++;
            };
        }
        _fps.text += "\n" + animators.Length + " " + animCount;
    }
}
