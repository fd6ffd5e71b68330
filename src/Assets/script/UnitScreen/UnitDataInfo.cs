/*
 * Shows a hover tooltip for a hero skill slot or an equipment slot on the unit screen. Start
 * derives a one-based slot number from a GameObject name. Hovering places the shared info panel
 * beside this object, fills its "Text" child from the skill data (type 1) or from one of three
 * inventories (types 2 to 4), and then activates the panel. Leaving the object or releasing the
 * pointer hides the panel again. A press only reports an analytics event carrying the slot number.
 */
using UnityEngine;

public class UnitDataInfo : MonoBehaviour
{
    /// <summary>
    /// Panel used as the tooltip; it needs a BoxCollider2D for its width and a descendant named
    /// "Text" with a TextMesh.
    /// </summary>
    public GameObject info;
    /// <summary>
    /// Side of this object the panel opens on: 0 and 3 place it to the left, 1 and 2 to the right,
    /// and any other value centres it on this object.
    /// </summary>
    public int location;
    /// <summary>
    /// Selects both where the slot number is read from and which text builder runs: 1 for skills, 2
    /// for the main inventory, 3 for the secondary inventory, 4 for equipped items.
    /// </summary>
    public int type;
    
    /// <summary>
    /// One-based slot number parsed in Start; it stays 0 when type is 0 or negative.
    /// </summary>
    private int index;
    

    void Start()
    {
        // Skill slots carry the number in their own name from the fifth character on, so int.Parse
        // throws if that tail is not an integer; a tail of "4" gives index 4.
        if (type == 1)
        {
            index = int.Parse("" + name.Substring(4));
        }

        // Inventory slots read the number from the parent's name instead, with the same
        // five-character rule.
        if (type >= 2)
        {
            index = int.Parse("" + transform.parent.name.Substring(4));
        }
    }


    void OnMouseDown()
    {
        AdsManager.ReportEvent("Button Unit Skill Info " + index);
    }

    void OnMouseEnter()
    {
        ShowInfo();
    }

    void OnMouseExit()
    {
        info.SetActive(false);
    }

    void OnMouseUp()
    {
        // Releasing hides the panel even while the pointer stays over the slot; it comes back only
        // on the next OnMouseEnter.
        info.SetActive(false);
    }


    private void ShowInfo()
    {
        // The horizontal offset puts the panel's near edge against this object's edge: half the
        // panel's scaled collider width plus half this object's unscaled collider width. With
        // panel scale 2, panel collider width 3 and this collider 1 wide, m is -3.5 for locations
        // 0 and 3 and 3.5 for locations 1 and 2.
        float m = 0;
        if (location == 0)
        {
            m = -1 * (info.transform.localScale.x * info.GetComponent<BoxCollider2D>().size.x / 2) - transform.GetComponent<BoxCollider2D>().size.x / 2;
        }
        else if (location == 1)
        {
            m = 1 * (info.transform.localScale.x * info.GetComponent<BoxCollider2D>().size.x / 2) + transform.GetComponent<BoxCollider2D>().size.x / 2;
        }
        else if (location == 2)
        {
            m = 1 * (info.transform.localScale.x * info.GetComponent<BoxCollider2D>().size.x / 2) + transform.GetComponent<BoxCollider2D>().size.x / 2;
        }
        else if (location == 3)
        {
            m = -1 * (info.transform.localScale.x * info.GetComponent<BoxCollider2D>().size.x / 2) - transform.GetComponent<BoxCollider2D>().size.x / 2;
        }

        // Only x moves; y follows this object, and the panel keeps its own z so its draw depth is
        // unchanged.
        info.transform.position = new Vector3(transform.position.x + m, transform.position.y, info.transform.position.z);
        
        // The text is filled before activation, so the panel is already up to date when it becomes
        // visible.
        if (type == 1)
        {
            this.TextDatabase1();
        }
        else if (type >= 2)
        {
            this.TextDatabase2();
        }
        
        info.SetActive(true);
    }

