/*
 * Runs a repeating stage disaster. Init reads stage settings and spawn positions. Update then
 * counts down disasterTime, darkens sr, spawns disaster prefabs during disasterTimeAction,
 * brightens sr again and restarts the countdown. step holds the phase: 1 darken, 2 spawn, 3
 * brighten, 4 reset.
 */
using UnityEngine;
using System.Collections;

public class GameplayDisaster : MonoBehaviour {

	public SpriteRenderer sr;
	
	Transform disaster;
	float xMin;
	float xMax;
	float y;
	int step;
	bool isStartDisaster;
	int timeDisasterReal = 13;
	
	float timeDisaster = 13f;
	
	bool goDisaster;
	
	public void Init () {
		disaster = Resources.Load<Transform>("Disaster/"+GameData.stage.disasterType);
		// The spawn range starts at spawns[0] while the left castle has health and at spawns[1]
		// otherwise; it always ends at spawns[2].
		if (GameData.stage.castleLeftHealth!=0) {
			xMin = GameplayConstants.gc.spawns[0].transform.position.x;
		} else {
			xMin = GameplayConstants.gc.spawns[1].transform.position.x;
		}
		xMax = GameplayConstants.gc.spawns[2].transform.position.x;
		y = GameplayConstants.gc.spawns[1].transform.position.y;
		timeDisaster = GameData.stage.disasterTime;
		goDisaster = true;
	}
	
	void Update () {
		if (goDisaster) {
			if (!isStartDisaster) {
				if (timeDisaster>0) {
					timeDisaster -= Time.deltaTime;
				} else {
					step = 1;
					isStartDisaster = true;
				}
			} else {
				StartDisaster();
			}
		}
	}
	
	void StartDisaster () {
		if (step==1) {
			// Color falls 0.01 per frame, so from full white it takes about 61 frames to drop
			// below 0.4.
			if (sr.color.r>=0.4f) {
				sr.color -= new Color (0.01f, 0.01f, 0.01f, 0f);
			} else {
				step = 2;
				timeDisaster = GameData.stage.disasterTimeAction;
				timeDisasterReal = (int) timeDisaster;
			}
		} else if (step==2) {
			if (timeDisasterReal!=0){
				timeDisaster -= Time.deltaTime;
			} else {
				step = 3;
			}
			// Spawns whenever the whole-second count changes to a multiple of 3. With
			// disasterTimeAction 10 that happens at 9, 6, 3 and 0, and step 3 follows on the next
			// frame.
			if ((int)timeDisaster!=timeDisasterReal) {
				timeDisasterReal = (int)timeDisaster;
				if (timeDisasterReal%3==0) {
					StartCoroutine (DisasterCoroutine());
				}
			}
		} else if (step==3) {
			if (sr.color.r<1f) {
				sr.color += new Color(0.01f,0.01f,0.01f,0f);
			} else {
				step = 4;
			}
		} else if (step==4) {
			// Clearing isStartDisaster makes Update count down again; step stays 4 until that
			// countdown ends and sets it to 1.
			timeDisaster = GameData.stage.disasterTime;
			timeDisasterReal = (int) timeDisaster;
			isStartDisaster = false;
		}
	}
	
	IEnumerator DisasterCoroutine() {
		Transform disasterReal = Instantiate(disaster,new Vector3(0f,0f,0f),Quaternion.identity) as Transform;
		// The position is set one frame after instantiation: a random x in [xMin, xMax], the
		// stored y, and z -6.
		yield return new WaitForEndOfFrame();
		disasterReal.localPosition = new Vector3(Random.Range(xMin,xMax),y,-6f);
		yield return new WaitForEndOfFrame();
	}
}
