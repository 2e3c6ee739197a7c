/*
 * Switches the scene's look to match the selected avatar each time a run starts, and puts it back
 * when result, prize or gift screens appear. On MagnetoScript's pre-start event it first saves the
 * camera background and the ambient sky and equator colours. It then looks up the current avatar's
 * effect in AvatarData and runs one preset method. Presets toggle rain and snow particles, the
 * scene light, fog, a dedicated light and a noise image effect, and swap the main textures of
 * shared materials. ResetEffects restores the colours saved by the most recent SetEffect and puts
 * the first three textures back on the first three materials.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CharacterEffect : MonoBehaviour {
    /// <summary>
    /// Pairs a name with a material asset; the presets find the materials to retexture by this
    /// name.
    /// </summary>
    [System.Serializable]
    public class MaterialsEffect{
        public string _materialName;
        public Material _material;

        public string MaterialName {
            get {
                return _materialName;
            }

            set {
                _materialName = value;
            }
        }

        public Material Material {
            get {
                return _material;
            }

            set {
                _material = value;
            }
        }
    }

    /// <summary>
    /// Pairs a name with a texture; the presets look up replacement textures by this name.
    /// </summary>
    [System.Serializable]
    public class TexturesEffect{
        public string _textureName;
        public Texture2D _texture;

        public string TextureName {
            get {
                return _textureName;
            }

            set {
                _textureName = value;
            }
        }

        public Texture2D Texture {
            get {
                return _texture;
            }

            set {
                _texture = value;
            }
        }
    }

    /// <summary>
    /// Unity serializes enum fields as their integer value, so inserting or reordering members
    /// changes what existing AvatarData assets point to.
    /// </summary>
    public enum Effect {
        None,
        SadNovember,
        MeryChristmas,
        ScaryNight,
        OldMovie,
        Football,
        SwimmingPool,
        GrayScale,
        Bowling
    }

    [SerializeField]
    private Effect _postProcessEffect;
    /// <summary>
    /// Source of the avatar-to-effect mapping used in SetEffect.
    /// </summary>
    [SerializeField]
    private AvatarData _avatar;

    [SerializeField]
    private Camera _mainCamera;
    [SerializeField] 
    private ParticleSystem _rain; 
    [SerializeField] 
    private ParticleSystem _snow; 
    [SerializeField]
    private GameObject _lightsOnScene;
    [SerializeField] 
    private Light _magnetoLight;
    [SerializeField]
    private NoiseAndScratches _screenNoise;
    /// <summary>
    /// The first three entries must be the materials that every preset resets by index, paired with
    /// the textures at the same index in _textures; fewer than three entries in either list throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    [SerializeField]
    private List<MaterialsEffect> _materials = new List<MaterialsEffect>();

    [SerializeField]
    private List<TexturesEffect> _textures = new List<TexturesEffect>();

    /// <summary>
    /// Snapshot of the look before an effect is applied. It is written only in SetEffect, so
    /// ResetEffects and the presets restore whatever was current at the latest run start.
    /// </summary>
    private Color _mainCameraOryginBackground;
    private Color _skyColorOrygin;
    private Color _equatorColorOrygin;

    /// <summary>
    /// Subscriptions are tied to the enabled state, so a disabled component neither applies nor
    /// resets effects.
    /// </summary>
    private void OnEnable() {
        ResultScript.OnResultShow += ResetEffects;
        PrizePanelAvatar.OnInitPrizeHandler += ResetEffects;
        CoinsPanelScript.OnInitGiftAnimation += ResetEffects;
        MagnetoScript.OnPreStart += SetEffect;
    }

    private void OnDisable() {
        ResultScript.OnResultShow -= ResetEffects;
        PrizePanelAvatar.OnInitPrizeHandler -= ResetEffects;
        CoinsPanelScript.OnInitGiftAnimation -= ResetEffects;
        MagnetoScript.OnPreStart -= SetEffect;
    }

    /// <summary>
    /// The colours are captured before the switch because some presets overwrite them and the
    /// others restore them from these fields.
    /// </summary>
    private void SetEffect(MagnetoScript magneto) {
        _mainCameraOryginBackground = _mainCamera.backgroundColor;
        _skyColorOrygin = RenderSettings.ambientSkyColor;
        _equatorColorOrygin = RenderSettings.ambientEquatorColor;
        // The current avatar name is matched against AvatarData prefab names, and an unknown name
        // yields Effect.None.
        switch (_avatar.GetAvatarEffect(GameStateSingleton.Instance.GetCurrentAvatar())) {
            case Effect.SadNovember:
                SadNovember();
                break;
            case Effect.MeryChristmas:
                MerryChristmas();
                break;
            case Effect.ScaryNight:
                ScaryNight();
                break;
            case Effect.OldMovie:
                OldMovie();
                break;
            case Effect.Football:
                Football();
                break;
            case Effect.SwimmingPool:
                SwimmingPool();
                break;
            case Effect.GrayScale:
                GrayScale();
                break;
            case Effect.Bowling:
                Bowling();
                break;
            // Effect.None and any value without its own case end here.
            default:
                None();
                break;
        }
    }

    /// <summary>
    /// Returns every setting a preset may change to its plain state, including the default textures
    /// on materials 0 to 2.
    /// </summary>
    private void ResetEffects() {
        _rain.Stop();
        _snow.Stop();
        _lightsOnScene.GetComponent<Light>().enabled = true;
        _mainCamera.backgroundColor = _mainCameraOryginBackground;
        RenderSettings.ambientEquatorColor = _equatorColorOrygin; 
        RenderSettings.ambientSkyColor = _skyColorOrygin; 
        RenderSettings.fog = true;
        _magnetoLight.enabled = false;
        _screenNoise.enabled = false;
        // Index-based reset: material k gets texture k, so the order of the two lists must match,
        // for example Road with its plain road texture.
        _materials[0]._material.mainTexture = _textures[0]._texture;
        _materials[1]._material.mainTexture = _textures[1]._texture;
        _materials[2]._material.mainTexture = _textures[2]._texture;
    }

    /// <summary>
    /// Leaves the scene in the same state as ResetEffects.
    /// </summary>
    private void None() {
        _rain.Stop();
        _snow.Stop();
        _lightsOnScene.GetComponent<Light>().enabled = true;
        _mainCamera.backgroundColor = _mainCameraOryginBackground;
        RenderSettings.ambientEquatorColor = _equatorColorOrygin; 
        RenderSettings.ambientSkyColor = _skyColorOrygin; 
        RenderSettings.fog = true;
        _magnetoLight.enabled = false;
        _screenNoise.enabled = false;
        _materials[0]._material.mainTexture = _textures[0]._texture;
        _materials[1]._material.mainTexture = _textures[1]._texture;
        _materials[2]._material.mainTexture = _textures[2]._texture;
    }

    /// <summary>
    /// Sets only the camera background. Particles, lights, fog and textures keep whatever state
    /// they already had.
    /// </summary>
    private void GrayScale() {
        _mainCamera.backgroundColor = Color.gray;
    }

    /// <summary>
    /// Plain scene plus rain; snow is stopped in case the previous preset started it.
    /// </summary>
    private void SadNovember() {
        _rain.Play();
        _snow.Stop();
        _lightsOnScene.GetComponent<Light>().enabled = true;
        _mainCamera.backgroundColor = _mainCameraOryginBackground;
        RenderSettings.ambientEquatorColor = _equatorColorOrygin; 
        RenderSettings.ambientSkyColor = _skyColorOrygin; 
        RenderSettings.fog = true;
        _magnetoLight.enabled = false;
        _screenNoise.enabled = false;
        _materials[0]._material.mainTexture = _textures[0]._texture;
        _materials[1]._material.mainTexture = _textures[1]._texture;
        _materials[2]._material.mainTexture = _textures[2]._texture;
    }

    /// <summary>
    /// Plain scene with snow running and rain stopped.
    /// </summary>
    private void MerryChristmas() {
        _snow.Play();
        _rain.Stop();
        _lightsOnScene.GetComponent<Light>().enabled = true;
        _mainCamera.backgroundColor = _mainCameraOryginBackground;
        RenderSettings.ambientEquatorColor = _equatorColorOrygin; 
        RenderSettings.ambientSkyColor = _skyColorOrygin; 
        RenderSettings.fog = true;
        _magnetoLight.enabled = false;
        _screenNoise.enabled = false;
        _materials[0]._material.mainTexture = _textures[0]._texture;
        _materials[1]._material.mainTexture = _textures[1]._texture;
        _materials[2]._material.mainTexture = _textures[2]._texture;
    }

    /// <summary>
    /// Dark preset: the scene light and fog are turned off and the dedicated light is turned on.
    /// The fixed dark colours replace the background and ambient values, which stay saved for the
    /// next reset.
    /// </summary>
    private void ScaryNight() {
        _snow.Stop();
        _rain.Stop();
        _lightsOnScene.GetComponent<Light>().enabled = false;
        _mainCamera.backgroundColor = new Color(0.1f, 0.1f, 0.1f);
        RenderSettings.ambientEquatorColor = Color.black; 
        RenderSettings.ambientSkyColor = new Color(0.2f, 0.2f, 0.2f);
        RenderSettings.fog = false;
        _magnetoLight.enabled = true;
        _screenNoise.enabled = false;
        _materials[0]._material.mainTexture = _textures[0]._texture;
        _materials[1]._material.mainTexture = _textures[1]._texture;
        _materials[2]._material.mainTexture = _textures[2]._texture;
    }

    /// <summary>
    /// The plain scene with the noise image effect turned on.
    /// </summary>
    private void OldMovie() {
        _rain.Stop();
        _snow.Stop();
        _lightsOnScene.GetComponent<Light>().enabled = true;
        _mainCamera.backgroundColor = _mainCameraOryginBackground;
        RenderSettings.ambientEquatorColor = _equatorColorOrygin; 
        RenderSettings.ambientSkyColor = _skyColorOrygin; 
        RenderSettings.fog = true;
        _magnetoLight.enabled = false;
        _screenNoise.enabled = true;
        _materials[0]._material.mainTexture = _textures[0]._texture;
        _materials[1]._material.mainTexture = _textures[1]._texture;
        _materials[2]._material.mainTexture = _textures[2]._texture;
    }

    /// <summary>
    /// Retextures by name instead of by index. Each material named Road, Corner or Bridge gets the
    /// texture with the matching soccer name. When several textures share that name, the last one
    /// in the list wins; with none, the material keeps its current texture.
    /// </summary>
    private void Football() {
        for (int k = 0; k < _materials.Count; k++) {
            if (_materials[k]._materialName == "Road") {
                for (int kk = 0; kk < _textures.Count; kk++) {
                    if (_textures[kk]._textureName == "SoccerRoad") {
                        // This changes the shared material asset, so every renderer using it
                        // changes too.
                        _materials[k]._material.mainTexture = _textures[kk]._texture;
                    }
                }
            }
            if (_materials[k]._materialName == "Corner") {
                for (int kk = 0; kk < _textures.Count; kk++) {
                    if (_textures[kk]._textureName == "SoccerCorner") {
                        _materials[k]._material.mainTexture = _textures[kk]._texture;
                    }
                }
            }
            if (_materials[k]._materialName == "Bridge") {
                for (int kk = 0; kk < _textures.Count; kk++) {
                    if (_textures[kk]._textureName == "SoccerBridge") {
                        _materials[k]._material.mainTexture = _textures[kk]._texture;
                    }
                }
            }
        }
        // The rest of the scene is reset to its plain state; the default textures are not
        // reapplied here because the loop above has just replaced them.
        _rain.Stop();
        _snow.Stop();
        _lightsOnScene.GetComponent<Light>().enabled = true;
        _mainCamera.backgroundColor = _mainCameraOryginBackground;
        RenderSettings.ambientEquatorColor = _equatorColorOrygin; 
        RenderSettings.ambientSkyColor = _skyColorOrygin; 
        RenderSettings.fog = true;
        _magnetoLight.enabled = false;
        _screenNoise.enabled = false;
    }

    /// <summary>
    /// Same name-matching scheme as Football, with the bowling texture names.
    /// </summary>
    private void Bowling() {
        for (int k = 0; k < _materials.Count; k++) {
            if (_materials[k]._materialName == "Road") {
                for (int kk = 0; kk < _textures.Count; kk++) {
                    if (_textures[kk]._textureName == "BowlRoad") {
                        _materials[k]._material.mainTexture = _textures[kk]._texture;
                    }
                }
            }
            if (_materials[k]._materialName == "Corner") {
                for (int kk = 0; kk < _textures.Count; kk++) {
                    if (_textures[kk]._textureName == "BowlCorner") {
                        _materials[k]._material.mainTexture = _textures[kk]._texture;
                    }
                }
            }
            if (_materials[k]._materialName == "Bridge") {
                for (int kk = 0; kk < _textures.Count; kk++) {
                    if (_textures[kk]._textureName == "BowlBridge") {
                        _materials[k]._material.mainTexture = _textures[kk]._texture;
                    }
                }
            }
        }
        _rain.Stop();
        _snow.Stop();
        _lightsOnScene.GetComponent<Light>().enabled = true;
        _mainCamera.backgroundColor = _mainCameraOryginBackground;
        RenderSettings.ambientEquatorColor = _equatorColorOrygin; 
        RenderSettings.ambientSkyColor = _skyColorOrygin; 
        RenderSettings.fog = true;
        _magnetoLight.enabled = false;
        _screenNoise.enabled = false;
    }

    /// <summary>
    /// Same name-matching scheme as Football, with the swimming pool texture names.
    /// </summary>
    private void SwimmingPool() {
        for (int k = 0; k < _materials.Count; k++) {
            if (_materials[k]._materialName == "Road") {
                for (int kk = 0; kk < _textures.Count; kk++) {
                    if (_textures[kk]._textureName == "SwimmingPoolRoad") {
                        _materials[k]._material.mainTexture = _textures[kk]._texture;
                    }
                }
            }
            if (_materials[k]._materialName == "Corner") {
                for (int kk = 0; kk < _textures.Count; kk++) {
                    if (_textures[kk]._textureName == "SwimmingPoolCorner") {
                        _materials[k]._material.mainTexture = _textures[kk]._texture;
                    }
                }
            }
            if (_materials[k]._materialName == "Bridge") {
                for (int kk = 0; kk < _textures.Count; kk++) {
                    if (_textures[kk]._textureName == "SwimmingpoolBridge") {
                        _materials[k]._material.mainTexture = _textures[kk]._texture;
                    }
                }
            }
        }
        _rain.Stop();
        _snow.Stop();
        _lightsOnScene.GetComponent<Light>().enabled = true;
        _mainCamera.backgroundColor = _mainCameraOryginBackground;
        RenderSettings.ambientEquatorColor = _equatorColorOrygin; 
        RenderSettings.ambientSkyColor = _skyColorOrygin; 
        RenderSettings.fog = true;
        _magnetoLight.enabled = false;
        _screenNoise.enabled = false;
    }
}
