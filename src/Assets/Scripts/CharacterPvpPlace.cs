using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sits on a child of the gameplay camera. Dragging or the arrow/Q/E keys scroll the camera between
/// two boundary markers. A tap places a Call To Arms rally point or casts the selected hero skill.
/// </summary>
public class CharacterPvpPlace : MonoBehaviour
{
	private GameplayPvpConstants script;
	
	/** POSISI CAMERA **/
	private const float SCROLL_SPEED = 0.2f; // kecepatan scroll yang akan dilakukan / kecepatan camera keyboard
	
	private float touchX0;
	private float touchX;
	
	private float rPos;
	private float lPos;
		
	/** CAMERA **/
	private Transform cam;

	private Transform gamePlay;
	
	private Transform leftBoundary;
	private Transform rightBoundary;
	
	private List<GameObject> units = new List<GameObject>();
	private List<int> lining = new List<int>();
	
	private Camera cameraComponent;

	private GameObject spawnCenter;
	private GameObject eventBg;
	
	private bool isClicked; /** apa bila layar ditekan **/
	private bool isMoved = true;

	private Vector3 wp; // pengambilan koordinat tekanan layar
	
	private bool isScrollKeyHit;
	private int scrollDirection;
	private float scrollFactor;
	
	/// <summary>
	/// Audio slot per skill id; ids not listed use slot 3.
	/// </summary>
	private static Dictionary<int,int> SkillAudioId = new Dictionary<int, int>()
	{
		{2, 2}, 
		{3, 3},
		{5, 2}, 
		{6, 3},
		{8, 2}, 
		{9, 3},
		{11, 2}, 
		{12, 3},
		{14, 2}, 
		{15, 3},
		{17, 2}, 
		{18, 3},
		{56, 2}, 
		{57, 3},
		{65, 2}, 
		{66, 3}
	  };

	private void Start()
	{
		cam = transform.parent; // dapatkan game object darimana shader ini diassign = camera
		cameraComponent =cam.GetComponent<Camera>();
		script = GameplayPvpConstants.gc;
		
		eventBg = FindTransform(GameObject.Find("UI").transform, "EventBg").gameObject;
		
		gamePlay = script.gamePlay;
		
		leftBoundary = FindTransform(gamePlay, "LeftBoundary");
		rightBoundary = FindTransform(gamePlay, "RightBoundary");
		
		rPos = rightBoundary.position.x; // dapatkan posisi kanan boundary
		lPos = leftBoundary.position.x; // dapatkan posisi kiri boundary
		
		lining = UserData.characterFormation;
		
		spawnCenter = GameObject.Find("SpawnCenter");
		
		// units holds Unit1..Unit9, so index i is slot i+1.
		for(int i = 1; i <= 9; i++)
		{
			units.Add(GameObject.Find("Unit" + i.ToString()));
		}
	}
	
