using UnityEngine;
using System.Collections.Generic;

public class PVPInspector : MonoBehaviour {

	public bool isLoadingPVPList;

	public int pvpEnemyData;

	[SerializeField]
	public List<StructPVPData> pvpEnemies = new List<StructPVPData>();

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// Mirrors ServerPVPData every frame for the inspector. The list is the same instance, not
		// a copy.
		isLoadingPVPList = ServerPVPData.isLoadingPVPList;
		pvpEnemies = ServerPVPData.pvpEnemies;

	}
}
