/*
 * Feeds the configured List into the sibling StyledComboBox at start, then removes itself.
 */
using UnityEngine;

[RequireComponent(typeof(StyledComboBox))]
public class ComboBoxItemList : MonoBehaviour 
{
    public string[] List;
	
	// Use this for initialization
	void Start () 
    {
        GetComponent<StyledComboBox>().AddItems(List);
        Destroy(this);
	}
}
