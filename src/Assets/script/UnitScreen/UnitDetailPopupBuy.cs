/*
 * Handles the popup's buy button. A press shrinks it to 90%, and a completed click either opens a
 * store purchase for certain heroes or unlocks the character directly, spends crystals, saves and
 * refreshes the popup. UnitDetailPopup sets chara and isUnlocked on every refresh.
 */
using UnityEngine;

public class UnitDetailPopupBuy : MonoBehaviour
{
    public PresetCharacter chara;
    public bool isUnlocked;

    private Vector3 scaleStart = Vector3.zero;
    private Vector3 scaleDown = Vector3.zero;

    void Start()
    {
        scaleStart = transform.localScale;
        // Only x and y shrink; z is set to 1 rather than scaled.
        scaleDown = new Vector3(scaleStart.x * 0.9f, scaleStart.y * 0.9f, 1f);
    }

    void Update()
    {

    }


    void OnMouseDown()
    {
        transform.localScale = scaleDown;
    }

    void OnMouseUp()
    {
        transform.localScale = scaleStart;
    }

    void OnMouseUpAsButton()
    {
        transform.localScale = scaleStart;

        if (PresetData.IsHero(chara.id))
        {
            AdsManager.ReportEvent("Button Unit Info Buy Hero " + chara.id);

            // These hero ids go through ShopListener with a store product index instead of being
            // unlocked here; each index matches the one the popup used for the displayed price.
            if (chara.id == 3)
            {
                GameObject.Find("ShopListener").GetComponent<ShopListener>().Init(5);
            }
            else if (chara.id == 6)
            {
                GameObject.Find("ShopListener").GetComponent<ShopListener>().Init(6);
            }
            else if (chara.id == 94)
            {
                GameObject.Find("ShopListener").GetComponent<ShopListener>().Init(11);
            }
            else
            {
                UnlockHero();
            }
        }
        else if (PresetData.IsGeneralUnit(chara.id))
        {
            AdsManager.ReportEvent("Button Unit Info Buy Unit " + chara.id);
            UnlockGeneralUnit();
        }
    }

    private void UnlockHero()
    {
        // update, then store the data
        UserData.characterLock[chara.id] = 1;
        // Also unlocks the first member of the hero's group, looked up by the hero's sequence.
        UserData.characterLock[PresetDefault.CHARA_HERO_MEMBER[PresetData.GetHeroSequenceFromId(chara.id)][0]] = 1;

        // unlock default skill
        int skill_id = PresetDefault.UNIT_SKILL[chara.id][0];
        // The hero's first listed skill is unlocked and set to level 1.
        UserData.characterSkillLock[skill_id] = 1;
        UserData.characterSkillLevel[PresetDefault.SKILL_LEVEL_SEQUENCE[skill_id]] = 1;
        
        // Store heroes cost no crystals here.
        if (!ShopListener.StoreHeroes.Contains(chara.id))
        {
            UserData.crystalPoint -= chara.price;
            UnitConstants.isUnlockNewUnit = true;
        }

        GameObject objectLockedHero = GameObject.Find("LockedHero");

        // The locked-hero overlay may be absent, so it is hidden only when found.
        if (objectLockedHero != null)
        {
            FindTransform(objectLockedHero.transform, "Text").gameObject.SetActive(false);
            FindTransform(objectLockedHero.transform, "ButtonBuy").gameObject.SetActive(false);
        }

        // After saving, Show(chara.id) redraws the popup from the new lock state, which switches
        // it to the owned or evolve view.
        UserData.SaveUserData();

        // refresh
        UnitDetailPopup.Show(chara.id);
    }

    private void UnlockGeneralUnit()
    {
        // update, then store the data
        UserData.characterLock[chara.id] = 1;
        // No balance check here; the popup disables the button's collider when the price exceeds
        // crystalPoint.
        UserData.crystalPoint -= chara.price;
        UnitConstants.isUnlockNewUnit = true;

        UserData.SaveUserData();

        // refresh
        UnitDetailPopup.Show(chara.id);
    }

    /// <summary>
    /// Depth-first name search that checks the node first and then its children in order; returns
    /// null when nothing matches.
    /// </summary>
    private Transform FindTransform(Transform parent, string name)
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
