// Stand-in for Unity's Renderer and MeshRenderer: keep the materials and state the code sets; nothing is drawn.
namespace UnityEngine;

public class Renderer : Component
{
    public bool enabled = true;
    public Material[] sharedMaterials = new Material[0];

    public Material sharedMaterial
    {
        get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null;
        set => sharedMaterials = new[] { value };
    }
    public Material material { get => sharedMaterial; set => sharedMaterial = value; }
    public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
}

public sealed class MeshRenderer : Renderer { }
