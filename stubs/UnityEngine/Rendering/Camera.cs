// Stand-in for Unity's Camera: a perspective view used for screen rays; nothing is drawn.
using System;

namespace UnityEngine;

public sealed class Camera : Behaviour
{
    public float fieldOfView = 60f;
    public float nearClipPlane = 0.3f;

    // The first enabled camera on an active object tagged "MainCamera", else the first enabled camera.
    public static Camera main
    {
        get
        {
            Camera first = null;
            foreach (GameObject go in Engine.sceneObjects)
            {
                if (!go.activeInHierarchy)
                    continue;
                Camera c = go.GetComponent<Camera>();
                if (c == null || !c.enabled)
                    continue;
                if (go.tag == "MainCamera")
                    return c;
                first ??= c;
            }
            return first;
        }
    }

    // From the near plane through the pixel, with fieldOfView as the vertical angle.
    public Ray ScreenPointToRay(Vector3 pos)
    {
        float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        float aspect = Screen.width / (float)Screen.height;
        var local = new Vector3((2f * pos.x / Screen.width - 1f) * tan * aspect, (2f * pos.y / Screen.height - 1f) * tan, 1f);
        Vector3 dir = transform.rotation * local;
        return new Ray(transform.position + dir * nearClipPlane, dir);
    }
}
