using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Spine;

/// <summary>
/// Pooled arrow: flies a parabola from the shooter toward a target and damages the first opposing
/// character it touches. Otherwise it lands at a jittered ground height and goes back to the pool.
/// </summary>
public class CharacterPvpProjectile : MonoBehaviour
{
	/** OBJEK UTAMA **/
	private GameplayPvpConstants script;
	
	/** OBJEK MILIK PENYERANG **/
	private GameObject plane;

	private Transform cacheTransform;
	private Transform cacheFromTransform;
	
	/** PARABOLA & LINEAR **/
	private float xNow;
	private float yNow;
	private float planeY;
	private float v0; // kecepatan awal
	private float angle;		
	private float gravity;
	private float tNow;
	private float xBefore;
	private float yBefore;
	private float angleBefore;
	private float angleAfter;
	
	/** STATUS BAIK MULAI MAUPUN TIDAK **/
	private bool projectileStart;
	private bool isArea;
	private bool special;
	
	/** BAGIAN BATU **/
	private bool isGround; //cek apakah panah telah mengenai tanah
	private int timeGround;

	/** STATUS **/
	private int characterOwner;
	private int targetEffect;
	private int status;
	
	/** OTHER **/
	private int id;

	/** COLLIDER HANYA DI SENJATA LAIN **/
	private BoxCollider2D bc;
	
	/** INIT **/
	public void InitProjectile(GameObject from, Vector3 target, int ownerNumber, int ailment , bool area, bool s)
	{
		if(script == null)
		{
			script = GameplayPvpConstants.gc;
		}
		
		cacheTransform = transform;
		cacheFromTransform = from.transform;
		
		special = s;
		
		xNow = cacheFromTransform.position.x;
		yNow = cacheFromTransform.position.y;

		float distanceTravelled = Mathf.Abs(target.x - xNow);
		float distancePeak = (target.y - yNow);
		timeGround = 0;
		angle = 5;
		angleBefore = cacheFromTransform.parent.localScale.x * -angle;
		gravity = 0.1f;
		tNow = 0f;

		/** MEMBUAT ARAH PANAH MENUJU TARGET **/
		do 
		{
			// Starts at 6° and raises the angle 1° until v0 is real. From y = x·tanθ −
			// g·x²/(2·v0²·cos²θ), the root is negative while d·tanθ < h. With d 10 and h 2 that
			// needs tanθ > 0.2, so it stops at 12°. With d 10 and h 0 it stops at 6°, v0 ≈ 2.19.
			angle++;
			
			float tmpAngle = angle * 3.14f / 180f;
			
			v0 = Mathf.Sqrt((gravity*distanceTravelled*distanceTravelled)/(2*Mathf.Cos(tmpAngle)*Mathf.Cos(tmpAngle)*(Mathf.Tan(tmpAngle) * distanceTravelled - distancePeak)));

		}while(float.IsNaN(v0));

		angleBefore = cacheFromTransform.parent.localScale.x * -angle;

		if(cacheFromTransform.parent.localScale.x > 0) // ke kanan
		{
			// cos(180−θ) = −cos θ, so a shooter with positive x scale fires toward negative x, and
			// the arrow sprite is flipped to match.
			angle = 180 - angle; // arah panah ke kanan
			
			//memunculkan arah panah
			cacheTransform.localScale = new Vector3(-1 * cacheFromTransform.parent.localScale.x, cacheFromTransform.parent.localScale.y, cacheFromTransform.parent.localScale.z);
		}
		
		if(plane == null)
			plane = GameObject.Find("SpawnCenter");
		characterOwner = ownerNumber;
		status = ailment;
		isArea = area;
		isGround = false;
		id = cacheFromTransform.parent.gameObject.GetComponent<CharacterPvpGlobal>().GetPresetCharacter().id;
		
		if(bc == null)
		{
			bc = gameObject.GetComponent<BoxCollider2D>();
		}
		bc.enabled = true;
		
		enabled = true;
		
		Destroy(GetComponent<CharacterProjectile>()); // hilangkan CharacterProjectile agar tidak terjadi tumpangtindih
		
		if(plane != null) // mulai melakukan Projectile yang sifatnya paraboloid agar tidak menumpuk dengan Event pada Spine (Hanya memunculkan hiasan semata)
		{
			xBefore = xNow;
			yBefore = yNow;

			// Integer Random.Range gives -10..9, so the landing height varies from -0.30 to +0.27
			// around SpawnCenter.
			planeY = plane.transform.position.y + Random.Range(-10, 10) * 0.03f; // menambah randomness pada panah
		}
		else
		{
			DestroyArrow();
		}
		
		if(float.IsNaN(v0)) // antisipasi jika v0 (kecepatan awal) panah adalah NaN (Not a Number)
		{
			DestroyArrow();
		}
		else
		{
			projectileStart = true;
		}
	}
	
	/** FIXED UPDATE **/
	private void FixedUpdate()
	{
		if(projectileStart)
		{
			Fly();
		}
		
		if(isGround)
		{
			timeGround ++;
			// Counted in physics steps, so the delay follows Time.fixedDeltaTime.
			if(timeGround >= 60) // panah yang diatas tanah akan menghilang dalam 1 detik
			{
				DestroyArrow();
			}
		}
	}
	
