/*
 * Button that shrinks to 90% in x and y while pressed and, when clicked, restores its scale and
 * hides the object named "Alert". It hides itself at start while TutorialScript.nowTutorial is
 * below 44.
 */
using UnityEngine;

public class ButtonCancelWar : MonoBehaviour {

    private float x0, y0, z0;

    // Use this for initialization
    void Start()
    {
        if (TutorialScript.nowTutorial < 44)
            gameObject.SetActive(false);

        // 退出战斗
        x0 = transform.localScale.x;
        y0 = transform.localScale.y;
        z0 = transform.localScale.z;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnMouseDown()
    {
        transform.localScale = new Vector3(x0 * 0.9f, y0 * 0.9f, z0);
    }

    void OnMouseUp()
    {
        transform.localScale = new Vector3(x0, y0, z0);
    }

    void OnMouseUpAsButton()
    {
        transform.localScale = new Vector3(x0, y0, z0);
        // GameObject.Find returns only active objects, so this works only while the alert is
        // showing.
        GameObject.Find("Alert").SetActive(false);
    }
}
