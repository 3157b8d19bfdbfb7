/*
 * Scenario stage popup that adds nothing to MapPopup and behaves exactly like it.
 */
using UnityEngine;
using UnityEngine.UI;
using SolnoTec.UI;
using Pelvazo.Map.Logic;

namespace Pelvazo.Popups
{
    public class MapPopupScenario : MapPopup
    {
    }
}
