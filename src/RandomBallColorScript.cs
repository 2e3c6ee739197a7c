/*
 * Sets the ball material to a color chosen at random from _randomColors each time RandomizeColor
 * runs, and any entry can be picked.
 */
using UnityEngine;

public class RandomBallColorScript : MonoBehaviour 
{
    [SerializeField]
    private Color[] _randomColors;
    MeshRenderer _renderer;

    private void Awake()
    {
        _renderer = GetComponent<MeshRenderer>();
    }

    public void RandomizeColor()
    {
        _renderer.material.color = _randomColors[Random.Range(0, _randomColors.Length)];
    }
}
