/*
 * Unlocks the hero at the current position without spending crystals, then updates the locked-hero
 * overlay and the first unit slot. CheckLockedHero and InfoTabDisplay2a are static and find their
 * objects by name, so other scripts can call them to redraw the current hero's state.
 */
using UnityEngine;

public class UnitHeroBuy : MonoBehaviour
{
    private float x0;
    private float y0;
    private float z0;

    void Start()
    {
    }

    /// <summary>
    /// The current scale is captured at each press and restored on release; z is kept.
    /// </summary>
    void OnMouseDown()
    {
        x0 = transform.localScale.x;
        y0 = transform.localScale.y;
        z0 = transform.localScale.z;
        transform.localScale = new Vector3(x0 * 0.9f, y0 * 0.9f, z0);
    }

    void OnMouseUp()
    {
        transform.localScale = new Vector3(x0, y0, z0);
    }

    void OnMouseUpAsButton()
    {
        // Same unlock as the popup's UnlockHero, with the hero looked up by position xNow: the
        // hero, the first member of its group, and its first skill at level 1.
        int id_hero = PresetData.GetHeroIdAt(UnitConstants.xNow);
        int id_son = PresetDefault.CHARA_HERO_MEMBER[UnitConstants.xNow][0];
        int id_skill = PresetDefault.UNIT_SKILL[id_hero][0];

        UserData.characterLock[id_hero] = 1;
        UserData.characterLock[id_son] = 1;
        UserData.characterSkillLock[id_skill] = 1;
        UserData.characterSkillLevel[PresetDefault.SKILL_LEVEL_SEQUENCE[id_skill]] = 1;

        CheckLockedHero();
        InfoTabDisplay2a();
    }

    public static void InfoTabDisplay2a()
    {
        // UnitArea, UnitArea2 and Unit1 must exist, or the chained lookups fail with a null
        // reference.
        Transform parent = FindTransform(GameObject.Find("UnitArea").transform, "UnitArea2");

        GameObject info1 = FindTransform(parent.transform, "Unit1").gameObject;

        Transform text_content1 = FindTransform(info1.transform, "BorderContent");
        GameObject text_content = text_content1.gameObject;
        // Hiding BorderUnlock and showing the first member's icon mark the slot as unlocked.
        GameObject border_lock = FindTransform(info1.transform, "BorderUnlock").gameObject;
        border_lock.SetActive(false);
        int id_son = PresetDefault.CHARA_HERO_MEMBER[UnitConstants.xNow][0];

        text_content.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Icon Unit/" + PresetDefault.CHARA_ICON_ID[id_son]);
    }

    public static void CheckLockedHero()
    {
        int id_hero = PresetData.GetHeroIdAt(UnitConstants.xNow);
        GameObject obj_locked_hero = GameObject.Find("LockedHero");

        // Lock value 0 shows "Locked" with the buy button; any other value hides both.
        if (UserData.characterLock[id_hero] == 0)
        {
            FindTransform(obj_locked_hero.transform, "Text").GetComponent<TextMesh>().text = "Locked";
            FindTransform(obj_locked_hero.transform, "Text").gameObject.SetActive(true);
            FindTransform(obj_locked_hero.transform, "ButtonBuy").gameObject.SetActive(true);
        }
        else
        {
            FindTransform(obj_locked_hero.transform, "Text").gameObject.SetActive(false);
            FindTransform(obj_locked_hero.transform, "ButtonBuy").gameObject.SetActive(false);
        }

        // Applied after the lock check, so a coming-soon hero always shows "Coming Soon" with no
        // buy button, owned or not.
        if (PresetDefault.IS_HERO_COMING_SOON[UnitConstants.xNow])
        {
            FindTransform(obj_locked_hero.transform, "Text").GetComponent<TextMesh>().text = "Coming\nSoon";
            FindTransform(obj_locked_hero.transform, "Text").gameObject.SetActive(true);
            FindTransform(obj_locked_hero.transform, "ButtonBuy").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Depth-first name search that checks the node first and then its children in order; returns
    /// null when nothing matches.
    /// </summary>
    private static Transform FindTransform(Transform parent, string name)
    {
        if (parent.name.Equals(name))
        {
            return parent;
        }

        foreach (Transform children in parent)
        {
            Transform result = FindTransform(children, name);
            if (result != null)
            {
                return result;
            }
        }

        return null;

    }
}
