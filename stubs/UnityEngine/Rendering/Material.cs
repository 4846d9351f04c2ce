// Stand-in for Unity's Material: keeps the textures and colour the code sets.
using System.Collections.Generic;

namespace UnityEngine;

public class Material : Object
{
    Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

    public Material(Material source)
    {
        name = source.name;
        color = source.color;
        m_Textures = new Dictionary<string, Texture>(source.m_Textures);
    }
    internal Material() { }

    internal override Object CloneAsset() => new Material(this);

    public Color color = Color.white;
    public void SetTexture(string name, Texture value) => m_Textures[name] = value;
}