	/** COLLIDER **/
	private void OnTriggerEnter2D(Collider2D c)
	{
		if(projectileStart)
		{
			CharacterPvpGlobal cg = c.transform.parent.GetComponent<CharacterPvpGlobal>();
			
			if(isCharacterPlayer() && isCharacterEnemy(c))
			{
				Process(cg, c);
			}
			else if(isCharacterEnemy() && isCharacterPlayer(c))
			{
				Process(cg, c);
			}
		}
	}
	
	private void Process(CharacterPvpGlobal cg, Collider2D c)
	{
		// The collider and projectileStart are cleared first, so later triggers from this arrow
		// deal no more damage.
		bc.enabled = false;
		
		isGround = false; // bukan pada kondisi mencapai tanah, melainkan musuh
		timeGround = 0;
		projectileStart = false;

		cg.ApplyDamage(cacheFromTransform.parent.gameObject, status, special);
		
		spawnHitEffect("thunder", c.gameObject);
	}
	
	/** MENGERAKAN PROJECTILE NYA **/
	private void Fly()
	{
		float x, y;
		
		// The time step is 10/v0, so slow launches run their arc faster: v0 2.19 advances t by
		// about 4.57 per second.
		float flightSpeed = (1 / v0)*10f; // kecepatan terbang panah agar lebih cepat disesuaikan berdasarkan v0 (kecepatan awal yang ada pada script panah)
		tNow += flightSpeed*Time.deltaTime;

		x = v0 * Mathf.Cos(angle * 3.14159265f/180) * tNow;
		y = v0 * Mathf.Sin(angle * 3.14159265f/180) * tNow - (0.5f) * gravity * tNow * tNow;

		// Moves by the change between this and the previous arc point, so the path is applied
		// relative to where the body already is.
		rigidbody2D.MovePosition(rigidbody2D.position + new Vector2(xNow + x - xBefore, yNow + y - yBefore));
		
		angleAfter = Mathf.Atan2((yNow + y - yBefore), (xNow + x - xBefore))* 180 / 3.14159265f;
		// Turns by the change in travel direction so the arrow keeps pointing along its path.
		cacheTransform.localEulerAngles += new Vector3(0, 0, angleAfter - angleBefore);

		xBefore = xNow + x;
		yBefore = yNow + y;
		
		angleBefore = angleAfter;
			
		if(cacheTransform.position.y <= planeY) // pecahkan projectile 
		{
			bc.enabled = false;
			isGround = true;
			projectileStart = false;

			// Area projectiles are destroyed on landing; others stay until the ground timer pools
			// them.
			if(isArea)
			{
				Destroy(gameObject);
			}
		}
	}
	
	/** MENGHILANGKAN PANAH **/
	private void DestroyArrow()
	{
		script.graveyardArrow[id].Add(gameObject);
		gameObject.SetActive(false);
		isGround = false;
		timeGround = 0;
		projectileStart = false;
	}
	
	/** EFEK OBJEK **/
	private bool isCharacterEnemy()
	{
		if(characterOwner == 0 || characterOwner == 2) // Character Kubu Pemain Jahat
		{
			return true;
		}
		return false;
	}
	
	private bool isCharacterPlayer()
	{
		if(characterOwner == 1) // Character Kubu Pemain Baik
		{
			return true;
		}
		return false;
	}
	
	private bool isCharacterPlayer(Collider2D c)
	{
		if(c.transform.parent.gameObject.name.Contains("Player"))
		{
			return true;
		}
		return false;
	}
	
	private bool isCharacterEnemy(Collider2D c)
	{
		if(c.transform.parent.gameObject.name.Contains("Enemy"))
		{
			return true;
		}
		return false;
	}
	
	/** EFEK HITS **/
	private void spawnHitEffect(string he, GameObject t)
	{
		StartCoroutine(HitEffectCoroutine(he, t));
	}
	
	private IEnumerator HitEffectCoroutine(string he, GameObject t)
	{
		GameObject photonEffect = null;
		
		Transform impact = t.transform;
		if(script.graveyardEffect.Count == 0)
		{
			photonEffect = Instantiate(GameplayPvpConstants.gc.prefabEffect, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
			yield return new WaitForEndOfFrame();
			
			photonEffect.transform.parent = script.gamePlay.transform;
		}
		else
		{
			photonEffect = script.graveyardEffect[0];
			script.graveyardEffect.RemoveAt(0);
			yield return new WaitForEndOfFrame();
		}

		photonEffect.transform.localPosition = new Vector3(impact.localPosition.x, impact.localPosition.y, impact.localPosition.z - 0.01f);
		
		photonEffect.GetComponent<CharacterEffect>().InitX(t, he);
		yield return new WaitForEndOfFrame();
		
		// The arrow returns to the pool only after the hit effect is set up, two frames after the
		// hit.
		script.graveyardArrow[id].Add(gameObject);
		gameObject.SetActive(false);
	}
}
