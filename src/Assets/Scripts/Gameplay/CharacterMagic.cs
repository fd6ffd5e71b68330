/*
 * Plays one magic effect tied to a casting character. Init binds the caster and its side,
 * subscribes to the Spine animation's events once, plays "effect" and counts its "EndEvent"
 * markers the first time. Animation events then turn the hit collider on and off and set the
 * status ailment to apply. The "End" event waits for the spawned hit and blood effects before the
 * object is destroyed or returned to graveyardMagic. OnTriggerEnter2D applies damage only across
 * sides: the caster's side comes from fromCastle and the target's from its "Player" or "Enemy"
 * name suffix.
 */
using UnityEngine;
using System.Collections;
using Spine;

public class CharacterMagic : MonoBehaviour {
    private GameplayConstants script;
    private GameObject chara;
    private int statusAilment;
    private int id;
    /// <summary>
    /// Number of "EndEvent" markers in the "effect" animation. Init only counts them while this is
    /// 0, so a pooled instance keeps its earlier count.
    /// </summary>
    private int attackCount;
    /// <summary>
    /// Goes up once for each finished hit-effect or blood-effect coroutine.
    /// </summary>
    private int attackCountNow;
    private int fromCastle = 1; // Side
    private bool special;
    /// <summary>
    /// Limits effect spawning to the first StartEvent after each Init.
    /// </summary>
    private bool initTarget;
    private SkeletonAnimation skeletonAnimation;
    private string hitEffect;
    private BoxCollider2D bc;

    public delegate void OnFinishedEvent();

    public void Init(GameObject c, bool s)
    {
        if(script == null)
        {
            script = GameplayConstants.gc;
        }

        initTarget = false;
        chara = c;
        special = s;
        fromCastle = c.GetComponent<CharacterGlobal>().GetFromCastle();
        id = chara.GetComponent<CharacterGlobal>().GetPresetCharacter().id;
        // The handler is attached only once, so reusing a pooled instance does not add duplicate
        // subscriptions.
        if (skeletonAnimation == null)
        {
            skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
            skeletonAnimation.state.Event += Event;
        }

        ForceAnimation("effect");
        hitEffect = c.GetComponent<CharacterGlobal>().hitEffect;
        if (bc == null) bc = gameObject.GetComponent<BoxCollider2D>();
        // The collider stays off until a StartEvent turns it on.
        bc.enabled = false;
        enabled = true;
        Destroy(GetComponent<CharacterPvpMagic>());
        attackCountNow = 0;
        if (attackCount == 0) CheckAttackCount("EndEvent");
    }

    void CheckAttackCount(string s)
    {
        // Scans the "effect" animation's timelines, stops at the first event timeline, and counts
        // the events named "EndEvent".
        Spine.Animation anim = skeletonAnimation.skeletonDataAsset.GetSkeletonData(false).FindAnimation("effect");
        EventTimeline eventTimeline = null;
        foreach (Spine.Timeline timeline in anim.Timelines)
        {
            eventTimeline = timeline as EventTimeline;
            if (eventTimeline != null)
                break;
        }

        Spine.Event[] animationEvents = eventTimeline.Events;
        foreach (Spine.Event e in animationEvents)
        {
            if (e.ToString().Equals("EndEvent"))
            {
                attackCount++;
            }
        }
    }

    void Event(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if (e.ToString() == "End")
        {
            EndAnimation();
        }
        else if (e.ToString() == "StartEvent")
        {
            StartEventAnimation();
        }
        else if (e.ToString() == "EndEvent")
        {
            EndEventAnimation();
        }

        // Separate from the chain above; the last ailment event seen sets the value passed to
        // ApplyDamage.
        if (e.ToString() == "Stun")
        {
            statusAilment = 1;
        }
        else if (e.ToString() == "Poison")
        {
            statusAilment = 2;
        }
        else if (e.ToString() == "Freeze")
        {
            statusAilment = 3;
        }
        else if (e.ToString() == "Burn")
        {
            statusAilment = 4;
        }
        else if (e.ToString() == "Fatality")
        {
            statusAilment = 5;
        }
        else if (e.ToString() == "Fly")
        {
            statusAilment = 6;
        }
        else if (e.ToString() == "Knockback")
        {
            statusAilment = 7;
        }
    }

    void EndAnimation()
    {
        StartCoroutine(EndCoroutine(() =>
        {
            // An object with exactly this clone name is destroyed; every other one is deactivated
            // into the pool for the caster's preset id.
            if (gameObject.name.Equals("5b(Clone)"))
            {
                Destroy(gameObject);
            }
            else
            {
                script.graveyardMagic[id].Add(gameObject);
                gameObject.SetActive(false);
            }
        }));
    }

