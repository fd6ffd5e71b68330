/*
 * Closes the unit detail popup, which is this button's parent, on a click or the Escape key. The
 * button shrinks to 90% while pressed, and closing asks the unit screen to refresh through
 * UnitNextPrev.isRefresh.
 */
using UnityEngine;

public class UnitDetailPopupCloseButton : MonoBehaviour
{

    private Vector3 scaleStart = Vector3.zero;
    private Vector3 scaleDown = Vector3.zero;

    void Start()
    {
        scaleStart = transform.localScale;
        scaleDown = new Vector3(scaleStart.x * 0.9f, scaleStart.y * 0.9f, 1f);

    }

    void Update()
    {
        // android back button
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The Android back button arrives as Escape, so it closes the popup through the same
            // path as a click.
            OnMouseUpAsButton();
        }
    }


    void OnMouseDown()
    {
        transform.localScale = scaleDown;
    }

    void OnMouseUp()
    {
        transform.localScale = scaleStart;
    }

    
    void OnMouseUpAsButton()
    {
        AdsManager.ReportEvent("Button Unit Info Close");
        transform.localScale = scaleStart;
        transform.parent.gameObject.SetActive(false);
        UnitNextPrev.isRefresh = true;
    }
}
