// Stand-in for Unity's Canvas, CanvasRenderer and CanvasGroup: UI roots and draw state; nothing is drawn.
namespace UnityEngine;

public enum RenderMode { ScreenSpaceOverlay = 0 }

// A canvas with no RectTransform parent covers the screen (see RectTransform).
[RequireComponent(typeof(RectTransform))]
public sealed class Canvas : Behaviour
{
    public RenderMode renderMode;
    public int sortingOrder;
}

public sealed class CanvasRenderer : Component { }

public sealed class CanvasGroup : Behaviour { }
