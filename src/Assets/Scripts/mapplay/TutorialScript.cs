using System.Collections.Generic;
using UnityEngine;

// The tutorial on the "Tutorial" object: the screens advance nowTutorial and call Show() for the step's panel and text.
// Step 44 ends it (45: skipped).
public class TutorialScript : MonoBehaviour
{
	public const int END = 44;
	public static int nowTutorial = 0;

	public GameObject panel;
	public GameObject arrow;
	public TextMesh text;
	public List<string> steps = new List<string>();

	public void Show()
	{
		if (nowTutorial >= END)
		{
			UserData.isTutorial = 1;
			UserData.tutorial = true;
			UserData.SaveUserData();
			panel.SetActive(false);
			arrow.SetActive(false);
			return;
		}
		panel.SetActive(true);
		arrow.SetActive(true);
		text.text = nowTutorial < steps.Count ? steps[nowTutorial].Replace("@", "\n") : string.Empty;
	}

	public void ArrowQuit()
	{
		arrow.SetActive(false);
	}
}
