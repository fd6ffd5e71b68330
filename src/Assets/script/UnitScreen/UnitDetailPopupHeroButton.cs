/*
 * Opens the detail popup for the hero at the current position, reusing the base class's press
 * scaling.
 */
using UnityEngine;

public class UnitDetailPopupHeroButton : UnitDetailPopupStartButton
{
    void OnMouseUpAsButton()
    {
        AdsManager.ReportEvent("Button Unit Info");
        transform.localScale = scaleStart;
        UnitDetailPopup.Show(PresetData.GetHeroIdAt(UnitConstants.xNow));
    }
}
