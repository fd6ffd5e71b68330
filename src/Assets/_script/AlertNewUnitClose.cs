using UnityEngine;

public class AlertNewUnitClose : MonoBehaviour {

	public GameObject panel;
    
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Reports the dismissal before hiding the panel, which must be assigned.
    /// </summary>
    void OnMouseUpAsButton()
    {
		AdsManager.ReportEvent("Button Dismiss New Unit");
        // 窗口关闭
		panel.SetActive (false);
    }
}
