/*
 * Flies a pooled projectile from a shooter toward a target along a ballistic arc, stepping it on
 * physics frames. InitProjectile must be called before each use: it resets state, finds a launch
 * angle and speed, and turns the collider on. Fly moves the rigidbody along the arc and turns the
 * sprite to face along it. The first opposite-side character touched takes damage and gets a hit
 * effect. On landing below a slightly randomised ground line the projectile stays for 60 fixed
 * steps before returning to its owner's pool in script.graveyardArrow, while area projectiles are
 * destroyed on landing.
 */
using UnityEngine;
using System.Collections;

public class CharacterProjectile : MonoBehaviour
{
    //World setting
    private GameplayConstants script;

    //Fly processing
    private float v0, angle, gravity;
    /// <summary>
    /// Launch point and the parametric flight time.
    /// </summary>
    private float xNow, yNow, tNow;
    /// <summary>
    /// Landing height: SpawnCenter y plus a random offset from −0.30 to 0.27 in steps of 0.03,
    /// since the integer Random.Range excludes 10.
    /// </summary>
    private float planeY;

    private bool projectileStart = false;

    //Collider
    private GameObject plane;

    /// <summary>
    /// Position and heading from the previous step; Fly moves and rotates by the difference from
    /// these values.
    /// </summary>
    private float xBefore, yBefore;
    private float angleBefore, angleAfter;
    private bool special;

    private Transform cacheTransform;
    private Transform cacheFromTransform;
    private BoxCollider2D bc;

    //construct data
    private int characterOwner;
    private int targetEffect;
    /// <summary>
    /// Ailment code passed on to ApplyDamage.
    /// </summary>
    private int status;
    private bool isArea;
    private bool isGround;
    /// <summary>
    /// Shooter's character id, which picks the pool list in graveyardArrow.
    /// </summary>
    private int id;
    /// <summary>
    /// Fixed steps spent on the ground; at 60 the projectile is pooled.
    /// </summary>
    private int timeGround;

    /// <summary>
    /// from is a child of the shooter; the sign of the shooter's localScale.x gives the facing.
    /// </summary>
    public void InitProjectile(GameObject from, Vector3 target, int ownerNumber, int ailment, bool area, bool s)
    {
        if (script == null)
        {
            script = GameplayConstants.gc;
        }

        cacheTransform = transform;
        cacheFromTransform = from.transform;
        special = s;

        xNow = cacheFromTransform.position.x;
        yNow = cacheFromTransform.position.y;

        // Horizontal distance is kept at 0.01 or more, so the speed formula never divides by zero.
        float x = Mathf.Max(Mathf.Abs(target.x - xNow), 0.01f);
        float y = target.y - yNow;
        timeGround = 0;
        angle = 5f;
        
     
        

        angleBefore = cacheFromTransform.parent.localScale.x * angle * -1;
        gravity = 0.1f;
        tNow = 0;
		// Finds the lowest whole-degree angle, starting at 6°, for which v0 = sqrt(g x² / (2cos²θ
		// (x tanθ − y))) is real; below it x tanθ < y and the root is NaN. Example: x 10, y 2, g
		// 0.1: at 11° 1.94 − 2 < 0, at 12° about 0.126, giving v0 ≈ 6.44.
		do {
			angle += 1;
			float theta = angle * 3.1415927f / 180f;
			v0 = Mathf.Sqrt((gravity * x * x) / (2 * Mathf.Cos(theta) * Mathf.Cos(theta) * ((Mathf.Tan(theta) * x) - y)));
		} while (float.IsNaN (v0));
        angleBefore = cacheFromTransform.parent.localScale.x * angle * -1;
        // A positive parent scale means the shooter faces −x, so the angle is mirrored to 180 − θ
        // and the sprite is flipped to match.
        if (cacheFromTransform.parent.localScale.x > 0)
        {
            angle = 180f - angle;
            cacheTransform.localScale = new Vector3(-1f * cacheFromTransform.parent.localScale.x, cacheFromTransform.parent.localScale.y, cacheFromTransform.parent.localScale.z);
        }
        //plane find
        if (plane == null)
        {
            plane = GameObject.Find("SpawnCenter");
        }

        characterOwner = ownerNumber;
        status = ailment;
        isArea = area;
        isGround = false;

        id = cacheFromTransform.parent.gameObject.GetComponent<CharacterGlobal>().GetPresetCharacter().id;

        if (bc == null)
        {
            bc = gameObject.GetComponent<BoxCollider2D>();
        }

        bc.enabled = true;
        enabled = true;
		Destroy (GetComponent<CharacterPvpProjectile> ());

        if (plane != null)
        {
            xBefore = xNow;
            yBefore = yNow;

            planeY = plane.transform.position.y + (Random.Range(-10, 10) * 0.03f);
        }
        else
        {
            DestroyArrow();
        }

        if (float.IsNaN(v0))
        {
            DestroyArrow();
        }
        else
        {
            projectileStart = true;
        }
    }

    /// <summary>
    /// Flight and the ground timer both count physics steps.
    /// </summary>
    void FixedUpdate()
    {
        if (projectileStart)
        {
            Fly();
        }

        if (isGround)
        {
            timeGround++;
            if (timeGround >= 60)
            {
                DestroyArrow();
            }
        }
    }

