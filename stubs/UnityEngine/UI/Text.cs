// Stand-in for Unity's UI Text: keeps the text and its style; nothing is drawn.
namespace UnityEngine.UI;

public class Text : Graphic
{
    public string text = "";
    public Font font;
    public int fontSize = 14;
    public FontStyle fontStyle;
    public TextAnchor alignment;
    public VerticalWrapMode verticalOverflow;
}
