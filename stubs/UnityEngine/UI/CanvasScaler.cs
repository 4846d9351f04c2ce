// Stand-in for Unity's CanvasScaler and GraphicRaycaster: keep their settings (layout ignores the scale).
namespace UnityEngine.UI;

public class CanvasScaler : MonoBehaviour
{
    public enum ScaleMode { ScaleWithScreenSize = 1 }

    public ScaleMode uiScaleMode;
    public Vector2 referenceResolution = new Vector2(800f, 600f);
}

public class GraphicRaycaster : MonoBehaviour { }
