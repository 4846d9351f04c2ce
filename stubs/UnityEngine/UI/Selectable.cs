// Stand-in for Unity's UI Selectable, Button, Slider and Scrollbar: values and events, driven by the code or the host.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI;

public class Selectable : MonoBehaviour
{
    public bool interactable = true;
}

public class Button : Selectable
{
    [Serializable] public class ButtonClickedEvent : UnityEvent { }

    public ButtonClickedEvent onClick = new ButtonClickedEvent();
}

public class Slider : Selectable
{
    [Serializable] public class SliderEvent : UnityEvent<float> { }

    public float minValue, maxValue = 1f;
    [SerializeField] float m_Value;
    public SliderEvent onValueChanged = new SliderEvent();

    // Clamped to the range; a change raises onValueChanged.
    public float value
    {
        get => m_Value;
        set
        {
            float v = Mathf.Clamp(value, minValue, maxValue);
            if (v == m_Value)
                return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }
}

public class Scrollbar : Selectable
{
    [Serializable] public class ScrollEvent : UnityEvent<float> { }

    public ScrollEvent onValueChanged = new ScrollEvent();
}
