/*
 * Moves this obstacle toward the magnet while a magnet effect is active, the obstacle is enabled
 * and the magnet is at least the obstacle's size and within range. The magnet reference comes from
 * MagnetoScript.OnPreStart, while MagnetScript.OnMagnetStart and MagnetoScript.OnMagnetStop toggle
 * the effect. Separately, CheckDistance waits for the magnet to come near and then plays a sound
 * named by the caller, and game over cancels that wait.
 */
using System.Collections;
using UnityEngine;

public class ObjectMagnetScript : MonoBehaviour
{
    [SerializeField]
    private AObstacleScript _object;
    [SerializeField]
    private float _force = 35;
    private bool _isEnabled;
    private MagnetoScript _magnet;
    private IEnumerator _checkDistanceCorutine;
    private string _myClip;
    private bool _isCheckingDistance = false;

    private void Awake()
    {
        MagnetScript.OnMagnetStart += Enable;
        MagnetoScript.OnMagnetStop += Disable;
        // Added twice here and removed twice in OnDestroy, so the subscriptions stay balanced.
        MagnetoScript.OnMagnetStop += Disable;
        MagnetoScript.OnPreStart += SetMagneto;
        MagnetoScript.OnGameOver += StopCheckingDistance;
    }
    private void OnDestroy()
    {
        MagnetoScript.OnPreStart -= SetMagneto;
        MagnetoScript.OnMagnetStop -= Disable;
        MagnetoScript.OnMagnetStop -= Disable;
        MagnetScript.OnMagnetStart -= Enable;
        MagnetoScript.OnGameOver -= StopCheckingDistance;
    }
    private void Enable(MagnetScript magnet, float time)
    {
        _isEnabled = true;
    }
    private void Disable(MagnetScript magnet, float time)
    {
        _isEnabled = false;
    }
    private void Disable()
    {
        _isEnabled = false;
    }
    void Update()
    {
        if ((!_isEnabled) || (!_object.IsEnabled) || (_magnet == null))
        {
            return;
        }
        if (_magnet.CurrentSize >= _object.Size && _magnet.MagnetRange > Vector3.Distance(_magnet.View.position, transform.position))
        {
            transform.position -= (transform.position - _magnet.View.position).normalized * Time.smoothDeltaTime * (_force * _magnet.CurrentSize);
        }
    }
    private void SetMagneto(MagnetoScript magnet)
    {
        _magnet = magnet;
    }
    public void CheckDistance(string obstacleType)
    {
        // A fresh enumerator is kept so StopCheckingDistance can stop this exact run.
        _checkDistanceCorutine = DistanceToMagneto();
        _isCheckingDistance = true;
        _myClip = obstacleType;
        StartCoroutine(_checkDistanceCorutine);
    }
    public void StopCheckingDistance(MagnetoScript magnet)
    {
        if (_isCheckingDistance)
        {
            StopCoroutine(_checkDistanceCorutine);
            _isCheckingDistance = false;
        }
    }
    private IEnumerator DistanceToMagneto()
    {
        // Needs _magnet to be set before starting; the clip plays once, on the first frame the
        // magnet is within 28 units.
        while (Vector3.Distance(_magnet.View.transform.position, transform.position) > 28)
        {
            yield return null;
        }

        SFXControllerScript.Instance.Play(_myClip);
    }
}
