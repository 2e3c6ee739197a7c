/*
 * Attaches a trail object matching the current avatar when a run starts, and controls its
 * particles and trail renderer through the run. SetTrail looks up the avatar's TrailName in
 * AvatarData, finds the matching entry in _trails, reparents that entry's object under this
 * transform or under _avatarRotation, and activates it. It records whether the object has a
 * ParticleSystem and a TrailRenderer. StartTrail and StopTrail use those flags when the tutorial
 * finishes and on game over. ResetTrail moves the object back under _trailsPool and deactivates
 * it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterTrailEffect : MonoBehaviour {
    
    /// <summary>
    /// Stored by integer value in AvatarData assets and in _trails, so new names belong at the end.
    /// </summary>
    [HideInInspector]
    public enum TrailName {
        Standard,
        Unicorn,
        Footy,
        Volly,
        Tenny,
        Pitchy,
        Snooky,
        Spaldy,
        Rock,
        Sun,
        Bomb,
        Magical,
        Disco,
        Nut,
        Raspberry,
        Blueberry,
        Praline,
        Tomato,
        Strawberry,
        Orange,
        Apple,
        Lemon,
        Watermelon,
        Fox,
        Ladybug,
        Lion,
        Seal,
        Pig,
        Mouse,
        Tiger,
        Bear,
        Monkey,
        Puppy,
        Kitten,
        Panda
    }
    [System.Serializable]
    public struct Trails {
        [SerializeField]
        private TrailName name;
        [SerializeField]
        private GameObject prefab;

        public TrailName TrailName {
            get { 
                return name; 
            }
        }

        public GameObject TrailPrefab {
            get { 
                return prefab; 
            }
        }
    }

    [SerializeField]
    private Transform _avatarRotation;
    [SerializeField]
    private AvatarData _avatar;
    /// <summary>
    /// Looked up by TrailName. The first entry is the fallback and must exist for avatars without a
    /// listed trail.
    /// </summary>
    [SerializeField]
    private List<Trails> _trails;
    [SerializeField]
    private Transform _trailsPool;
    /// <summary>
    /// The referenced object itself is moved and reused; nothing is instantiated, so the same
    /// object serves every run.
    /// </summary>
    private GameObject _currentTrailObject;
    private bool _hasParticleSystem;
    private bool _hasTrailRenderer;

    private void OnEnable() {
        ResultScript.OnResultShow += ResetTrail;
        PrizePanelAvatar.OnInitPrizeHandler += ResetTrail;
        CoinsPanelScript.OnInitGiftAnimation += ResetTrail;
        MagnetoScript.OnPreStart += SetTrail;
        TutorialScript.OnTutorialFinished += StartTrail;
        MagnetoScript.OnGameOver += StopTrail;
    }
    private void OnDisable() {
        ResultScript.OnResultShow -= ResetTrail;
        PrizePanelAvatar.OnInitPrizeHandler -= ResetTrail;
        CoinsPanelScript.OnInitGiftAnimation -= ResetTrail;
        MagnetoScript.OnPreStart -= SetTrail;
        TutorialScript.OnTutorialFinished -= StartTrail;
        MagnetoScript.OnGameOver -= StopTrail;
    }

    /// <summary>
    /// Returns the active trail object to the pool and hides it.
    /// </summary>
    private void ResetTrail() {
        _currentTrailObject.transform.SetParent(_trailsPool);
        _currentTrailObject.SetActive(false);
        _hasTrailRenderer = false;
    }

    /// <summary>
    /// The first _trails entry whose name matches wins. For example, Bomb is placed under
    /// _avatarRotation at (0, -0.04, -1.5), Disco under this transform at (0, -0.1, 0.6), and any
    /// other trail at this transform's origin.
    /// </summary>
    private void SetTrail(MagnetoScript magneto) {
        TrailName trailName = _avatar.GetAvatarTrail(GameStateSingleton.Instance.GetCurrentAvatar());
        for (int k = 0; k < _trails.Count; k++) {
            if (_trails[k].TrailName == trailName) {
                _currentTrailObject = _trails[k].TrailPrefab;
                if (_trails[k].TrailName == TrailName.Bomb) {
                    _currentTrailObject.transform.SetParent(_avatarRotation);
                    _currentTrailObject.transform.localPosition = new Vector3(0f, -0.04f, -1.5f);
                } else if (_trails[k].TrailName == TrailName.Disco) {
                    _currentTrailObject.transform.SetParent(transform);
                    _currentTrailObject.transform.localPosition = new Vector3(0f, -0.1f, 0.6f);
                } else {
                    _currentTrailObject.transform.SetParent(transform);
                    _currentTrailObject.transform.localPosition = Vector3.zero;
                }
                // Each flag records what the object has, so StartTrail and StopTrail skip
                // components that are absent.
                if (_currentTrailObject.GetComponent<ParticleSystem>()) {
                    _hasParticleSystem = true;
                    _currentTrailObject.GetComponent<ParticleSystem>().Play();
                } else { 
                    _hasParticleSystem = false;
                }
                if (_currentTrailObject.GetComponentInChildren<TrailRenderer>()) {
                    _hasTrailRenderer = true;
                    _currentTrailObject.GetComponentInChildren<TrailRenderer>().enabled = true;
                } else {
                    _hasTrailRenderer = false;
                }
                _currentTrailObject.SetActive(true);
                return;
            }
        }
        // Fallback when no entry matches: the first trail is placed at the origin. This path does
        // not touch _hasTrailRenderer.
        _currentTrailObject = _trails[0].TrailPrefab;
        _currentTrailObject.transform.SetParent(transform);
        _currentTrailObject.transform.localPosition = Vector3.zero;
        if (_currentTrailObject.GetComponent<ParticleSystem>()) {
            _hasParticleSystem = true;
            _currentTrailObject.GetComponent<ParticleSystem>().Play();
        } else { 
            _hasParticleSystem = false;
        }
        _currentTrailObject.SetActive(true);
    }

    /// <summary>
    /// Restarts the particles and re-enables the trail renderer after the tutorial.
    /// </summary>
    private void StartTrail(){
        if (_hasParticleSystem) {
            _currentTrailObject.GetComponent<ParticleSystem>().Play();
        } 
        if (_hasTrailRenderer) {
            _currentTrailObject.GetComponentInChildren<TrailRenderer>().enabled = true;
        }
    }

    /// <summary>
    /// Stops emission and hides the trail renderer at game over; the object stays active and
    /// parented until ResetTrail runs.
    /// </summary>
    private void StopTrail(MagnetoScript magneto) {
        if (_hasParticleSystem) {
            _currentTrailObject.GetComponent<ParticleSystem>().Stop();
        } 
        if (_hasTrailRenderer) {
            _currentTrailObject.GetComponentInChildren<TrailRenderer>().enabled = false;
        }
    }
}
