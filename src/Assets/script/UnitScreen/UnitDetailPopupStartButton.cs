/*
 * Button that opens the detail popup for its id, falling back to character 1 when id is not
 * positive. Its press scaling is inherited by the hero button.
 */
using UnityEngine;

public class UnitDetailPopupStartButton : MonoBehaviour
{
    public int id;
    protected Vector3 scaleStart = Vector3.zero;
    protected Vector3 scaleDown = Vector3.zero;

    void Start()
    {
        UnitInfo ui = gameObject.GetComponent<UnitInfo>();
        // When UserData.tutorial is false this component disables itself; otherwise it disables
        // any UnitInfo on the same object.
        if (!UserData.tutorial)
        {
            enabled = false;
        }

        else if (ui != null)
        {
            ui.enabled = false;
        }

        scaleStart = transform.localScale;
        scaleDown = new Vector3(scaleStart.x * 0.9f, scaleStart.y * 0.9f, 1f);
    }

    void Update()
    {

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
        transform.localScale = scaleStart;
        if (id > 0)
        {
            UnitDetailPopup.Show(id);
        }
        else
        {
            UnitDetailPopup.Show(1);
        }
    }


}
