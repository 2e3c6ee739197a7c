/*
 * Makes the _candy transform wobble around its starting local position for three seconds with a
 * growing random offset. ResetCandyPosition stops the wobble and snaps the candy back. Start
 * records the origin and then deactivates this object, so the coroutine can run only after the
 * object is active again.
 */
using System.Collections;
using UnityEngine;

public class CandyRandomPosition : MonoBehaviour {


    private float shake_intensity;

    private float _shake_decay = 0.005f;

    private Vector3 _originPosition;

    private Vector3 _startShakePosition;

    private float _shakeTime;


    [SerializeField]
    private Transform _candy;

    private IEnumerator _shake;

    private void Start()
    {
        _originPosition = _startShakePosition = _candy.localPosition;
        gameObject.SetActive(false);
    }

    public void StartRandomizePosition()
    {

        _shake = Shake();
        _shakeTime = Time.time;
        shake_intensity = 0;
        StartCoroutine(_shake);

    }

    /// <summary>
    /// Shake this instance.
    /// </summary>
    private IEnumerator Shake()
    {
        // Runs for three seconds from StartRandomizePosition. Intensity grows by 0.1 each frame
        // (0.005 × 20), so after 60 frames the target offsets reach up to ±6 units.
        while (_shakeTime + 3 > Time.time)
        {
            float Yval = Mathf.Lerp(_startShakePosition.y, _startShakePosition.y + Random.Range(-1.0f, 1.0f) * shake_intensity, Time.deltaTime * 100);
            float Xval = Mathf.Lerp(_startShakePosition.x, _startShakePosition.x + Random.Range(-1.0f, 1.0f) * shake_intensity, Time.deltaTime * 100);
            Vector3 newPos = new Vector3(Xval, Yval, _startShakePosition.z);

            _candy.localPosition = Vector3.Lerp(_candy.localPosition, newPos, Time.deltaTime * 3);
            shake_intensity += _shake_decay * 20;

            yield return null;
        }
    }

    public void ResetCandyPosition()
    {
        // Expects StartRandomizePosition to have run first, because _shake is unset before that.
        StopCoroutine(_shake);
        _candy.localPosition = _originPosition;
        _startShakePosition = _originPosition;
    }

}