    /// <summary>
    /// Builds the skill tooltip from these parts: the name with its current level, an active or
    /// passive tag, a buff line for passive slots, a fixed description for the first three slots of
    /// each hero, and the lock message while the skill is locked.
    /// </summary>
    private void TextDatabase1()
    {
        // find stat or info    
        string type = transform.parent.gameObject.name;
        string msg = string.Empty;

        // The local type declared just above holds the parent's name and hides the field; only
        // parents whose name contains "StatArea" produce any text.
        if (type.Contains("StatArea"))
        {
            // UnitConstants.xNow is the hero position currently shown; the slot index is
            // one-based, hence index - 1 for the skill lookup.
            int hero_id = PresetData.GetHeroIdAt(UnitConstants.xNow);
            // data position
            int p = UnitConstants.xNow * 9 + index;
            PresetSkill skill = PresetUtils.GetUserCharacterSkill(hero_id, index - 1);

            msg += string.Empty + PresetDefault.SKILL_NAME_STRING[skill.id];
            msg += " lv." + UserData.characterSkillLevel[PresetDefault.SKILL_LEVEL_SEQUENCE[skill.id]];

            // Slots 1 to 3 are labelled active and slots 4 onward passive.
            if (index > 3) msg += "@(Passive Skill)";
            else msg += "@(Active Skill)";
            
            // p starts as xNow * 9 + index, and this makes it zero-based, so each hero position
            // owns a block of nine keys; xNow 1 and index 2 give p 10, "calls a hand from heaven".
            p--;

            string buf = string.Empty;
            // buff_type values outside 0 to 23 leave buf empty.
            if (skill.buff_type == 0) buf = "none";
            if (skill.buff_type == 1) buf = "health point";
            if (skill.buff_type == 2) buf = "attack point";
            if (skill.buff_type == 3) buf = "defense point";
            if (skill.buff_type == 4) buf = "all status";

            if (skill.buff_type == 5) buf = "melee resist";
            if (skill.buff_type == 6) buf = "range resist";
            if (skill.buff_type == 7) buf = "magic resist";
            if (skill.buff_type == 8) buf = "all resist";
            
            if (skill.buff_type == 9) buf = "respawn time";

            if (skill.buff_type == 10) buf = "stun chance";
            if (skill.buff_type == 11) buf = "stun resist";
            if (skill.buff_type == 12) buf = "poison chance";
            if (skill.buff_type == 13) buf = "poison resist";
            if (skill.buff_type == 14) buf = "freeze chance";
            if (skill.buff_type == 15) buf = "freeze resist";
            if (skill.buff_type == 16) buf = "burn chance";
            if (skill.buff_type == 17) buf = "burn resist";
            if (skill.buff_type == 18) buf = "fatality chance";
            if (skill.buff_type == 19) buf = "fatality resist";
            if (skill.buff_type == 20) buf = "fly chance";
            if (skill.buff_type == 21) buf = "fly resist";
            if (skill.buff_type == 22) buf = "knock chance";
            if (skill.buff_type == 23) buf = "knock resist";
            
            // Only passive slots get a buff line.
            if (index > 3)
            {
                int buf_amplitude = 0;
                // The skill level picks the buff percentage and is clamped to the last entry; with
                // four values and level 6, index 3 is used.
                if (UserData.characterSkillLevel[PresetDefault.SKILL_LEVEL_SEQUENCE[skill.id]] < skill.buff_value.Count)
                {
                    buf_amplitude = skill.buff_value[UserData.characterSkillLevel[PresetDefault.SKILL_LEVEL_SEQUENCE[skill.id]]];
                }
                else
                {
                    buf_amplitude = skill.buff_value[skill.buff_value.Count - 1];
                }

                msg += "@boost " + buf + "@by " + buf_amplitude + "%";
            }
            
            {
                // Descriptions exist only for the first three keys of each block of nine, that is
                // slots 1 to 3 of positions 0 to 7; every other p adds nothing.
                if (p == 0) msg += "@performs fiery combo@to damage enemies.";
                else if (p == 1) msg += "@releases a fiery shield,@buffs allies’ defense.";
                else if (p == 2) msg += "@an ultimate power,@affects medium area.";
            }
            {
                
                if (p == 9) msg += "@shakes the area,@causing a fissure.";
                else if (p == 10) msg += "@calls a hand from heaven,@launches enemies.";
                else if (p == 11) msg += "@an ultimate power,@affects large area.";
            }
            {
                if (p == 18) msg += "@releases ice arrows,@a fast triple shot.";
                else if (p == 19) msg += "@casts a holy skill,@buffing regen on allies.";
                else if (p == 20) msg += "@an ultimate power,@affects small area.";
            }
            {
                if (p == 27) msg += "@uses beastly combo@to damage enemies.";
                else if (p == 28) msg += "@releases an orc song,@buffs allies’ attack.";
                else if (p == 29) msg += "@an ultimate power,@affects medium area.";
            }
            {
                if (p == 36) msg += "@casts fiery explosion@to damage enemies.";
                else if (p == 37) msg += "@releases pheromones,@decreases enemies' attack.";
                else if (p == 38) msg += "@an ultimate power,@affects small area.";
            }
            {
                if (p == 45) msg += "@performs dark combo@to damage enemies.";
                else if (p == 46) msg += "@releases azazel’s spirit,@stuns enemies in an area.";
                else if (p == 47) msg += "@an ultimate power,@affects medium area.";
            }

            {
                if (p == 54) msg += "@Summon Shipwreck Sisters'@minion. Damage small area ";
                else if (p == 55) msg += "@Release Shipwreck Sisters'@spirit. Reduce enemy defense ";
                else if (p == 56) msg += "@The ultimate multiple attacks@of Crowfear shadow.";

            }

            {
                if (p == 63) msg += "@Use beastly combo@to damage enemies ";
                else if (p == 64) msg += "@Release Garuda Spirit.@Do damage on enemies ";
                else if (p == 65) msg += "@an ultimate power,@affects medium area.";

            }
            var unit_skill = UnitAndSkillLocker.GetSkillLockData(skill.id);
            // The unlock requirement from UnitAndSkillLocker is appended only while the skill's
            // lock value is 0.
            if (UserData.characterSkillLock[skill.id] == 0)
            {
                msg += "@" + unit_skill.message;
            }

            // "@" is the line separator for every fragment above, descriptions included, and is
            // converted to newlines once here.
            msg = msg.Replace("@", "\n");

            FindTransform(info.transform, "Text").GetComponent<TextMesh>().text = msg;
        }
    }


