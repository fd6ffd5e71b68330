using System.Collections.Generic;
using UnityEngine;

// The tutorial on the "Tutorial" object: the screens advance nowTutorial and call Show() for the step's panel and text.
// Step 44 ends it (45: skipped). A step that only shows text goes on with a tap on the tutorial.
public class TutorialScript : MonoBehaviour
{
	public const int END = 44;
	public static int nowTutorial = 0;
	public static readonly List<int> TAP_STEPS = new List<int> { 0, 1, 2, 3, 4, 6, 8, 15, 17, 19, 21, 25, 27, 28, 30, 32, 35, 43 };

	public GameObject panel;
	public GameObject arrow;
	public TextMesh text;
	public List<string> steps = new List<string>();

	public void Show()
	{
		if (nowTutorial >= END)
		{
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

	void OnMouseUpAsButton()
	{
		if (panel.activeSelf && TAP_STEPS.Contains(nowTutorial))
		{
			nowTutorial++;
			Show();
		}
	}

	public void ArrowQuit()
	{
		arrow.SetActive(false);
	}
}
