// Stand-in for the Standard Assets CrossPlatformInput Joystick: an on-screen stick driven by touches on its rect.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput;

[RequireComponent(typeof(RectTransform))]
public class Joystick : MonoBehaviour
{
    public float movementRange = 100f;

    int m_Finger = -1, m_Frame = -1;
    Vector2 m_Start, m_Direction;

    // The held offset from where the touch began, over movementRange, at most length 1.
    public Vector2 direction { get { Poll(); return m_Direction; } }

    // From a touch that began on the rect until that finger's touch ends.
    public bool IsJoystickHolded()
    {
        Poll();
        return m_Finger >= 0;
    }

    void Update() => Poll();

    // Reads the frame's touches once, whoever asks first.
    void Poll()
    {
        if (!EngineHost.inFrame || m_Frame == Time.frameCount || !isActiveAndEnabled)
            return;
        m_Frame = Time.frameCount;
        foreach (Touch t in Input.touches)
        {
            if (m_Finger < 0 && t.phase == TouchPhase.Began && RectTransformUtility.RectangleContainsScreenPoint((RectTransform)transform, t.position))
            {
                m_Finger = t.fingerId;
                m_Start = t.position;
            }
            if (t.fingerId != m_Finger)
                continue;
            if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
            {
                m_Finger = -1;
                m_Direction = Vector2.zero;
            }
            else
                m_Direction = Vector2.ClampMagnitude((t.position - m_Start) / movementRange, 1f);
        }
    }

    void OnDisable()
    {
        m_Finger = -1;
        m_Direction = Vector2.zero;
    }
}