	private void Update()
	{
		/** PENCEGAHAN BERUBAH PAS PAUSE SAJA **/
		if(Time.timeScale < 0.5f) // jeda permainan atau tampilkan pilihan menu
		{
			return;
		}
		
		/** SENTUH LAYAR SAAT MULAI **/
		if(Input.GetKeyDown(KeyCode.Mouse0)) // ketika tombol mouse kiri ditekan
		{
			wp = cameraComponent.ScreenToWorldPoint(Input.mousePosition); // ambil koordinat /**DIAMBIL DARI KAMERA**/
			
			// Presses at or below world y -1.6 start no drag and leave isMoved set, so their
			// release is not treated as a tap.
			if(wp.y > -1.6f)
			{
				isMoved = false;
				isClicked = true;
			
				touchX = cam.position.x - wp.x;
				touchX0 = wp.x;
			}
			else
			{
				isMoved = true;
				isClicked = false;
			}
		}
		
		/** SENTUH LAYAR SAAT SELESAI **/
		if(Input.GetKeyUp(KeyCode.Mouse0))
		{
			isClicked = false;
			
			wp = cameraComponent.ScreenToWorldPoint(Input.mousePosition);
			
			ClickFunction();
		}
		
		/** GAMBAR BERGERAK **/
		if(isClicked)
		{
			float triggeredTouchX = cam.position.x;
			
			// The camera centre is kept 10 units inside each boundary. Crossing ends the drag and
			// snaps back: with rPos 50 and camera x 41, it moves by -(41+10-50) = -1 to 40.
			if(triggeredTouchX + 10f > rPos) // pencegahan agar gambar tidak keluar dari batas kanan
			{
				isClicked = false;
				cam.Translate(new Vector3(-1*(triggeredTouchX + 10f - rPos), 0, 0));
			}
			else if(triggeredTouchX - 10f < lPos) // pencegahan agar gambar tidak keluar dari batas kiri
			{
				isClicked = false;
				cam.Translate(new Vector3(-1*(triggeredTouchX - 10f - lPos), 0, 0));
			}
			else
			{
				wp = cameraComponent.ScreenToWorldPoint(Input.mousePosition);

				float offsetTouch = cam.position.x - wp.x;
				// Moving the camera opposite to the pointer's world shift brings the grabbed world
				// point back under the pointer, so touchX0 stays the drag anchor.
				cam.Translate(new Vector3(-1 * (wp.x - touchX0), 0, 0)); // lakukan scroll
				touchX0 = wp.x - (wp.x - touchX0);
				
				// Once the pointer's offset from the camera shifts a unit from where it was
				// pressed, release counts as a drag, not a tap.
				if(Mathf.Abs(offsetTouch - touchX) >= 1f)
				{
					isMoved = true;
				}
			}
			
		}
		
		if(Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.Q)) // jika keyboard panah kiri ditekan
		{
			float triggerScroll = cam.position.x; // ambil koordinat kamera sekarang
			
			if(!isScrollKeyHit)
			{
				// A new key press restarts acceleration. While the key is held, speed grows by
				// 0.005 per frame from 0.2, e.g. 0.25 after ten frames.
				scrollFactor = 0;
			}
			scrollDirection = 1;
			isScrollKeyHit = true;
			
			if(triggerScroll - 10f <= lPos) // pencegahan agar gambar tidak keluar dari batas kiri
			{
				cam.Translate(new Vector3 (-1*(triggerScroll - 10f - lPos), 0, 0));
				scrollFactor = 0;
			}
			else
			{
				scrollFactor += .005f;
				cam.Translate(new Vector3(-1 * (SCROLL_SPEED+scrollFactor), 0, 0));
				triggerScroll = cam.position.x;
				// Clamped again after moving, since one step can overshoot the boundary.
				if(triggerScroll - 10f < lPos) // pencegahan agar gambar tidak keluar dari batas kiri
				{
					cam.Translate(new Vector3(-1 * (triggerScroll - 10f - lPos), 0, 0));
					scrollFactor = 0;
				}
			}
		}
		else if(Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.E)) // jika keyboard panah kanan ditekan
		{
			float triggerScroll = cam.position.x;
			
			if(!isScrollKeyHit)
			{
				scrollFactor = 0;
			}
			scrollDirection = -1;
			isScrollKeyHit = true;
			
			if(triggerScroll + 10f >= rPos) // pencegahan agar gambar tidak keluar dari batas kanan
			{
				cam.Translate(new Vector3 (-1 * (triggerScroll + 10f - rPos), 0, 0));
				scrollFactor = 0;
			}
			else
			{
				scrollFactor += .005f;
				cam.Translate(new Vector3(SCROLL_SPEED + scrollFactor, 0 ));
				triggerScroll = cam.position.x;
				if(triggerScroll + 10f > rPos) // pencegahan agar gambar tidak keluar dari batas kanan
				{
					cam.Translate(new Vector3 (-1 * (triggerScroll + 10f - rPos), 0, 0));
					scrollFactor = 0;
				}
			}
		
		}
		else // jika tidak tekan keyboard
		{
			// After release the camera glides on in the last direction, slowing by 0.02 per frame
			// until SCROLL_SPEED + scrollFactor reaches zero. From a speed of 0.25 that takes
			// about 13 frames.
			if(scrollFactor * -1 < SCROLL_SPEED )
			{
				isScrollKeyHit = false;
				scrollFactor -= .02f;
				
				if(scrollDirection > 0)
				{
					cam.Translate(new Vector3(-1 * (SCROLL_SPEED + scrollFactor), 0, 0));
					
					float triggerScroll = cam.position.x;
					
					if(triggerScroll - 10f < lPos) // pencegahan agar gambar tidak keluar dari batas kiri
					{
						cam.Translate(new Vector3(-1 * (triggerScroll - 10f - lPos), 0, 0));
						scrollFactor = 0;
					}
				}
				else if(scrollDirection < 0)
				{
					cam.Translate(new Vector3(SCROLL_SPEED + scrollFactor, 0));
					
					float triggerScroll = cam.position.x;
					
					if(triggerScroll + 10f > rPos) // pencegahan agar gambar tidak keluar dari batas kanan
					{
						cam.Translate(new Vector3 (-1 * (triggerScroll + 10f - rPos), 0, 0));
						scrollFactor = 0;
					}
				}
			}
		}
	}
	
	private void ClickFunction()
	{
		// Only a tap acts; a drag just scrolls.
		if(!isMoved)
		{
			if(script.SkillUnit == 2) // jika skill yang dipilih adalah Call To Arms
			{
				for(int i = 0; i < 9; i++) // lakukan pengecekan pada 9 Character
				{
					// lining holds one entry per slot, with 0 for an empty slot; nonzero values
					// key countCharacter.
					if(lining[i] != 0)
					{
						CharacterPvpActive characterUnit = units[i].GetComponent<CharacterPvpActive>();
						
						if(characterUnit.buttonActive) // jika tombol masih bisa dipilih
						{
							characterUnit.xGlobal = wp.x - spawnCenter.transform.position.x; // ambil posisi x untuk disimpan di Character Global
							characterUnit.buttonActive = false; // false agar tidak ada duplikasi kemunculan Rally Point
							FindTransform(units[i].transform, "BorderActive").gameObject.SetActive(false);
							
							List<GameObject> charas = script.countCharacter[lining[i]];
							
							for(int a = 0; a < charas.Count; a++)
							{
								CharacterPvpGlobal cg = charas[a].GetComponent<CharacterPvpGlobal>();
								// Each character gets its own offset to the tapped x.
								cg.ForcedMove(wp.x - charas[a].transform.position.x);
								cg.arrowActiveGO.SetActive(false);
							}
						}
					}
				}

				if(CharacterPvpActive.countSelected > 0) // lakukan pengecekan apakah ada tombol Character yang dipilih
				{
					StartCoroutine(RallyPointCoroutine()); //instantiate Rally Point
					AudioClick(); // suara ketika tombol diklik
					CharacterPvpActive.countSelected = 0; // reset kembali countSelected menjadi 0
				}
				
				eventBg.SetActive(false);
			}
			else if(script.SkillUnit == 1 && CharacterPvpActive.indexStatic != 0) // jika skill yang dipilih adalah Hero
			{
				// indexStatic is 1-based, hence n-1. Slots 2-3, 5-6 and 8-9 cast for heroes 1, 2
				// and 3. Any other index casts nothing but still marks the skill used and clears
				// the selection.
				int n = CharacterPvpActive.indexStatic;
				
				units[n-1].transform.FindChild("BorderActive").gameObject.SetActive(false);
				units[n-1].transform.FindChild("BorderContent").GetComponent<SpriteRenderer>().color = new Color(.3f, .3f, .3f, 1);
				
				if(n >= 2 && n <= 3) // player1
				{
					SummonSkill(script.heroPlayer1, units[n-1].GetComponent<CharacterPvpActive>().presetSkill, wp.x);
				}
				else if(CharacterPvpActive.indexStatic >= 5 && CharacterPvpActive.indexStatic <= 6) // player2
				{
					SummonSkill(script.heroPlayer2, units[n-1].GetComponent<CharacterPvpActive>().presetSkill, wp.x);
				}
				else if(CharacterPvpActive.indexStatic >= 8 && CharacterPvpActive.indexStatic <= 9) // player3
				{
					SummonSkill(script.heroPlayer3, units[n-1].GetComponent<CharacterPvpActive>().presetSkill, wp.x);
				}
				
				script.skills[n-1] = false;
				CharacterPvpActive.indexStatic = 0;
				
				if((script.rallyPoint != null) && (spawnCenter != null)) // instantiate Rally Point
				{
					StartCoroutine(RallyPointCoroutine());
					AudioClick(); // suara ketika tombol diklik
				}
				
				eventBg.gameObject.SetActive(false);
			}
		}
	}
	
	private IEnumerator RallyPointCoroutine()
	{
		// Instantiate runs when StartCoroutine is called, before the first yield, so the rally
		// point uses this tap's wp.
		Transform rallyPoint = Instantiate(script.rallyPoint.transform, new Vector3(wp.x, spawnCenter.transform.position.y, spawnCenter.transform.position.z - 0.05f), Quaternion.identity) as Transform;
		rallyPoint.parent = gamePlay;
		yield return new WaitForEndOfFrame();
		
		rallyPoint.GetComponent<EffectRallyPoint>().Init();
		yield return new WaitForEndOfFrame();
	}

	private IEnumerator SkillCoroutine(GameObject chara, PresetSkill preskill, float positionSkill)
	{
		PresetCharacter preChara = chara.GetComponent<CharacterPvpGlobal>().GetPresetCharacter();
		string[] audios = chara.GetComponent<CharacterPvpGlobal>().audios;

		int audioNumber = 3;

		yield return new WaitForEndOfFrame();

		if (SkillAudioId.ContainsKey(preskill.id))
		{
			audioNumber = SkillAudioId [preskill.id];
		}

		// Skill prefabs are loaded once and cached per skill id in resourceSkill.
		if(!(string.IsNullOrEmpty(PresetDefault.SKILL_PREFABS_ID[preskill.id]))) // jika skill bukan efek suara
		{
			if(script.resourceSkill[preskill.id] == null)
			{
				script.resourceSkill[preskill.id] = Resources.Load<GameObject>("Prefab Skill/" + PresetDefault.SKILL_PREFABS_ID[preskill.id]); // tentukan lokasi dan nama skill
				yield return new WaitForEndOfFrame();
			}

			GameObject obj = Instantiate(script.resourceSkill[preskill.id] , new Vector3(positionSkill , spawnCenter.transform.position.y ,  - 10), Quaternion.identity) as GameObject; /** -10 agar berada di belakang serangan **/
			obj.GetComponent<CharacterPvpSkill>().Init(preskill, chara);
			
			yield return new WaitForEndOfFrame();
		}
		
		if(audios.Length > 0 && audios[audioNumber] != null)
		{
			// Each hero has four audio slots, so hero sequence 2 with slot 3 gives index 11.
			int indeks = PresetData.GetHeroSequenceFromId(preChara.id) * 4 + audioNumber;

			if(script.audioHero[indeks] == null)
			{
				script.audioHero[indeks] = Resources.Load<AudioClip>("Audio/" + audios[audioNumber]);
				yield return new WaitForEndOfFrame();
			}
			
			GameObject soundEffect = Instantiate(GameData.audioOnce, new Vector3(transform.position.x, transform.position.y, 0), Quaternion.identity) as GameObject; //instantiate Audio
			yield return new WaitForEndOfFrame();
			
			soundEffect.GetComponent<AudioOnce>().Init(script.audioHero[indeks], 1f, true); // Init AudioOnce sesuai audio yang ditugaskan
		}
		
		yield return new WaitForEndOfFrame();
	}

	private void SummonSkill(GameObject chara, PresetSkill preskill, float positionSkill)
	{
		StartCoroutine(SkillCoroutine(chara, preskill, positionSkill));
	}
	
	private Transform FindTransform(Transform parent, string name)
	{
		if(parent.name.Equals(name))
		{
			return parent;
		}
		
		foreach(Transform child in parent)
		{
			Transform result = FindTransform(child, name);
			
			if(result != null)
				return result;
		}
		
		return null;
	}
	
	private void AudioClick()
	{
		StartCoroutine(AudioClickCoroutine(GameplayPvpConstants.gc.ao));
	}
	
	private IEnumerator AudioClickCoroutine(AudioClip source)
	{
		GameObject soundEffect = Instantiate(GameData.audioOnce, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		yield return new WaitForEndOfFrame();
		
		soundEffect.GetComponent<AudioOnce>().Init(source, 0.5f, true); // Init AudioOnce sesuai audio yang ditugaskan
		yield return new WaitForEndOfFrame();
	}

}
