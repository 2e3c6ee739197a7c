/*
 * On wider screens, with an aspect ratio above 0.6 such as 1536×2048 at 0.75, switches the
 * CanvasScaler to a 1536×2048 reference matched on height and widens the grid and button spacing;
 * 1080×1920, at 0.5625, keeps the scene's settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScale : MonoBehaviour
{
    [SerializeField]
    private RectTransform[] _header;
    [SerializeField]
    private GridLayoutGroup _grid;
    [SerializeField]
    private HorizontalLayoutGroup _buttons;

    void Awake ()
    {
        var aspectRatio = (float)Screen.width / (float)Screen.height;
        if (aspectRatio > 0.6f)
        {
            GetComponent<CanvasScaler>().referenceResolution = new Vector2(1536, 2048);
            GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
            if (_grid != null)
            {
                _grid.spacing = new Vector2(200, _grid.spacing.y);
            }
            if (_buttons != null)
            {
                _buttons.spacing = 125;
            }
        }
	}
}
