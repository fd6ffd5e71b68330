/*
 * Fills and controls the unit detail popup: name, icon, level and experience bar, combat stats,
 * resistances, the first status effect, and a hire, evolve or buy button. A static id and a static
 * instance let other scripts call Show(id), which rewrites every field through UpdateData and
 * activates the popup. Show changes nothing visible until Start has registered the instance. For
 * general units, id is normalised to the base form, and which of the base and evolved forms are
 * owned decides whether the button hires, evolves or is hidden. Heroes sold through the store show
 * a formatted store price and are polled each frame until the purchase unlocks them.
 */
using UnityEngine;

public class UnitDetailPopup : MonoBehaviour
{
    /// <summary>
    /// Character the popup shows; UpdateData may step it down to a base form or up to an evolved
    /// form, and the changed value persists for later Show calls.
    /// </summary>
    public static int id = 0;
    /// <summary>
    /// Set in Start; static calls reach the popup only through it.
    /// </summary>
    private static UnitDetailPopup instance;
    /// <summary>
    /// Set while a store-sold hero is shown, so Update can refresh once that hero becomes owned.
    /// </summary>
    private bool isWaitStore;

    public TextMesh txtName;
    public TextMesh txtType;
    public TextMesh txtLevel;
    public TextMesh txtExperience;
    public TextMesh txtHealth;
    public TextMesh txtAttack;
    public TextMesh txtDefense;
    public TextMesh txtPopulation;
    public TextMesh txtResistLabel;
    public TextMesh txtResistValue;
    public TextMesh txtStatLabel;
    public TextMesh txtStatValue;
    public TextMesh txtButtonBuy;
    public TextMesh txtPrice;
    public TextMesh txtEvolveLabel;

    public SpriteRenderer iconUnit;
    public Transform barExperience;
    public GameObject btnBuy;
    public GameObject iconPrice;
    public GameObject iconPriceCrystal;

    /// <summary>
    /// Only positive ids replace the stored one, so Show() with the default -1 reopens the last
    /// character.
    /// </summary>
    public static void Show(int new_id = -1)
    {
        if (new_id > 0)
        {
            id = new_id;
        }

        if (instance != null)
        {
            instance.UpdateData();
            instance.gameObject.SetActive(true);
        }
    }


    void Start()
    {
        transform.position = new Vector3(0, 0, -7);

        // the instance
        instance = this;
        // The popup registers itself and then hides, so its object must start active for Start to
        // run; an id set before Start is drawn straight away.
        if (id > 0) UpdateData();
        gameObject.SetActive(false);
    }

    void Update()
    {
        // delay InApp purchase
        if (isWaitStore && UserData.characterLock[id] > 0)
        {
            // The purchase completes outside this popup, so Update polls the lock table each frame
            // and redraws once the hero is owned.
            isWaitStore = false;
            UpdateData();
        }
    }

