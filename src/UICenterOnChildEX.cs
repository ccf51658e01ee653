// The project's own NGUI extension (not stock NGUI): centres a draggable panel on its nearest child.
using UnityEngine;

/// <summary>
/// Sits on the panel of a DragPanelManager. DragPanelManager moves the pages itself and calls
/// ReSetCenterObject when it puts the panel back on its first page.
/// </summary>
public class UICenterOnChildEX : MonoBehaviour
{
    /// <summary>The child the panel is centred on; null when none is chosen.</summary>
    public GameObject centeredObject;

    /// <summary>Forgets the centred child, so the panel is centred afresh from its reset position.</summary>
    public void ReSetCenterObject()
    {
        centeredObject = null;
    }
}
