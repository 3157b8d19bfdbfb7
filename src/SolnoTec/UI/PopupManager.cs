using UnityEngine;
using DG.Tweening;

namespace SolnoTec.UI
{
    // Has the popup been accepted or rejected?
    public enum PopupReturnState
    {
        Null,
        Cancel,
        Accept
    }

    // All popup states
    public enum PopupState
    {
        Opening,     // Popus process animation in
        Open,        // Popup is open
        Closing,     // Popup animates closed
        Closed       // Popup is fully animated and closed
    }

}