    /// <summary>
    /// Builds the equipment tooltip. It looks up the item id and its level in the inventory chosen
    /// by type, then prints the name, the position and each stat scaled by the level bonus.
    /// </summary>
    private void TextDatabase2()
    {
        // find inventory   
        int index_object = 0;
        int index_level = 0;
        float plus_value = 0;
        
        // Types 2 and 3 index their inventories directly by slot; any type above 4 leaves both
        // values 0, which selects equipments[0] at level 0.
        if (type == 2)
        {
            index_object = UserData.mainInventory[index - 1];
            index_level = UserData.mainInventoryContent[index - 1];
        }

        if (type == 3)
        {
            index_object = UserData.secondaryInventory[index - 1];
            index_level = UserData.secondaryInventoryContent[index - 1];
        }

        if (type == 4)
        {
            // Equipped items are stored five slots per hero position, so xNow 2 and slot 3 read
            // entry 12.
            index_object = UserData.equippedInventory[UnitConstants.xNow * 5 + (index - 1)];
            index_level = UserData.equippedInventoryContent[UnitConstants.xNow * 5 + (index - 1)];
        }

        PresetEquipment equip = PresetData.equipments[index_object];
        // Levels of 10 and above are clamped to 9 before indexing levelUpValue.
        if (index_level >= 10) index_level = 9;

        // A levelUpValue of 20 gives a multiplier of 1.2, so a base health of 10 prints as 12%.
        plus_value = 1 + ((float) equip.levelUpValue[index_level] / 100);


        string msg = string.Empty;
        msg += string.Empty + PresetDefault.EQUIPMENT_NAME_STRING[equip.id];
        msg += "@(" + PresetDefault.EQUIPMENT_POSITION_STRING[equip.position] + ")";
        msg += "@Health: " + equip.health * plus_value + "%";
        msg += "@Attack: " + equip.attack * plus_value + "%";
        msg += "@Defense: " + equip.defense * plus_value + "%";
        msg += "@Resist: " + equip.meleeResist * plus_value + "%/" + equip.rangeResist * plus_value + "%/" + equip.magicResist * plus_value + "%";

        msg = msg.Replace("@", "\n");
        FindTransform(info.transform, "Text").GetComponent<TextMesh>().text = msg;
    }

    /// <summary>
    /// Depth-first search that checks the node itself first and then each child subtree in order;
    /// it returns the first Transform whose name matches exactly, or null when none does.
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
