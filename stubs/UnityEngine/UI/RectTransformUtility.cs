// Stand-in for Unity's RectTransformUtility: screen-point tests on overlay UI, where world units are pixels.
namespace UnityEngine;

public static class RectTransformUtility
{
    // Rotation is ignored: the rect's corners are mapped to the screen and compared.
    public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
    {
        Rect r = rect.rect;
        Vector2 a = rect.TransformPoint(r.min), b = rect.TransformPoint(r.max);
        return screenPoint.x >= Mathf.Min(a.x, b.x) && screenPoint.x <= Mathf.Max(a.x, b.x)
            && screenPoint.y >= Mathf.Min(a.y, b.y) && screenPoint.y <= Mathf.Max(a.y, b.y);
    }
}
