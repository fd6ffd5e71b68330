/*
 * Pop-up text that scales in, holds, fades out, then adds its GameObject to a graveyard list. Init
 * restarts the sequence, and FixedUpdate runs it as a three-phase state machine kept in type.
 */
using UnityEngine;

public class GameplayDamage : MonoBehaviour {
	
	TextMesh script;
	GameplayConstants script2;
	GameplayPvpConstants script3;
	Transform cacheTransform;
	
	float time;
	bool isInit;
	int type = 1;
	float incrementalY;
	
	public void Init (int d) {
		Init (""+d);
	}
	
	public void Init (string msg) {
		
		cacheTransform = transform;
		
		if (script==null) {
			script = cacheTransform.GetComponent<TextMesh>();
		}
		
		// Picks the constants holder only on the first Init, by scene name: "GamePlayOther" uses
		// GameplayConstants, and any other scene uses the PvP one.
		if (script2==null&&script3==null) {
			if (Application.loadedLevelName.Equals("GamePlayOther")) {
				script2 = GameplayConstants.gc;
			} else {
				script3 = GameplayPvpConstants.gc;
			}
		}
		
		gameObject.SetActive(true);
		
		script.text = ""+msg;
		
		cacheTransform.localScale = new Vector3(0f,0f,0f);
		
		time = 0f;
		type = 1;
		incrementalY = 1f;
		
		script.color = new Color (script.color.r,script.color.g,script.color.b,1f);
		
		isInit = true;
		
	}
	
	void FixedUpdate () {
		if (isInit) {
			// The rise halves each step (1, 0.5, 0.25...), so the total lift approaches 2 units.
			cacheTransform.localPosition += new Vector3(0f,incrementalY,0f);
			incrementalY *= 0.5f;
			if (type==1) {
				// Growth of 0.04 per step reaches 0.12 on the third step, so phase 2 begins on the
				// fourth.
				if (cacheTransform.localScale.x>=0.1f) {
					type = 2;
				} else {
					cacheTransform.localScale += new Vector3(0.04f,0.04f,0.04f);
				}
			} else if (type==2) {
				if (time>=0.2f) {
					type = 3;
				} else {
					time += Time.fixedDeltaTime;
				}
			} else {
				// Alpha drops 0.1 per step, so the fade takes about ten fixed steps; clearing
				// isInit then stops all motion until the next Init.
				if (script.color.a<=0f) {
					if (script2!=null) {
						script2.graveyardText.Add (gameObject);
					} else if (script3!=null) {
						script3.graveyardText.Add (gameObject);
					}
					isInit = false;
				} else {
					script.color += new Color (0f,0f,0f,-0.1f);
				}
			}
		}
	}
	
}
