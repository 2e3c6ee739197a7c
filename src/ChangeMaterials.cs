/*
 * Switches the shaders and shader parameters of a fixed set of material assets to match the
 * current avatar's colour tone, and sets the main light's shadow strength with them. At run start,
 * SetEffect first restores the legacy shaders. It then either stops there, applies a greyscale
 * shader, or applies an HSV shader fed nine coefficients. Result, prize and gift screens call
 * ResetEffects to bring back the legacy look. Because the materials are assets, each change
 * reaches every renderer that uses them.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangeMaterials : MonoBehaviour
{
  [SerializeField]
  private bool _BackToStandard;
  
  [SerializeField]
  private Light _mainLight;

  [SerializeField]
  private ColorHSVData _HSVData;
  [SerializeField]
  private AvatarData _avatarData;

  [SerializeField]
  private List<Material> _materials = new List<Material>();
  [SerializeField]
  private List<Material> _grayScaleMaterials = new List<Material>();

  private Shader _newShader;

  /// <summary>
  /// Coefficients from the last HSV setup, sent to the shader as _RX through _BZ.
  /// </summary>
  private float RX;
  private float RY;
  private float RZ;

  private float GX;
  private float GY;
  private float GZ;

  private float BX;
  private float BY;
  private float BZ;

  /// <summary>
  /// Subscribed in OnEnable and removed in OnDisable, so a disabled component ignores these events.
  /// </summary>
  private void OnEnable ()
  {
    ResultScript.OnResultShow += ResetEffects;
    PrizePanelAvatar.OnInitPrizeHandler += ResetEffects;
    CoinsPanelScript.OnInitGiftAnimation += ResetEffects;
    MagnetoScript.OnPreStart += SetEffect;
  }

  private void OnDisable()
  {
    ResultScript.OnResultShow -= ResetEffects;
    PrizePanelAvatar.OnInitPrizeHandler -= ResetEffects;
    CoinsPanelScript.OnInitGiftAnimation -= ResetEffects;
    MagnetoScript.OnPreStart -= SetEffect;
  }

  private void ResetEffects()
  {
    _mainLight.shadowStrength = 1f;

    _newShader = Shader.Find("Legacy Shaders/VertexLit");

    for (int i = 0; i < _materials.Count; i++)
    {
      // These named materials get the diffuse shader; every other entry in _materials gets
      // vertex-lit.
      if (_materials[i].name == "road" || _materials[i].name == "road_bridge" || _materials[i].name == "corner" ||
          _materials[i].name == "dzialka" || _materials[i].name == "las_dzialka")
      {
        _materials[i].shader = Shader.Find("Legacy Shaders/Diffuse");
      }
      else
      {
        _materials[i].shader = _newShader;
      }
    }

    for (int i = 0; i < _grayScaleMaterials.Count; i++)
    {
      _grayScaleMaterials[i].shader = _newShader;
    }
  }

  private void GrayScaleEffects()
  {
    _mainLight.shadowStrength = 0.7f;

    _newShader = Shader.Find("Custom/GreyScale");

    for (int i = 0; i < _materials.Count; i++)
    {
      _materials[i].shader = _newShader;
    }

    for (int i = 0; i < _grayScaleMaterials.Count; i++)
    {
      _grayScaleMaterials[i].shader = _newShader;
    }
  }

  private void SetEffect(MagnetoScript magneto)
  {
    // Resetting first means every early return below leaves the legacy shaders in place.
    ResetEffects();

    ColorHSVData.ColorHSVStruct colorHSVStruct = _HSVData.GetAvatarColorToneData(
      _avatarData.GetAvatarColorTone(GameStateSingleton.Instance.GetCurrentAvatar()));

    // _BackToStandard forces the legacy look for every avatar, greyscale ones included.
    if (colorHSVStruct.ColorSetupName == HSVColorCorrection.ColorSetupName.None || _BackToStandard)
    {
      return;
    }

    if (colorHSVStruct.ColorSetupName == HSVColorCorrection.ColorSetupName.Grayscale)
    {
      GrayScaleEffects();
      return;
    }

    _mainLight.shadowStrength = 0.33f;

    _newShader = Shader.Find("Custom/HSV Simple");

    // Each tone vector holds hue in degrees in x, saturation in y and value in z. The hue is
    // converted to radians and split into value * saturation * cos and value * saturation * sin.
    float redHueX = colorHSVStruct.Red.z * colorHSVStruct.Red.y * Mathf.Cos(colorHSVStruct.Red.x * Mathf.PI / 180);
    float redHueY = colorHSVStruct.Red.z * colorHSVStruct.Red.y * Mathf.Sin(colorHSVStruct.Red.x * Mathf.PI / 180);

    float greenHueX = colorHSVStruct.Green.z * colorHSVStruct.Green.y * Mathf.Cos(colorHSVStruct.Green.x * Mathf.PI / 180);
    float greenHueY = colorHSVStruct.Green.z * colorHSVStruct.Green.y * Mathf.Sin(colorHSVStruct.Green.x * Mathf.PI / 180);

    float blueHueX = colorHSVStruct.Blue.z * colorHSVStruct.Blue.y * Mathf.Cos(colorHSVStruct.Blue.x * Mathf.PI / 180);
    float blueHueY = colorHSVStruct.Blue.z * colorHSVStruct.Blue.y * Mathf.Sin(colorHSVStruct.Blue.x * Mathf.PI / 180);

    // Each coefficient is the channel's value times a fixed weight plus weighted hue components.
    // For hue 0 with saturation and value 1, the red row is RX = 0.299 + 0.701 = 1, RY = 0, RZ =
    // 0.
    RX = 0.299f * colorHSVStruct.Red.z + 0.701f * redHueX + 0.168f * redHueY;
    RY = 0.587f * colorHSVStruct.Red.z - 0.587f * redHueX + 0.330f * redHueY;
    RZ = 0.114f * colorHSVStruct.Red.z - 0.114f * redHueX - 0.497f * redHueY;

    GX = 0.299f * colorHSVStruct.Green.z - 0.299f * greenHueX - 0.328f * greenHueY;
    GY = 0.587f * colorHSVStruct.Green.z + 0.413f * greenHueX + 0.035f * greenHueY;
    GZ = 0.114f * colorHSVStruct.Green.z - 0.114f * greenHueX + 0.292f * greenHueY;

    BX = 0.299f * colorHSVStruct.Blue.z - 0.300f * blueHueX + 1.250f * blueHueY;
    BY = 0.587f * colorHSVStruct.Blue.z - 0.588f * blueHueX - 1.050f * blueHueY;
    BZ = 0.114f * colorHSVStruct.Blue.z + 0.886f * blueHueX - 0.203f * blueHueY;

    // Only _materials get the HSV shader; the greyscale list keeps the vertex-lit shader
    // ResetEffects gave it.
    for (int i = 0; i < _materials.Count; i++)
    {
      _materials[i].shader = _newShader;

      _materials[i].SetFloat("_RX", RX);
      _materials[i].SetFloat("_RY", RY);
      _materials[i].SetFloat("_RZ", RZ);

      _materials[i].SetFloat("_GX", GX);
      _materials[i].SetFloat("_GY", GY);
      _materials[i].SetFloat("_GZ", GZ);

      _materials[i].SetFloat("_BX", BX);
      _materials[i].SetFloat("_BY", BY);
      _materials[i].SetFloat("_BZ", BZ);
    }
  }
}
