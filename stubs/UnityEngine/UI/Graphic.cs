// Stand-in for Unity's UI Graphic, Image and RawImage: coloured rectangles that keep what the code sets.
namespace UnityEngine.UI;

[RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
public abstract class Graphic : MonoBehaviour
{
    public Color color = Color.white;
    public Material material;
    public RectTransform rectTransform => transform as RectTransform;
}

public class Image : Graphic
{
    public Sprite sprite;
}

public class RawImage : Graphic { }