    /// <summary>
    /// Only while flying. Player projectiles (owner 1) hit colliders whose parent name contains
    /// "Enemy"; enemy projectiles (owner 0 or 2) hit those whose parent name contains "Player".
    /// </summary>
    void OnTriggerEnter2D(Collider2D c)
    {
        if (projectileStart)
        {
            CharacterGlobal cg = c.transform.parent.GetComponent<CharacterGlobal>();
            if (isCharacterPlayer() && isCharacterEnemy(c))
            {
                Process(cg, c);
            }
            else if (isCharacterEnemy() && isCharacterPlayer(c))
            {
                Process(cg, c);
            }
        }
    }

    /// <summary>
    /// Any qualifying contact stops the projectile, but damage and the hit effect apply only when
    /// the target is within 15 units horizontally of the shooter.
    /// </summary>
    private void Process(CharacterGlobal cg, Collider2D c)
    {
        bc.enabled = false;
        isGround = true;
        timeGround = 0;
        projectileStart = false;
        // pengecekan jarak agar hit object tidak terlalu jauh jaraknya
        if (Mathf.Abs(cg.transform.position.x - cacheFromTransform.position.x) < 15)
        {
            cg.ApplyDamage(cacheFromTransform.parent.gameObject, status, special);
            spawnHitEffect("thunder", c.gameObject);
        }
    }

    /// <summary>
    /// The time step is 10 / v0 times the frame time. The position comes from the closed-form arc
    /// relative to the launch point, the rigidbody moves by the change since the last step, and the
    /// sprite rotates by the change in direction.
    /// </summary>
    void Fly()
    {
        float derivX, derivY;

        float flightSpeed = (1 / v0) * 10;

        tNow += flightSpeed * Time.deltaTime;

        derivX = v0 * Mathf.Cos(angle * 3.1415927f / 180) * tNow;
        derivY = v0 * Mathf.Sin(angle * 3.1415927f / 180) * tNow - 0.5f * gravity * tNow * tNow;

        rigidbody2D.MovePosition(rigidbody2D.position + new Vector2(xNow + derivX - xBefore, yNow + derivY - yBefore));
        angleAfter = Mathf.Atan2(yNow + derivY - yBefore, xNow + derivX - xBefore) * 180f / 3.1415927f;
        cacheTransform.localEulerAngles += new Vector3(0, 0, angleAfter - angleBefore);

        xBefore = xNow + derivX;
        yBefore = yNow + derivY;
        angleBefore = angleAfter;

        // Below the landing line the projectile stops and its collider turns off. Area projectiles
        // are destroyed; others wait for the ground timer in FixedUpdate.
        if (cacheTransform.position.y <= planeY)
        {
            bc.enabled = false;
            isGround = true;
            projectileStart = false;

            if (isArea)
            {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Returns the projectile to its shooter-id pool and deactivates it; it must be initialised
    /// again before reuse.
    /// </summary>
    void DestroyArrow()
    {

        script.graveyardArrow[id].Add(gameObject);
        gameObject.SetActive(false);
        isGround = false;
        timeGround = 0;
        projectileStart = false;
    }

    /// <summary>
    /// Owners 0 and 2 count as the enemy side.
    /// </summary>
    bool isCharacterEnemy()
    {
        if (characterOwner == 0 || characterOwner == 2)
        {
            return true;
        }
        return false;
    }

    bool isCharacterPlayer()
    {
        if (characterOwner == 1)
        {
            return true;
        }
        return false;
    }

    bool isCharacterPlayer(Collider2D c)
    {
        if (c.transform.parent.gameObject.name.Contains("Player"))
        {
            return true;
        }
        return false;
    }

    bool isCharacterEnemy(Collider2D c)
    {
        if (c.transform.parent.gameObject.name.Contains("Enemy"))
        {
            return true;
        }
        return false;
    }

    void spawnHitEffect(string he, GameObject t)
    {
        StartCoroutine(HitEffectCoroutine(he, t));
    }

    /// <summary>
    /// Reuses the first pooled hit effect, or instantiates one under the gameplay root. It places
    /// the effect just in front of the target, then pools this projectile.
    /// </summary>
    IEnumerator HitEffectCoroutine(string he, GameObject t)
    {
        GameObject effect = null;
        Transform parentTrans = t.transform;

        if (script.graveyardEffect.Count == 0)
        {
            effect = Instantiate(GameplayConstants.gc.prefabEffect, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
            yield return new WaitForEndOfFrame();
            effect.transform.parent = script.gamePlay.transform;

        }
        else
        {
            effect = script.graveyardEffect[0];
            script.graveyardEffect.RemoveAt(0);

            yield return new WaitForEndOfFrame();
        }

        effect.transform.localPosition = new Vector3(parentTrans.localPosition.x, parentTrans.localPosition.y, parentTrans.localPosition.z - 0.01f);
        effect.GetComponent<CharacterEffect>().InitX(t, he);

        yield return new WaitForEndOfFrame();

        script.graveyardArrow[id].Add(gameObject);
        gameObject.SetActive(false);
    }
}
