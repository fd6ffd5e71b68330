/*
 * Plays one clip with volume v times settingSfx, rechecked every frame. When the clip stops, the
 * object is either destroyed or returned to a pool. Pooling means parenting it to soundUnused,
 * adding it to graveyardSoundX and deactivating it, which only happens when a gameplay-constants
 * object was found.
 */
using UnityEngine;

[RequireComponent (typeof(AudioSource))]
public class AudioOnce : MonoBehaviour {
	GameplayConstants script;
	GameplayPvpConstants script2;

	AudioClip sound;
	float volume;
	bool isInit = false;

	bool isDestroy = false;

	public void Init (AudioClip s, float v) {
		// Looks up the constants only when neither is set yet, so a pooled object reused later
		// keeps the ones it found first. Only GamePlayOther and GamePlayOtherPvp get one.
		if (script == null && script2 == null) {
            if (Application.loadedLevelName == "GamePlayOther") script = GameplayConstants.gc;
			else if (Application.loadedLevelName == "GamePlayOtherPvp") script2 = GameplayPvpConstants.gc;
		}
		sound = s;
		volume = v;
		if (sound != null) {
			audio.clip = sound;
			audio.volume = volume * GameData.settingSfx;
			audio.Play();
		}
		isInit = true;
	}
	/// <summary>
	/// Skips the scene lookup. With isDestroy false and nothing found earlier, the object is
	/// therefore destroyed rather than pooled.
	/// </summary>
	public void Init (AudioClip s, float v, bool isDestroy) {
		this.isDestroy = isDestroy;
		sound = s;
		volume = v;
		if (sound != null) {
			audio.clip = sound;
			audio.volume = volume * GameData.settingSfx;
			audio.Play();
		}
		isInit = true;
	}
	
	void Update () {
		if (isInit == true) {

			if(audio.volume != volume * GameData.settingSfx){
				audio.volume = volume * GameData.settingSfx;
			}

			if (audio.isPlaying == false) {
				if (isDestroy == true) {
					Destroy(gameObject);
				} else {
					if (script != null || script2 != null) {
						// isInit is cleared so a pooled object stays idle until Init is called
						// again.
						isInit = false;
						if (script != null) {
							transform.parent = script.soundUnused;
							script.graveyardSoundX.Add(gameObject);
						} else if (script2 != null){
							transform.parent = script2.soundUnused;
							script2.graveyardSoundX.Add(gameObject);
						}
						gameObject.SetActive(false);
					} else {
						Destroy (gameObject);
					}
				}
			}
		}
	}
}
