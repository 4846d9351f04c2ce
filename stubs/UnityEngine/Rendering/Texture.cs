// Stand-in for Unity's Texture, Texture2D, Sprite and Font: blank placeholders (art is not loaded).
namespace UnityEngine;

public class Texture : Object
{
    protected Texture() { }
}

public class Texture2D : Texture
{
    public Texture2D(int width, int height) { }
}

public sealed class Sprite : Object
{
    Sprite() { }
    public Texture2D texture { get; private set; }
    public Rect rect { get; private set; }

    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
}

public sealed class Font : Object
{
    public Material material { get; set; } = new Material();
}
