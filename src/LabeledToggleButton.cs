/*
 * Extends the toggle graphics update so that, after the base update, the first Text on this object
 * or its children takes the toggled or untoggled color serialized here.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class LabeledToggleButton : ToggleButton
{
    #region Variables

    [SerializeField]
    private Color _toggledLabelColor;

    [SerializeField]
    private Color _untoggledLabelColor;

    #endregion // Variables
    
    #region Protected & Abstract Methods
    
    protected override void UpdateToggleGraphics()
    {
        base.UpdateToggleGraphics();
        
        // Update text color
        GetComponentInChildren<Text>().color = (_isToggled) ? _toggledLabelColor : _untoggledLabelColor;
    }

    #endregion // Protected & Abstract Methods
}