    IEnumerator EndCoroutine(OnFinishedEvent finishedEvent)
    {
        // Each first StartEvent starts two effect coroutines, and each adds 1. Example: with
        // attackCount 1, the loop ends once attackCountNow reaches 2.
        while (attackCountNow / 2 < attackCount)
        {
            yield return new WaitForEndOfFrame();
        }

        finishedEvent();
    }

    void OnTriggerEnter2D(Collider2D c)
    {
        // Expects the hit collider to sit on a child of the object that carries CharacterGlobal.
        CharacterGlobal cg = c.transform.parent.GetComponent<CharacterGlobal>();
        if (cg != null)
        {
            if (isCharacterPlayer() && isCharacterEnemy(c) == true)
            {
                cg.ApplyDamage(chara, statusAilment, special);
            }
            else if (isCharacterEnemy() && isCharacterPlayer(c) == true)
            {
                cg.ApplyDamage(chara, statusAilment, special);
            }
        }
    }

    void StartEventAnimation()
    {
        bc.enabled = true;
        if(initTarget == false)
        {
            initTarget = true;
            spawnHitEffect(hitEffect, gameObject);
            spawnBloodEffect(gameObject);
        }
    }

    void EndEventAnimation()
    {
        bc.enabled = false;
    }

    Transform FindTransform(Transform parent, string name)
    {
        if (parent.name.Equals(name))
        {
            return parent;
        }

        foreach (Transform child in parent)
        {
            Transform found = FindTransform(child, name);
            if (found != null)
            {
                return found;
            }
        }

        return null;
    }

    public void ForceAnimation(string name)
    {
        // Clearing the tracks first makes the queued animation start fresh instead of waiting
        // behind whatever was playing.
        skeletonAnimation.state.ClearTracks();
        skeletonAnimation.state.AddAnimation(0, "" + name, false, 0);
    }

    void spawnHitEffect(string he, GameObject t)
    {
        StartCoroutine(HitEffectCoroutine(he, t));
    }

    IEnumerator HitEffectCoroutine(string he, GameObject t)
    {
        GameObject e = null;
        Transform ip = t.transform;

        // Reuses a pooled effect when one is available; otherwise it creates one and parents it
        // under gamePlay.
        if (script.graveyardEffect.Count == 0)
        {
            e = Instantiate(GameplayConstants.gc.prefabEffect, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
            yield return new WaitForEndOfFrame();
            e.transform.parent = script.gamePlay.transform;
        }
        else
        {
            e = script.graveyardEffect[0];
            script.graveyardEffect.RemoveAt(0);
            yield return new WaitForEndOfFrame();
        }

        // Places the effect on the target with z 0.01 lower.
        e.transform.localPosition = new Vector3(ip.localPosition.x, ip.localPosition.y, ip.localPosition.z - 0.01f);
        e.GetComponent<CharacterEffect>().InitX(t, he);
        yield return new WaitForEndOfFrame();
        attackCountNow++;
    }

    void spawnBloodEffect(GameObject t)
    {
        StartCoroutine(BloodEffectCoroutine(t));
    }

    IEnumerator BloodEffectCoroutine(GameObject t)
    {
        GameObject e = null;
        // The integer Random.Range gives 1, 2 or 3, passed as text to InitX.
        var he = "" + Random.Range(1, 4);

        if (script.graveyardBlood.Count == 0)
        {
            e = Instantiate(GameplayConstants.gc.prefabBlood, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
            yield return new WaitForEndOfFrame();
            e.transform.parent = script.gamePlay.transform;
        }
        else
        {
            e = script.graveyardBlood[0];
            script.graveyardBlood.RemoveAt(0);
            yield return new WaitForEndOfFrame();
        }

        // Adds up to 0.8 of horizontal jitter either way.
        e.transform.localPosition = new Vector3(t.transform.localPosition.x + Random.Range(-0.8f, 0.8f), t.transform.localPosition.y, t.transform.localPosition.z - 0.005f);
        e.GetComponent<CharacterEffect>().InitX(t, he);
        yield return new WaitForEndOfFrame();
        attackCountNow++;
    }

    bool isCharacterEnemy()
    {
        // Sides 0 and 2 count as enemy and side 1 as player, the same split the spawners use for
        // naming.
        if (fromCastle == 0 || fromCastle == 2) return true;
        return false;
    }

    bool isCharacterPlayer()
    {
        if (fromCastle == 1) return true;
        return false;
    }

    bool isCharacterPlayer(Collider2D c)
    {
        if (c.transform.parent.gameObject.name.Contains("Player")) return true;
        return false;
    }

    bool isCharacterEnemy(Collider2D c)
    {
        if (c.transform.parent.gameObject.name.Contains("Enemy")) return true;
        return false;
    }

    void SetEnabled(bool b)
    {
        bc.enabled = b;
        enabled = b;
    }
}
