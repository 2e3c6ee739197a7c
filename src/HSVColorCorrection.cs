/*
 * Recolours each rendered frame as a full-screen image effect. Three ColorHue entries, read as
 * red, green and blue, become nine coefficients that are set on the effect material before
 * blitting source to destination. Write-only properties let other code tune each channel's hue,
 * saturation and value. SetHSVData passes the triples from the last rendered frame to
 * ColorHSVData. The nested ColorSetupName enum names the tone setups that ChangeMaterials checks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[AddComponentMenu("Image Effects/Color Adjustments/HSV Color Correction")]
public class HSVColorCorrection : ImageEffectBase
{
  [System.Serializable]
  private class ColorHue
  {
    [SerializeField]
    private string _name;

    /// <summary>
    /// The range limits only the inspector slider; the Hue setter stores any value unchanged.
    /// </summary>
    [SerializeField, Range(0, 359)]
    private float _hue;

    [SerializeField]
    private float _saturation = 1f;

    [SerializeField]
    private float _value = 1f;

    public float Hue
    {
      set 
      {
        _hue = value;
      }

      get
      {
        return _hue;
      }
    }

    public float Saturation
    {
      set
      {
        _saturation = value;
      }
      get
      {
        return _saturation;
      }
    }

    public float Value
    {
      set
      {
        _value = value;
      }
      get
      {
        return _value;
      }
    }
  }

  /// <summary>
  /// Hue, saturation and value of each channel as last rendered. They are set only in
  /// OnRenderImage, so calling SetHSVData before the first rendered frame passes zero vectors.
  /// </summary>
  private Vector3 HSVRed;
  private Vector3 HSVGreen;
  private Vector3 HSVBlue;

  [SerializeField]
  private ColorHSVData _HSVData;
  
  [SerializeField]
  private AvatarData _avatarData;

  [HideInInspector]
  public float RX;
  [HideInInspector]
  public float RY;
  [HideInInspector]
  public float RZ;

  [HideInInspector]
  public float GX;
  [HideInInspector]
  public float GY;
  [HideInInspector]
  public float GZ;

  [HideInInspector]
  public float BX;
  [HideInInspector]
  public float BY;
  [HideInInspector]
  public float BZ;

  /// <summary>
  /// Needs at least three entries: index 0 is red, 1 green and 2 blue, for both OnRenderImage and
  /// the channel setters.
  /// </summary>
  [SerializeField]
  private List<ColorHue> _colorHSV = new List<ColorHue>();

  /// <summary>
  /// Disables the effect as soon as the component starts, so no frame is recoloured until other
  /// code enables it again.
  /// </summary>
  protected override void Start()
  {
    GetComponent<HSVColorCorrection>().enabled = false;
  }

  /// <summary>
  /// Recomputes the coefficients on every frame, so a setter change shows on the next render.
  /// </summary>
  private void OnRenderImage(RenderTexture source, RenderTexture destination)
  {
    float redHueX = _colorHSV[0].Value * _colorHSV[0].Saturation * Mathf.Cos(_colorHSV[0].Hue * Mathf.PI / 180);
    float redHueY = _colorHSV[0].Value * _colorHSV[0].Saturation * Mathf.Sin(_colorHSV[0].Hue * Mathf.PI / 180);

    float greenHueX = _colorHSV[1].Value * _colorHSV[1].Saturation * Mathf.Cos(_colorHSV[1].Hue * Mathf.PI / 180);
    float greenHueY = _colorHSV[1].Value * _colorHSV[1].Saturation * Mathf.Sin(_colorHSV[1].Hue * Mathf.PI / 180);

    float blueHueX = _colorHSV[2].Value * _colorHSV[2].Saturation * Mathf.Cos(_colorHSV[2].Hue * Mathf.PI / 180);
    float blueHueY = _colorHSV[2].Value * _colorHSV[2].Saturation * Mathf.Sin(_colorHSV[2].Hue * Mathf.PI / 180);

    // With hue 0 and saturation and value 1 on all three channels, the rows come out as (1, 0, 0),
    // (0, 1, 0) and (-0.001, -0.001, 1).
    RX = 0.299f * _colorHSV[0].Value + 0.701f * redHueX + 0.168f * redHueY;
    RY = 0.587f * _colorHSV[0].Value - 0.587f * redHueX + 0.330f * redHueY;
    RZ = 0.114f * _colorHSV[0].Value - 0.114f * redHueX - 0.497f * redHueY;

    GX = 0.299f * _colorHSV[1].Value - 0.299f * greenHueX - 0.328f * greenHueY;
    GY = 0.587f * _colorHSV[1].Value + 0.413f * greenHueX + 0.035f * greenHueY; 
    GZ = 0.114f * _colorHSV[1].Value - 0.114f * greenHueX + 0.292f * greenHueY;

    BX = 0.299f * _colorHSV[2].Value - 0.300f * blueHueX + 1.250f * blueHueY;
    BY = 0.587f * _colorHSV[2].Value - 0.588f * blueHueX - 1.050f * blueHueY;
    BZ = 0.114f * _colorHSV[2].Value + 0.886f * blueHueX - 0.203f * blueHueY;

    // Packed as (hue, saturation, value), matching the x, y, z layout ChangeMaterials reads from
    // tone vectors.
    HSVRed = new Vector3(_colorHSV[0].Hue, _colorHSV[0].Saturation, _colorHSV[0].Value);
    HSVGreen = new Vector3(_colorHSV[1].Hue, _colorHSV[1].Saturation, _colorHSV[1].Value);
    HSVBlue = new Vector3(_colorHSV[2].Hue, _colorHSV[2].Saturation, _colorHSV[2].Value);

    material.SetFloat("_RX", RX);
    material.SetFloat("_RY", RY);
    material.SetFloat("_RZ", RZ);

    material.SetFloat("_GX", GX);
    material.SetFloat("_GY", GY);
    material.SetFloat("_GZ", GZ);

    material.SetFloat("_BX", BX);
    material.SetFloat("_BY", BY);
    material.SetFloat("_BZ", BZ);

    Graphics.Blit(source, destination, material);
  }

  public void SetHSVData()
  {
    _HSVData.SetNewColorSetup(HSVRed, HSVGreen, HSVBlue);
  }

  public float RedHue
  {
    set
    {
      _colorHSV[0].Hue = value;
    }
  }
  public float RedSaturation
  {
    set
    {
      _colorHSV[0].Saturation = value;
    }
  }
  public float RedValue
  {
    set
    {
      _colorHSV[0].Value = value;
    }
  }

  public float GreenHue
  {
    set
    {
      _colorHSV[1].Hue = value;
    }
  }
  public float GreenSaturation
  {
    set
    {
      _colorHSV[1].Saturation = value;
    }
  }
  public float GreenValue
  {
    set
    {
      _colorHSV[1].Value = value;
    }
  }

  public float BlueHue
  {
    set
    {
      _colorHSV[2].Hue = value;
    }
  }
  public float BlueSaturation
  {
    set
    {
      _colorHSV[2].Saturation = value;
    }
  }
  public float BlueValue
  {
    set
    {
      _colorHSV[2].Value = value;
    }
  }

  [SerializeField]
  public enum ColorSetupName
  {
    /// <summary>
    /// None and Grayscale are the two values ChangeMaterials handles specially; any other name
    /// leads to the HSV shader there.
    /// </summary>
    None,
    Grayscale,
    Fox,
    Ladybug,
    Lion,
    Seal,
    Pig,
    Tiger,
    Unicorn,
    Tomato,
    DiscoBall,
    Magical,
    Koala,
    Puppy
  }
}
