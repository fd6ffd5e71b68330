/*
 * Sends a click to LogLog by this object's own name, "Print", "Clean" or "Stop"; other names do
 * nothing.
 */
using UnityEngine;

public class LogLogButton : MonoBehaviour {
	public GameObject LogLogParent;
	
	void OnMouseUpAsButton() {
		if(gameObject.name == "Print") {
			LogLogParent.GetComponent<LogLog>().Print();
		}
		else if(gameObject.name == "Clean") {
			LogLogParent.GetComponent<LogLog>().Clean();
		}
		else if(gameObject.name == "Stop") {
			LogLogParent.GetComponent<LogLog>().Stop();
		}
	}
}
