/*
 * Plays a clip on repeat and keeps the sound object at its target's x and y while keeping its own
 * z. Volume is v times settingBgm and is rechecked every frame, so changes to the setting apply at
 * once. Update does nothing until Init has run.
 */
using UnityEngine;

public class AudioLoop : MonoBehaviour {
    AudioSource audioSource;
	AudioLoop audioLoop;
	AudioClip sound;
	float volume;
	bool isInit = false;
	GameObject target;

	public void Init (AudioClip s, float v, GameObject t) {
        audioSource = gameObject.GetComponent<AudioSource>();
        audioLoop = gameObject.GetComponent<AudioLoop>();

		sound = s;
		volume = v;
		target = t;
		if (sound != null) {
			audio.clip = sound;
			// Example: v 0.5 with settingBgm 0.8 gives volume 0.4.
			audio.volume = volume * GameData.settingBgm;
			audio.Play();
		}
		isInit = true;
	}

	void Update () {
		if (isInit == true) {
			// A stopped clip is restarted, which is what makes the sound loop.
			if (audio.isPlaying == false) {
				audio.Play();
			}

            try
            {
                if(audio.volume != volume * GameData.settingBgm)
                {
                    audio.volume = volume * GameData.settingBgm;
                }
                // When target is null, the NullReferenceException thrown here is caught below and
                // the sound object is destroyed.
                transform.position = new Vector3(target.transform.position.x, target.transform.position.y, transform.position.z);
            }
            catch(System.NullReferenceException e)
            {
                e.ToString();
                Destroy(this.gameObject);

                if(audioSource == null)
                {
                    audioSource = null;
                }
                if(audioLoop == null)
                {
                    audioLoop = null;
                }
            }
		}
	}
}
