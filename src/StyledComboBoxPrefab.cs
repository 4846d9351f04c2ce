using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This holds references to the parts of a combo box prefab. It is filled in the Inspector and has
/// no behaviour of its own.
/// </summary>
public class StyledComboBoxPrefab : MonoBehaviour {
    
    /// <summary>
    /// The prefab that will hold the list item we are creating.
    /// </summary>
    public RectTransform menuItem;

    /// <summary>
    /// The root prefab where the <see cref="menuItem"/> will reside.
    /// Handles the collapse height animation.
    /// </summary>
    public RectTransform itemRoot;

    /// <summary>
    /// A panel that holds the items, also handles the fade out animation
    /// </summary>
    public CanvasGroup itemPanel;
}
