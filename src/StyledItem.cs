using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This is the base for combo box item views. Every getter here returns null and Populate does
/// nothing, so callers must handle null unless a subclass overrides them.
/// </summary>
public class StyledItem : MonoBehaviour 
{
    /// <summary>
    /// Base class you can relay your data through from the combobox, 
    /// mostly used for images or content with linked indeces.
    /// </summary>
    public virtual void Populate(object o)
    { }

    /// <summary>
    /// Get the selectable of the item
    /// </summary>
    public virtual Selectable GetSelectable()
    { return null; }

    /// <summary>
    /// Get the button component of the item
    /// </summary>
    public virtual Button GetButton()
    { return null; }

    /// <summary>
    /// Get the text component of the item
    /// </summary>
    public virtual Text    GetText()
    { return null; }

    /// <summary>
    /// Get the RawImage of the item
    /// </summary>
    public virtual RawImage GetRawImage()
    { return null; }

    /// <summary>
    /// Get the Image component of the item
    /// </summary>
    public virtual Image GetImage()
    { return null; }
}