    /// <summary>
    /// Rebuilds every field for id. baseChar is the owned character with its level, and unit is the
    /// character whose price the evolve button charges.
    /// </summary>
    private void UpdateData()
    {
        bool isEvolveApplicable = false;
        bool isUnlocked = false;
        bool isClaimable = false;

        /// <baseChar> 보유중인 유닛(레벨 포함)    
        PresetCharacter baseChar = UserData.GetUserCharacter(id);

        /// <unit> 표시될 유닛(잠김 여부 등을 표시하기 위함)    
        PresetCharacter unit = baseChar;

        // Cleared on each refresh; only the store-hero branch sets it again.
        isWaitStore = false;

        if (id < 0)
        {
            gameObject.SetActive(false);
            return;
        }

        if (PresetData.IsHero(id))
        {
            if (UserData.characterLock[id] > 0)
            {
                isUnlocked = true;
            }
        }
        else if (PresetData.IsGeneralUnit(id))
        {
            // Normalising to the base form: an upgraded id is stepped back, so id is the base unit
            // and id + 1 is its evolution; an upgraded id 11 becomes 10.
            if (PresetData.IsUpgradedUnit(id))
            {
                id--;
            }

            isEvolveApplicable = true;
            baseChar = UserData.GetUserCharacter(id);
            unit = baseChar;

            // If the evolved form is already owned, the popup shows that form instead, moves id up
            // and later hides the button as evolved. Otherwise an owned base form makes the button
            // evolve, charging the evolved form's price.
            if (UserData.characterLock[id + 1] > 0)
            {
                id++;
                isClaimable = true;
                baseChar = UserData.GetUserCharacter(id);
                unit = baseChar;
            }
            else if (UserData.characterLock[id] > 0)
            {
                isUnlocked = true;
                unit = UserData.GetUserCharacter(id + 1);
            }
        }

        // The icon uses id, which after normalisation matches baseChar.
        iconUnit.sprite = Resources.Load<Sprite>("Icon Unit/" + PresetDefault.CHARA_ICON_ID[id]);
        txtName.text = PresetDefault.CHARACTER_NAME_STRING[baseChar.id];
        txtType.text = PresetDefault.CHARACTER_TYPE_STRING[baseChar.type];
        txtLevel.text = "Level " + (baseChar.level + 1);

        // Below the last level, the bar shows experience over the requirement for the current
        // level; a ratio above 1, such as 150 of 100, is drawn as 0.9 instead of overflowing the
        // bar.
        if (baseChar.level < baseChar.maxLevel - 1)
        {
            float exp = (int.Parse("" + baseChar.experience) * 1.0f) / (int.Parse("" + baseChar.levelUpExperience[baseChar.level]));
            if (exp > 1) exp = 0.9f;

            txtExperience.text = "Exp. " + baseChar.experience + "/" + baseChar.levelUpExperience[baseChar.level];
            barExperience.localScale = new Vector3(exp, 1f, 1f);
        }
        else
        {
            txtExperience.text = "Exp. Maxed";
            barExperience.localScale = new Vector3(1f, 1f, 1f);
        }

        // Health grows by one and a half times the level bonus: health 100 with levelUpValue 20
        // shows 100 + 100 * 30 / 100 = 130. Attack on the next line gets the plain bonus, so
        // attack 100 shows 120. The int cast truncates both.
        txtHealth.text = "" + (int)(baseChar.health + baseChar.health * (baseChar.levelUpValue[baseChar.level] + (baseChar.levelUpValue[baseChar.level] / 2)) / 100f );
        txtAttack.text = "" + (int)(baseChar.attack + baseChar.attack * baseChar.levelUpValue[baseChar.level] / 100f);

        int val = baseChar.defense;
        // Defense is displayed capped at 90.
        if (val > 90) val = 90;

        txtDefense.text = "" + val;

        // Population and cooldown are indexed by level, clamped to maxLevel - 1.
        if (baseChar.level < baseChar.maxLevel - 1)
        {
            txtPopulation.text = PresetData.population[baseChar.id][baseChar.level]
                + " (" + PresetData.cooldown[baseChar.id][baseChar.level] + " Sec)";
        }
        else
        {
            txtPopulation.text = PresetData.population[baseChar.id][baseChar.maxLevel - 1]
                + " (" + PresetData.cooldown[baseChar.id][baseChar.maxLevel - 1] + " Sec)";
        }

        // Label and value texts form two parallel columns; both have an empty line after Magic so
        // the rows stay aligned, and any new row must be added to both.
        txtResistLabel.text =
              "Melee"
            + "\nRange"
            + "\nMagic"
            + "\n"
            + "\nStun"
            + "\nFreeze"
            + "\nKnockback"
            + "\nFly"
            + "\nPoison"
            + "\nBurn"
            + "\nFatality";
            
        txtResistValue.text =
              baseChar.meleeResist + "%"
            + "\n" + baseChar.rangeResist + "%"
            + "\n" + baseChar.magicResist + "%"
            + "\n"
            + "\n" + baseChar.stunResist + "%"
            + "\n" + baseChar.freezeResist + "%"
            + "\n" + baseChar.knockResist + "%"
            + "\n" + baseChar.flyResist + "%"
            + "\n" + baseChar.poisonResist + "%"
            + "\n" + baseChar.burnResist + "%" 
            + "\n" + baseChar.fatalityResist + "%";

        string statLabel = "Max. Level";
        string statValue = "" + baseChar.maxLevel;

        statLabel += "\nLevel Up Exp.";
        // Shows the range from the first level's value to the last level's value.
        statValue += "\n" + baseChar.levelUpExperience[0] + "-" + baseChar.levelUpExperience[baseChar.maxLevel - 1];

        statLabel += "\nLevel Up Buff";
        statValue += "\n" + baseChar.levelUpValue[0] + "-" + baseChar.levelUpValue[baseChar.maxLevel - 1];

        // output first skill
        if (baseChar.stunPower > 0)
        {
            // Only the first status effect with positive power is listed, checked in the order
            // stun, freeze, knock, fly, poison, burn, fatality; the extra "\n" leaves a blank line
            // in both columns.
            statLabel += "\n" + "\nStun Chance";
            statValue += "\n" + "\n" + baseChar.stunChance;

            statLabel += "\nStun Power";
            statValue += "\n" + baseChar.stunPower;
        }

        else if (baseChar.freezePower > 0)
        {
            statLabel += "\n" + "\nFreeze Chance";
            statValue += "\n" + "\n" + baseChar.freezeChance;

            statLabel += "\nFreeze Power";
            statValue += "\n" + baseChar.freezePower;
        }

        else if (baseChar.knockPower > 0)
        {
            statLabel += "\n" + "\nKnock Chance";
            statValue += "\n" + "\n" + baseChar.knockChance;

            statLabel += "\nKnock Power";
            statValue += "\n" + baseChar.knockPower;
        }

        else if (baseChar.flyPower > 0)
        {
            statLabel += "\n" + "\nFly Chance";
            statValue += "\n" + "\n" + baseChar.flyChance;

            statLabel += "\nFly Power";
            statValue += "\n" + baseChar.flyPower;
        }

        else if (baseChar.poisonPower > 0)
        {
            statLabel += "\n" + "\nPoison Chance";
            statValue += "\n" + "\n" + baseChar.poisonChance;

            statLabel += "\nPoison Power";
            statValue += "\n" + baseChar.poisonPower;
        }

        else if (baseChar.burnPower > 0)
        {
            statLabel += "\n" + "\nBurn Chance";
            statValue += "\n" + "\n" + baseChar.burnChance;

            statLabel += "\nBurn Power";
            statValue += "\n" + baseChar.burnPower;
        }

        else if (baseChar.fatalityPower > 0)
        {
            statLabel += "\n" + "\nFatality Chance";
            statValue += "\n" + "\n" + baseChar.fatalityChance;

            statLabel += "\nFatality Power";
            statValue += "\n" + baseChar.fatalityPower;
        }

        else
        {
            statLabel += "\n" + "\n" + "   -- No skill available --";
        }

        txtStatLabel.text = statLabel;
        txtStatValue.text = statValue;


        // The buy button acts on the evolved form when an owned general unit can evolve, and on
        // baseChar in every other case.
        if (isEvolveApplicable && isUnlocked)
        {
            btnBuy.GetComponent<UnitDetailPopupBuy>().chara = unit;
        }
        else
        {
            btnBuy.GetComponent<UnitDetailPopupBuy>().chara = baseChar;
        }

        btnBuy.GetComponent<UnitDetailPopupBuy>().isUnlocked = isUnlocked;

        // Reset on each refresh because the store branches below hide it.
        iconPriceCrystal.SetActive(true);

        // General units get a hidden button once evolved, and otherwise Evolve or Hire, gated by
        // lock data and crystals. Heroes and other ids get a hidden button when owned, and
        // otherwise Hire or a store Buy.
        if (isEvolveApplicable)
        {
            if (isClaimable)
            {
                DeactivateBuyButton();
                txtEvolveLabel.text = "-- Unit Evolved --";
            }
            else
            {
                ActivateBuyButton();

                LockData evolve_lock_data = null;

                if (isUnlocked)
                {
                    txtButtonBuy.text = "Evolve";
                    evolve_lock_data = UnitAndSkillLocker.GetUnitLockData(id + 1);
                    txtPrice.text = "" + unit.price;
                }
                else
                {
                    txtButtonBuy.text = "Hire";
                    evolve_lock_data = UnitAndSkillLocker.GetUnitLockData(id);
                    txtPrice.text = "" + baseChar.price;
                }
                
                // Lock data gates first: an unavailable unit shows its lock message with the
                // button disabled, and only an available one is checked against crystalPoint.
                if (evolve_lock_data.available)
                {
                    if (isUnlocked && UserData.crystalPoint < unit.price)
                    {
                        DisableBuyButton();
                        txtEvolveLabel.text = "Not Enough Crystal";
                    }
                    else if (!isUnlocked && UserData.crystalPoint < baseChar.price)
                    {
                        DisableBuyButton();
                        txtEvolveLabel.text = "Not Enough Crystal";
                    }
                    else
                    {
                        EnableBuyButton();
                        txtEvolveLabel.text = "";
                    }
                }
                else
                {
                    DisableBuyButton();
                    txtEvolveLabel.text = evolve_lock_data.message;
                }
            }
        }
        else if (isUnlocked)
        {
            DeactivateBuyButton();
            txtEvolveLabel.text = "-- Unit Hired --";
        }
        else
        {
            LockData unit_lock_data = UnitAndSkillLocker.GetUnitLockData(baseChar.id);

            if (unit_lock_data.available)
            {
                ActivateBuyButton();
                txtButtonBuy.text = "Hire";
                txtPrice.text = "" + baseChar.price;

                // Store heroes show a real-money price, and the button stays enabled regardless of
                // crystals. The product index passed to GetFormattedPrice for each hero id matches
                // the one UnitDetailPopupBuy passes to ShopListener.Init.
                if (ShopListener.StoreHeroes.Contains(baseChar.id))
                {
                    isWaitStore = true;
                    iconPriceCrystal.SetActive(false);
                    if (baseChar.id == 3) txtPrice.text = StoreWrapper.GetFormattedPrice(5);
                    else if (baseChar.id == 6) txtPrice.text = StoreWrapper.GetFormattedPrice(6);
                    else if (baseChar.id == 94) txtPrice.text = StoreWrapper.GetFormattedPrice(11);
                    EnableBuyButton();
                    txtButtonBuy.text = "Buy";
                    txtEvolveLabel.text = "";
                }
                else if (UserData.crystalPoint < baseChar.price)
                {
                    DisableBuyButton();
                    txtEvolveLabel.text = "Not Enough Crystal";
                }
                else
                {
                    EnableBuyButton();
                    txtEvolveLabel.text = "";
                }
            }
            else
            {
                // A locked hero still shows its price, the store price for store heroes, next to
                // the disabled button and the lock message.
                DisableBuyButton();
                txtEvolveLabel.text = unit_lock_data.message;
                txtPrice.text = "" + baseChar.price;

                if (ShopListener.StoreHeroes.Contains(baseChar.id))
                {
                    iconPriceCrystal.SetActive(false);
                    if (baseChar.id == 3) txtPrice.text = StoreWrapper.GetFormattedPrice(5);
                    else if (baseChar.id == 6) txtPrice.text = StoreWrapper.GetFormattedPrice(6);
                    else if (baseChar.id == 94) txtPrice.text = StoreWrapper.GetFormattedPrice(11);
                }
            }
        }

    }

