/*
 * Copies the slot values into UserData.characterFormation, then persists them through LocalData.
 */
using UnityEngine;

public class TacticSave : MonoBehaviour {
	void OnMouseUpAsButton(){		
		GameObject.Find("_Module").GetComponent<TacticModule>().Save();
		LocalData.UpdateUserCharacterFormation(UserData.characterFormation);
	}
}
