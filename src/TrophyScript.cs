/*
 * Marks a trophy by whether its obstacle name has ever been saved: earned trophies drop their
 * Image material, and others hide their first child, the tick.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrophyScript : MonoBehaviour
{
    [SerializeField]
    private string _name;
    private GameObject _tick;
    private Image _current;
    private void Awake()
    {
        _current = GetComponent<Image>();
        _tick = transform.GetChild(0).gameObject;
        if (GameStateSingleton.Instance.IsObstacleInPrefs(_name))
        {
            SetActiveTrophy();
        }
        else
        {
            SetInactiveTrophy();
        }
    }
    public void SetActiveTrophy()
    {
        _current.material = null;
    }
    public void SetInactiveTrophy()
    {
        _tick.SetActive(false);
    }
}
