/*
 * Fills a popup with up to five newly available units. The title is singular or plural, and the
 * icons are centred by choosing a starting x and stepping by 2. Each shown slot gets the unit's
 * icon and price.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlertNewUnit : MonoBehaviour {
	public TextMesh titleText;
	public List<GameObject> iconFrame;
	public List<SpriteRenderer> iconPlaceholder;
	public List<TextMesh> iconPriceText;


	// Use this for initialization
	void Start () {
		SetIcons();
	}
	
	// Update is called once per frame
	void Update () {
	}

	void SetIcons() {	
		float posX = 0;
		List<int> characterNewIndex = MapLevelConstants.DetectNewlyAvailableUnits();

		if(characterNewIndex.Count > 1) {
			titleText.text = "new units available";
		}
		else {
			titleText.text = "new unit available";
		}

		// Start x values by count: 5 or more gives -4, 4 gives -3, 3 gives -2, 2 gives -1. With 0
		// or 1 it stays 0. For example, three units sit at -2, 0 and 2.
		if(characterNewIndex.Count >= 5) {
			posX = -4;
		}
		else if(characterNewIndex.Count == 4) {
			posX = -3;
		}
		else if(characterNewIndex.Count == 3) {
			posX = -2;
		}
		else if(characterNewIndex.Count == 2) {
			posX = -1;
		}
		else if(characterNewIndex.Count == 1) {
			posX = 0;
		}

		// All three lists must hold at least five entries. Slots past the count are hidden, and
		// units beyond the fifth are not shown.
		for(int i = 0; i < 5; i++) {
			Vector3 pos = new Vector3(posX, iconFrame[i].transform.position.y, iconFrame[i].transform.position.z);

			if(i < characterNewIndex.Count) { 
				iconFrame[i].transform.position = pos;
				iconFrame[i].SetActive(true);
				// Both the icon ID and the price are looked up by the same unit index.
				iconPlaceholder[i].sprite = Resources.Load<Sprite>("Icon Unit/" + PresetDefault.CHARA_ICON_ID[characterNewIndex[i]]);
				iconPlaceholder[i].gameObject.SetActive(true);
				
				PresetCharacter chara = UserData.characterSet[characterNewIndex[i]];
				iconPriceText[i].text = chara.price.ToString();
			}
			else {
				iconFrame[i].SetActive(false);
			}

			posX += 2;
		}
	}
}
