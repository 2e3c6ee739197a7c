/*
 * Pulls this object toward the magnet announced by MagnetoScript.OnPreStart while its CoinScript
 * reports enabled.
 */
using UnityEngine;

public class MagnetMovementScript : MonoBehaviour
{
    [SerializeField]
    private CoinScript _object;
    [SerializeField]
    private float _force = 35;
    private MagnetoScript _magnet;

    private void Awake()
    {
        MagnetoScript.OnPreStart += SetMagneto;

    }
    private void OnDestroy()
    {
        MagnetoScript.OnPreStart -= SetMagneto;
    }

    void Update()
    {
        if (!_object.IsEnabled || _magnet == null)
        {
            return;
        }
        // Reacts within a third of the magnet's range; speed is _force times the magnet's size,
        // e.g. 35 × 2 = 70 units per second toward it.
        if (_magnet.MagnetRange / 3 > Vector3.Distance(_magnet.View.position, transform.position))
        {
            transform.position -= (transform.position - _magnet.View.position).normalized * Time.smoothDeltaTime * (_force * _magnet.CurrentSize);
        }
    }
    private void SetMagneto(MagnetoScript magnet)
    {
        _magnet = magnet;
    }
}
