/*
 * Animates the SpriteRenderer by stepping through six frames, one every 0.15 s, and looping.
 */
using UnityEngine;

public class Guang : MonoBehaviour
{
    public Sprite[] sprites;

    private float time;
    private int index;
    private int frameCount = 6;
    private float eventtime = 0.15f;

    void Start()
    {

    }

    void Update()
    {
        time = time + Time.deltaTime;
        // Convert.ToInt32 rounds to the nearest whole number rather than truncating. For example,
        // time 0.08 gives 0.533, which rounds to frame 1. sprites needs at least six entries.
        index = System.Convert.ToInt32(time / eventtime) % frameCount; //remainder

        this.GetComponent<SpriteRenderer>().sprite = sprites[index];
    }

}
