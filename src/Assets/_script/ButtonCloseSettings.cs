/*
 * Close button of the settings panel. At start it loads the saved music and sound volumes from
 * PlayerPrefs into GameData and hides the panel. On click it saves the volumes, sets
 * Time.timeScale to 1.5, hides the panel and resets MapplayConstants.back.
 */
using UnityEngine;

public class ButtonCloseSettings : MonoBehaviour {
    
	/// <summary>
	/// Found before the panel is hidden, because GameObject.Find skips inactive objects; the static
	/// field keeps the reference after that.
	/// </summary>
	public static GameObject settingInstance = null;
    private float x0, y0, z0;

	// Use this for initialization
	void Start () {
        // 加载设置
		if (PlayerPrefs.HasKey("settingBgm"))
			GameData.settingBgm = PlayerPrefs.GetFloat("settingBgm");
		if (PlayerPrefs.HasKey("settingSfx"))
			GameData.settingSfx = PlayerPrefs.GetFloat("settingSfx");

        // 默认不显示设置
		settingInstance = GameObject.Find("Setting");
        settingInstance.SetActive(false);

        x0 = transform.localScale.x;
        y0 = transform.localScale.y;
        z0 = transform.localScale.z;
	}

	
	
	void OnMouseDown() {
		transform.localScale = new Vector3(x0 * 0.9f, y0 * 0.9f, z0);
	}
	
	void OnMouseUp() {
		transform.localScale = new Vector3(x0, y0, z0);
	}

	void OnMouseUpAsButton() {

		// 保存设置
		PlayerPrefs.SetFloat("settingBgm", GameData.settingBgm);
		PlayerPrefs.SetFloat("settingSfx", GameData.settingSfx);
		PlayerPrefs.Save();
		
		// 关闭窗口
        Time.timeScale = 1.5f;
		// This Find succeeds only while the panel is active.
		GameObject.Find("Setting").SetActive(false);
		//back
		if(MapplayConstants.back == 1){
			MapplayConstants.back = 0;
		}

		AdsManager.ReportEvent("Button Close Settings" + Application.loadedLevelName);
	}
}
