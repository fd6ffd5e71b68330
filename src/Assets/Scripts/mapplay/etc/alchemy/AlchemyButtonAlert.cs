/*
 * Handles a button inside the alchemy alert. "ButtonYes" subtracts GetPrice() crystals, raises the
 * temple level at position xNow - 1 and calls SetTempleArea to refresh the view.
 */
using UnityEngine;

public class AlchemyButtonAlert : MonoBehaviour {
    private float x0, y0, z0;
    private AlchemyConstants script;

    private void Start()
    {
        script = GameObject.Find("Constants").GetComponent<AlchemyConstants>();
    }

    void OnMouseDown()
    {
        x0 = transform.localScale.x;
        y0 = transform.localScale.y;
        z0 = transform.localScale.z;
        transform.localScale = new Vector3(x0 * 0.9f, y0 * 0.9f, z0);
    }

    void OnMouseUp()
    {
        transform.localScale = new Vector3(x0, y0, z0);
    }

    void OnMouseUpAsButton()
    {
        transform.localScale = new Vector3(x0, y0, z0);
        if (gameObject.name == "ButtonYes")
        {
            UserData.crystalPoint -= script.GetPrice();
            UserData.templeLevel[script.xNow - 1]++;
            script.SetTempleArea();
        }
        // This runs for both buttons, so any click closes the alert.
        transform.parent.gameObject.SetActive(false);
    }
}
