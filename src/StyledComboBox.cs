using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The combo box of the Styled Combo Box UI asset, as far as the game uses it: it keeps the
/// entries it is given as its items.
/// </summary>
public class StyledComboBox : MonoBehaviour
{
    public List<object> items = new List<object>();

    public void AddItems(params object[] list)
    {
        items.AddRange(list);
    }
}