    /// <summary>
    /// Shows the button and the price icon, and moves the label down to y -1 below them.
    /// </summary>
    private void ActivateBuyButton()
    {
        btnBuy.SetActive(true);
        iconPrice.SetActive(true);

        txtEvolveLabel.transform.localPosition = new Vector3(0, -1f, -0.1f);
    }

    /// <summary>
    /// Hides the button and price icon, and moves the label back to y 0 to take their place.
    /// </summary>
    private void DeactivateBuyButton()
    {
        btnBuy.SetActive(false);
        iconPrice.SetActive(false);
        txtEvolveLabel.transform.localPosition = new Vector3(0, 0, -0.1f);
    }

    /// <summary>
    /// Keeps the button visible but turns off its collider so it gets no clicks, and fades its
    /// sprite and text to 30% alpha; EnableBuyButton restores the collider and full alpha.
    /// </summary>
    private void DisableBuyButton()
    {
        btnBuy.GetComponent<BoxCollider2D>().enabled = false;
        Color c0 = btnBuy.GetComponent<SpriteRenderer>().color;
        btnBuy.GetComponent<SpriteRenderer>().color = new Color(c0.r, c0.g, c0.b, 0.3f);
        c0 = txtButtonBuy.color;
        txtButtonBuy.color = new Color(c0.r, c0.g, c0.b, 0.3f);
    }

    private void EnableBuyButton()
    {
        btnBuy.GetComponent<BoxCollider2D>().enabled = true;
        Color c0 = btnBuy.GetComponent<SpriteRenderer>().color;
        btnBuy.GetComponent<SpriteRenderer>().color = new Color(c0.r, c0.g, c0.b, 1f);
        c0 = txtButtonBuy.color;
        txtButtonBuy.color = new Color(c0.r, c0.g, c0.b, 1f);
    }

}
