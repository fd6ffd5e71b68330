/*
 * Static per-battle kill and loss counters, with battle start, update and end passed on to
 * PlayRecorder.
 */
using UnityEngine;

public class GameStat : MonoBehaviour {

	public static int unitKilled = 0;
	public static int unitLost;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public static void Reset() {
		unitKilled = 0;
		unitLost = 0;

		PlayRecorder.Init();
	}

	public static void UpdateStat() {
		PlayRecorder.Record();
	}

	public static bool CheckDead(int owner, float prevHealth, float curHealth) {
		bool is_dead = false;

		// Counts only the crossing to zero or below: 5 then 0 counts, but 0 then -3 does not.
		// Owner 1 counts as a loss.
		if(prevHealth > 0 && curHealth <= 0) {
			is_dead = true;
			if(owner == 1) {
				unitLost ++;
			} else {
				unitKilled ++;
			}
		}

		return is_dead;
	}

	public static void Stop(bool isWin) {
		PlayRecorder.Save(isWin);
	}


}
