// Stand-in for Unity's Behaviour: a component that can be enabled and disabled.
namespace UnityEngine;

public class Behaviour : Component
{
    bool m_Enabled = true;

    public bool enabled
    {
        get => m_Enabled;
        set
        {
            if (m_Enabled == value)
                return;
            m_Enabled = value;
            if (this is MonoBehaviour b)
                Engine.UpdateState(b);
        }
    }

    public bool isActiveAndEnabled => m_Enabled && m_GameObject.activeInHierarchy;
}
