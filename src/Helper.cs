/*
 * Extension helpers: an in-place random shuffle of any list and a 2D vector rotation.
 */
using UnityEngine;
using System.Collections.Generic;


public static class Helper
{
    public static void Shuffle<T>(this IList<T> list)  
    {  
        int n = list.Count;  
        System.Random rnd = new System.Random(); 
        while (n > 1)
        {
            // k is in 0..n-1, so each pass swaps a random unplaced item into the last unplaced
            // slot.
            int k = (rnd.Next(0, n) % n);
            n--;
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
    public static Vector2 Rotate(this Vector2 v, float degrees)
    {
        float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
        float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);       
        float tx = v.x;
        float ty = v.y;
        // Rotates counterclockwise; (1, 0) by 90 degrees gives about (0, 1).
        v.x = (cos * tx) - (sin * ty);
        v.y = (sin * tx) + (cos * ty);
        return v;
    }    
}
