// Stand-in for Unity's RectTransform: a UI rectangle laid out from its parent's rect, anchors and pivot.
namespace UnityEngine;

public sealed class RectTransform : Transform
{
    public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
    public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
    public Vector2 pivot = new Vector2(0.5f, 0.5f);
    public Vector2 sizeDelta = new Vector2(100f, 100f);
    // The pivot's offset from the anchors' reference point; the local position follows from it.
    public Vector2 anchoredPosition;

    // A canvas with no rect above it fills the screen, its lower left corner at world (0, 0).
    bool IsRootCanvas
    {
        get
        {
            if (m_Parent is RectTransform || m_GameObject == null)
                return false;
            return m_GameObject.GetComponent<Canvas>() != null;
        }
    }

    Rect ParentRect => m_Parent is RectTransform p ? p.rect : default;

    Vector2 AnchorReference
    {
        get
        {
            Rect p = ParentRect;
            return new Vector2(p.x + p.width * (anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x),
                               p.y + p.height * (anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y));
        }
    }

    public override Vector3 localPosition
    {
        get
        {
            if (IsRootCanvas)
                return new Vector3(Screen.width * pivot.x, Screen.height * pivot.y, 0f);
            Vector2 r = AnchorReference;
            return new Vector3(r.x + anchoredPosition.x, r.y + anchoredPosition.y, m_LocalPosition.z);
        }
        set
        {
            Vector2 r = AnchorReference;
            anchoredPosition = new Vector2(value.x - r.x, value.y - r.y);
            m_LocalPosition.z = value.z;
        }
    }

    // In local space: the pivot is at (0, 0).
    public Rect rect
    {
        get
        {
            Vector2 size;
            if (IsRootCanvas)
                size = new Vector2(Screen.width, Screen.height);
            else
            {
                Rect p = ParentRect;
                size = new Vector2(p.width * (anchorMax.x - anchorMin.x) + sizeDelta.x, p.height * (anchorMax.y - anchorMin.y) + sizeDelta.y);
            }
            return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
        }
    }
}
