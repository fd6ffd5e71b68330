/*
 * Drives one draggable equipment icon on the unit screen: a press starts a drag, Update moves the
 * icon to the pointer and lights the trash border, and release either swaps, upgrades or sells.
 * OnMouseUp first picks a drop area and decides whether the drop is allowed (isEquip). It then
 * finds the exact target slot and swaps the id and content pairs in the static UserData arrays,
 * refreshing both icons. Finally it sells the item if the trash border is still lit. The code
 * shares UserData, UnitConstants.xNow (each unit owns five consecutive equipped slots) and
 * TutorialScript.nowTutorial, which gates and advances tutorial steps. Start must run before any
 * input, because it caches the home position and the slot and area numbers.
 */
using UnityEngine;

public class UnitItemMain : MonoBehaviour
{
    /// <summary>
    /// Set by OnMouseDown and cleared in OnMouseUp; while true, Update keeps the icon under the
    /// pointer.
    /// </summary>
    private bool isPressed;
    /// <summary>
    /// Home position recorded in Start; OnMouseUp always snaps the icon back here, whatever the
    /// drop outcome.
    /// </summary>
    private float x0;
    private float y0;
    private float z0;
    /// <summary>
    /// 1-based slot number parsed from the parent's name after its first four characters, so a
    /// parent "Item3" gives 3; inventory arrays are indexed with indexNow - 1.
    /// </summary>
    private int indexNow;
    /// <summary>
    /// Single digit at character 8 of the grandparent's name, so "ItemArea2" gives 2; the upgrade
    /// logic treats 4 as the upgraded inventory and 2 as the main inventory.
    /// </summary>
    private int indexParent;
    /// <summary>
    /// Sell target; its "BorderActive" child doubles as the flag that OnMouseUp reads to decide a
    /// sale.
    /// </summary>
    private Transform trash;

    /// <summary>
    /// Slots inside ItemArea2 whose overlap suppresses the trash highlight, so dragging over them
    /// never counts as a sell even while the trash is also touched.
    /// </summary>
    private Transform item15;
    private Transform item16;

    // Start is called before the first frame update
    void Start()
    {
        // FindTransform searches depth-first, so each lookup returns the first object with that
        // name under ItemArea.
        Transform parent2 = FindTransform(GameObject.Find("ItemArea").transform, "ItemArea2");
        item15 = FindTransform(parent2, "Item15");
        item16 = FindTransform(parent2, "Item16");
        trash = FindTransform(GameObject.Find("ItemArea").transform, "ItemTrash");
        x0 = transform.position.x;
        y0 = transform.position.y;
        z0 = transform.position.z;
        // The parent's name must be "Item" followed by digits; anything else makes int.Parse throw
        // here.
        indexNow = int.Parse("" + (transform.parent.gameObject).name.Substring(4));
        // Reads only one character, so an area number above 9 would yield just its ninth-character
        // digit.
        indexParent = int.Parse("" + (transform.parent.parent.gameObject).name[8]);
    }

    // Update is called once per frame
    void Update()
    {
        if (isPressed)
        {
            // The converted point's z is discarded and the dragged icon is placed at z = -5.
            Vector3 objPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            transform.position = new Vector3(objPos.x, objPos.y, -5);
            // The border is shown only when the icon overlaps the trash and neither Item15 nor
            // Item16; it is re-evaluated every frame while dragging.
            if (CircleCollision(this.gameObject, trash.gameObject) && //Dalam wilayah trash
                !CircleCollision(this.gameObject, item15.gameObject) &&
                !CircleCollision(this.gameObject, item16.gameObject))
            {
                FindTransform(trash, "BorderActive").gameObject.SetActive(true);
            }
            else
            {
                FindTransform(trash, "BorderActive").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The drag is allowed at tutorial step 36 or later. Before that, only slot 1 may be dragged at
    /// steps 31 and 35, and only slot 2 at step 32. Otherwise isPressed stays false and Update
    /// leaves the icon in place.
    /// </summary>
    void OnMouseDown()
    {
        //Cuman di tutorial
        if (TutorialScript.nowTutorial >= 36 ||
            TutorialScript.nowTutorial == 31 && indexNow == 1 ||
            TutorialScript.nowTutorial == 32 && indexNow == 2 ||
            TutorialScript.nowTutorial == 35 && indexNow == 1)
        {
            isPressed = true;
        }
    }

    /// <summary>
    /// Returns whether f's equipment may sit in equipped slot t, by matching the slot number to the
    /// equipment's position. Slot 1 takes position 0, slot 2 takes 1, slots 3 and 4 take 2, and
    /// slot 5 takes 3. For example, a position-2 item onto "Item4" returns true, but onto "Item1"
    /// returns false.
    /// </summary>
    private bool CheckEquiped(GameObject f, GameObject t)
    {
        int indexFrom = int.Parse("" + f.name.Substring(4));
        int indexTo = int.Parse("" + t.name.Substring(4));
        int equipmentId;
        if (f.transform.parent.gameObject.name.Equals("ItemArea2"))
        {
            equipmentId = UserData.mainInventory[indexFrom - 1];
        }
        else
        {
            // The source sits outside ItemArea2, so its id is read from the current unit's block
            // of five equipped slots; xNow = 2 and slot 3 give index 12.
            equipmentId = UserData.equippedInventory[(UnitConstants.xNow * 5) + (indexFrom - 1)];
        }
        PresetEquipment equipment = PresetData.equipments[equipmentId];

        if (indexTo == 1 && equipment.position == 0)
        {
            return true;
        }
        if (indexTo == 2 && equipment.position == 1)
        {
            return true;
        }
        if (indexTo == 3 && equipment.position == 2)
        {
            // At tutorial step 42, fitting a position-2 item moves the tutorial on: the arrow is
            // removed, the step is advanced, and then the next step is shown.
            if (TutorialScript.nowTutorial == 42)
            {
                GameObject.Find("Tutorial").GetComponent<TutorialScript>().ArrowQuit();
                TutorialScript.nowTutorial++;
                GameObject.Find("Tutorial").GetComponent<TutorialScript>().Show();
            }
            return true;
        }
        if (indexTo == 4 && equipment.position == 2)
        {
            if (TutorialScript.nowTutorial == 42)
            {
                GameObject.Find("Tutorial").GetComponent<TutorialScript>().ArrowQuit();
                TutorialScript.nowTutorial++;
                GameObject.Find("Tutorial").GetComponent<TutorialScript>().Show();
            }
            return true;
        }
        if (indexTo == 5 && equipment.position == 3)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Runs in phases: choose dropArea and isEquip, locate the exact slot, restore the home
    /// position, swap, then sell. The area checks run in order 1 to 4 and each may overwrite
    /// dropArea and isEquip, so a later overlapping area wins.
    /// </summary>
    void OnMouseUp()
    {
        //Kondisi ketika nempel - drop
        bool isNear = false;
        bool isEquip = false;
        int index = 0;
        GameObject target = null;

        GameObject itemArea = GameObject.Find("ItemArea");
        GameObject itemArea1 = FindTransform(itemArea.transform, "ItemArea1").gameObject;
        GameObject itemArea2 = FindTransform(itemArea.transform, "ItemArea2").gameObject;
        GameObject itemArea3 = FindTransform(itemArea.transform, "ItemArea3").gameObject;
        GameObject itemArea4 = FindTransform(itemArea.transform, "ItemArea4").gameObject;
        Transform dropArea = null;
        if (itemArea1.activeInHierarchy &&
            CircleCollision(this.gameObject, itemArea1)) //Dalam wilayah itemArea1
        {
            // Equipping onto the current hero is considered only when its characterLock entry is
            // nonzero. Then the first of Item1..Item5 overlapping the icon is validated with the
            // dragged slot as source.
            int hid = PresetData.GetHeroIdAt(UnitConstants.xNow);
            dropArea = itemArea1.transform;
            if (UserData.characterLock[hid] != 0)
            {
                for (int i = 1; i <= 5; i++)
                {
                    GameObject tmp = FindTransform(dropArea, "Item" + i).gameObject;
                    if (CircleCollision(this.gameObject, tmp))
                    {
                        isEquip = CheckEquiped(transform.parent.gameObject, tmp);
                        break;
                    }
                }
            }
        }
        if (itemArea2.activeInHierarchy)
        {
            // The grandparent tells which area the icon came from; only drops from ItemArea1
            // (unequipping) are validated here.
            GameObject grandParent = transform.parent.parent.gameObject;
            if (CircleCollision(this.gameObject, itemArea2)) //Dalam wilayah itemArea2
            {
                dropArea = itemArea2.transform;
                if (grandParent.name == "ItemArea1")
                {
                    // When unequipping, the main slot is accepted if it is empty (id 0). Otherwise
                    // its item must fit the equipped slot being vacated, since the swap moves it
                    // there.
                    int totalChild = dropArea.childCount;
                    for (int i = 1; i <= totalChild; i++)
                    {
                        Transform item = FindTransform(dropArea, "Item"  + i);
                        if (item == null)
                        {
                            // Child names need not run continuously from Item1 to ItemN, so
                            // missing names are skipped.
                            continue;
                        }
                        if (CircleCollision(this.gameObject, item.gameObject))
                        {
                            int indexItem = int.Parse("" + item.gameObject.name.Substring(4));
                            if (UserData.mainInventory[indexItem - 1] == 0)
                            {
                                isEquip = true;
                            }
                            else
                            {
                                isEquip = CheckEquiped(item.gameObject, transform.parent.gameObject);
                            }
                            break;
                        }
                    }
                }
                else
                {
                    isEquip = true;
                }
            }
        }
        if (itemArea3.activeInHierarchy &&
            CircleCollision(this.gameObject, itemArea3)) //Dalam wilayah itemArea3
        {
            // ItemArea3 accepts any drop without checks.
            dropArea = itemArea3.transform;
            isEquip = true;
        }
        if (itemArea4.activeInHierarchy &&
            CircleCollision(this.gameObject, itemArea4)) //Dalam wilayah itemArea4
        {
            dropArea = itemArea4.transform;
            // In ItemArea4, Item1 is the slot for the equipment being upgraded and Item2 is the
            // material slot.
            GameObject border = FindTransform(dropArea, "Item1").gameObject;
            if (CircleCollision(this.gameObject, border))
            {
                if (TutorialScript.nowTutorial == 38)
                {
                    GameObject.Find("Tutorial").GetComponent<TutorialScript>().ArrowQuit();
                    TutorialScript.nowTutorial++;
                    GameObject.Find("Tutorial").GetComponent<TutorialScript>().Show();
                }
                int cost = 0;
                PresetEquipment upgradedEquipment = null; //Equipment yang mau di-upgrade
                PresetEquipment materialEquipment = null; //Material upgrade
                // Only sources in ItemArea2 or ItemArea4 set upgradedEquipment; from any other
                // area it stays null and contributes no cost.
                if (indexParent == 2)
                {
                    upgradedEquipment = PresetData.equipments[UserData.mainInventory[indexNow - 1]];
                }
                else if (indexParent == 4)
                {
                    upgradedEquipment = PresetData.equipments[UserData.upgradedInventory[indexNow - 1]];
                }
                // Slot index 1 of upgradedInventory holds the material. The shown cost is the
                // larger of the two items' levelUpPrice at their current levels; for example, 100
                // against 150 shows 150.
                if (UserData.upgradedInventory[1] != 0)
                {
                    materialEquipment = PresetData.equipments[UserData.upgradedInventory[1]];
                }
                // The upgraded arrays are used when indexParent is 4, the main arrays otherwise.
                // The drop is allowed when the item's tier is 0 or its level is below 9; a
                // nonzero-tier item at level 9 is rejected.
                if (PresetDefault.EQUIPMENT_TIER[(indexParent == 4 ? UserData.upgradedInventory : UserData.mainInventory)[indexNow - 1]] == 0 ||
                    (indexParent == 4 ? UserData.upgradedInventoryContent : UserData.mainInventoryContent)[indexNow - 1] < 9)
                {
                    if (upgradedEquipment != null)
                    {
                        if (indexParent == 2)
                        {
                            cost = upgradedEquipment.levelUpPrice[UserData.mainInventoryContent[indexNow - 1]];
                        }
                        else if (indexParent == 4)
                        {
                            cost = upgradedEquipment.levelUpPrice[UserData.upgradedInventoryContent[indexNow - 1]];
                        }
                    }
                    if (materialEquipment != null && 
                        materialEquipment.levelUpPrice[UserData.upgradedInventoryContent[1]] > cost)
                    {
                        cost = materialEquipment.levelUpPrice[UserData.upgradedInventoryContent[1]];
                    }
                    // Only the displayed cost changes here; no gold is deducted in this method.
                    FindTransform(itemArea4.transform, "TextCost").GetComponent<TextMesh>().text =
                        "" + cost;
                    isEquip = true;
                }
                else
                {
                    // Setting isEquip false cancels any swap into ItemArea4 for this release.
                    isEquip = false;
                }
            }
            // The material drop requires a filled upgrade slot holding the same id as the dragged
            // main-inventory item. Items already in ItemArea4 are excluded.
            border = FindTransform(dropArea, "Item2").gameObject;
            //Material upgrade
            if (CircleCollision(this.gameObject, border) &&
                indexParent != 4 &&
                UserData.upgradedInventory[0] != 0 &&
                UserData.upgradedInventory[0] == UserData.mainInventory[indexNow - 1])
            {
                if (TutorialScript.nowTutorial == 39)
                {
                    GameObject.Find("Tutorial").GetComponent<TutorialScript>().ArrowQuit();
                    TutorialScript.nowTutorial++;
                    GameObject.Find("Tutorial").GetComponent<TutorialScript>().Show();
                }
                int cost = 0;

                PresetEquipment upgradedEquipment = null; //Equipment yang mau di-upgrade
                PresetEquipment materialEquipment = null; //Material upgrade
                if (UserData.upgradedInventory[0] != 0)
                {
                    upgradedEquipment = PresetData.equipments[UserData.upgradedInventory[0]];
                }
                // The material is read from mainInventory at the dragged slot, which the condition
                // above already matched to the upgrade slot's id.
                materialEquipment = PresetData.equipments[UserData.mainInventory[indexNow - 1]];
                if (upgradedEquipment != null)
                {
                    cost = upgradedEquipment.levelUpPrice[UserData.upgradedInventoryContent[0]];
                }
                if (materialEquipment != null && 
                    materialEquipment.levelUpPrice[UserData.mainInventoryContent[indexNow - 1]] > cost)
                {
                    cost = materialEquipment.levelUpPrice[UserData.mainInventoryContent[indexNow - 1]];
                }
                FindTransform(itemArea4.transform, "TextCost").GetComponent<TextMesh>().text =
                    "" + cost;
                isEquip = true;
            }
        }
        // Second pass: the first of Item1..ItemN overlapping the icon gives the slot number
        // `index` and its "Border" child, which receives the swapped icon.
        if (isEquip)
        {
            int totalChild = dropArea.childCount;
            for (int i = 1; i <= totalChild; i++)
            {
                GameObject item = FindTransform(dropArea, "Item" + i) == null ? null : FindTransform(dropArea, "Item" + i).gameObject;

                if (item == null)
                {
                    continue;
                }

                if (CircleCollision(this.gameObject, item))
                {
                    isNear = true;
                    index = i;
                    target = FindTransform(item.transform, "Border").gameObject;
                    break;
                }
            }
        }

        isPressed = false;
        // Restored before the swap, so the icon returns home even when nothing is swapped or sold.
        transform.position = new Vector3(x0, y0, z0);

        //Kondisi untuk swap item
        if (isNear)
        {
            // Both id/content pairs are read before either is written, so the exchange does not
            // lose a value. Example: main slot 2 (id 7, +3) dropped on equipped slot 1 of unit 0
            // (id 4, +0) ends with main[1] = 4/0 and equipped[0] = 7/3.
            int idFrom = 0;
            int contentFrom = 0;
            int idTo = 0;
            int contentTo = 0;

            GameObject areaObjFrom = transform.parent.parent.gameObject;
            GameObject areaObjTo = dropArea.gameObject;
            if (areaObjFrom.name == "ItemArea1")
            {
                idFrom = UserData.equippedInventory[(UnitConstants.xNow * 5) + (indexNow - 1)];
                contentFrom = UserData.equippedInventoryContent[(UnitConstants.xNow * 5) + (indexNow - 1)];
            }
            else if (areaObjFrom.name == "ItemArea2")
            {
                idFrom = UserData.mainInventory[indexNow - 1];
                contentFrom = UserData.mainInventoryContent[indexNow - 1];
            }
            else if (areaObjFrom.name == "ItemArea3")
            {
                idFrom = UserData.secondaryInventory[indexNow - 1];
                contentFrom = UserData.secondaryInventoryContent[indexNow - 1];
            }
            else if (areaObjFrom.name == "ItemArea4")
            {
                idFrom = UserData.upgradedInventory[indexNow - 1];
                contentFrom = UserData.upgradedInventoryContent[indexNow - 1];
            }

            if (areaObjTo.name == "ItemArea1")
            {
                idTo = UserData.equippedInventory[(UnitConstants.xNow * 5) + (index - 1)];
                contentTo = UserData.equippedInventoryContent[(UnitConstants.xNow * 5) + (index - 1)];
            }
            else if (areaObjTo.name == "ItemArea2")
            {
                idTo = UserData.mainInventory[index - 1];
                contentTo = UserData.mainInventoryContent[index - 1];
            }
            else if (areaObjTo.name == "ItemArea3")
            {
                idTo = UserData.secondaryInventory[index - 1];
                contentTo = UserData.secondaryInventoryContent[index - 1];
            }
            else if (areaObjTo.name == "ItemArea4")
            {
                idTo = UserData.upgradedInventory[index - 1];
                contentTo = UserData.upgradedInventoryContent[index - 1];
            }

            if (areaObjFrom.name == "ItemArea1")
            {
                UserData.equippedInventory[(UnitConstants.xNow * 5) + (indexNow - 1)] = idTo;
                UserData.equippedInventoryContent[(UnitConstants.xNow * 5) + (indexNow - 1)] = contentTo;
            }
            else if (areaObjFrom.name == "ItemArea2")
            {
                UserData.mainInventory[indexNow - 1] = idTo;
                UserData.mainInventoryContent[indexNow - 1] = contentTo;
            }
            else if (areaObjFrom.name == "ItemArea3")
            {
                UserData.secondaryInventory[indexNow - 1] = idTo;
                UserData.secondaryInventoryContent[indexNow - 1] = contentTo;
            }
            else if (areaObjFrom.name == "ItemArea4")
            {
                UserData.upgradedInventory[indexNow - 1] = idTo;
                UserData.upgradedInventoryContent[indexNow - 1] = contentTo;
            }

            if (areaObjTo.name == "ItemArea1")
            {
                UserData.equippedInventory[(UnitConstants.xNow * 5) + (index - 1)] = idFrom;
                UserData.equippedInventoryContent[(UnitConstants.xNow * 5) + (index - 1)] = contentFrom;
            }
            else if (areaObjTo.name == "ItemArea2")
            {
                UserData.mainInventory[index - 1] = idFrom;
                UserData.mainInventoryContent[index - 1] = contentFrom;
            }
            else if (areaObjTo.name == "ItemArea3")
            {
                UserData.secondaryInventory[index - 1] = idFrom;
                UserData.secondaryInventoryContent[index - 1] = contentFrom;
            }
            else if (areaObjTo.name == "ItemArea4")
            {
                UserData.upgradedInventory[index - 1] = idFrom;
                UserData.upgradedInventoryContent[index - 1] = contentFrom;
            }

            // This icon now shows what came from the destination, loaded from Resources by id;
            // level text appears only for content above zero.
            FindTransform(transform, "BorderContent").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Icon Equipment/" + idTo);
            if (contentTo > 0)
            {
                FindTransform(transform, "Text").GetComponent<TextMesh>().text = "+" + contentTo;
            }
            else
            {
                FindTransform(transform, "Text").GetComponent<TextMesh>().text = "";
            }

            FindTransform(target.transform, "BorderContent").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Icon Equipment/" + idFrom);
            if (contentFrom > 0)
            {
                FindTransform(target.transform, "Text").GetComponent<TextMesh>().text = "+" + contentFrom;
            }
            else
            {
                FindTransform(target.transform, "Text").GetComponent<TextMesh>().text = "";
            }
            // Slots holding id 0 are deactivated, so an emptied source icon disappears and can no
            // longer be pressed.
            if (idTo == 0)
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
            }
            if (idFrom == 0)
            {
                target.SetActive(false);
            }
            else
            {
                target.SetActive(true);
            }
        }

        // The sale is decided by the border state left by the last Update frame and runs after any
        // swap above.
        if (FindTransform(trash, "BorderActive").gameObject.activeInHierarchy)
        {
            //Kondisi untuk dijual
            //Menghitung jumlah gold
            int id = 0;
            int content = 0;
            int cost = 0;
            GameObject areaObj = transform.parent.parent.gameObject;
            if (areaObj.name == "ItemArea1")
            {
                id = UserData.equippedInventory[(UnitConstants.xNow * 5) + (indexNow - 1)];
                content = UserData.equippedInventoryContent[(UnitConstants.xNow * 5) + (indexNow - 1)];
            }
            else if (areaObj.name == "ItemArea2")
            {
                id = UserData.mainInventory[indexNow - 1];
                content = UserData.mainInventoryContent[indexNow - 1];
            }
            else if (areaObj.name == "ItemArea3")
            {
                id = UserData.secondaryInventory[indexNow - 1];
                content = UserData.secondaryInventoryContent[indexNow - 1];
            }
            else if (areaObj.name == "ItemArea4")
            {
                id = UserData.upgradedInventory[indexNow - 1];
                content = UserData.upgradedInventoryContent[indexNow - 1];
            }
            // The value is the sum of levelUpPrice[0..content] inclusive, repeating the last price
            // past the array's end. With prices [10,20,30] and content 4, that is 10+20+30+30+30 =
            // 120.
            for (int i = 0; i <= content; i++)
            {
                PresetEquipment tmpPE = PresetData.equipments[id];
                if (i < tmpPE.levelUpPrice.Length)
                {
                    cost += tmpPE.levelUpPrice[i];
                }
                else
                {
                    cost += tmpPE.levelUpPrice[tmpPE.levelUpPrice.Length - 1];
                }
            }
            // Integer division halves the total and drops any remainder; 120 becomes 60 and 61
            // becomes 30.
            cost /= 2;
            FindTransform(trash, "BorderActive").gameObject.SetActive(false);
            // Both the spendable balance and the collected total grow by the sale price.
            UserData.goldPoint += cost;
            UserData.goldCollected += cost;
            if (transform.parent.parent.gameObject.name == "ItemArea1")
            {
                UserData.equippedInventory[(UnitConstants.xNow * 5) + (indexNow - 1)] = 0;
                UserData.equippedInventoryContent[(UnitConstants.xNow * 5) + (indexNow - 1)] = 0;
            }
            else if (transform.parent.parent.gameObject.name == "ItemArea2")
            {
                UserData.mainInventory[indexNow - 1] = 0;
                UserData.mainInventoryContent[indexNow - 1] = 0;
            }
            else if (transform.parent.parent.gameObject.name == "ItemArea3")
            {
                UserData.secondaryInventory[indexNow - 1] = 0;
                UserData.secondaryInventoryContent[indexNow - 1] = 0;
            }
            else if (transform.parent.parent.gameObject.name == "ItemArea4")
            {
                UserData.upgradedInventory[indexNow - 1] = 0;
                UserData.upgradedInventoryContent[indexNow - 1] = 0;
            }
            // Refreshes the coin counter, then clears and hides this slot, since its arrays now
            // hold id 0.
            FindTransform(GameObject.Find("CoinValue").transform, "Text").GetComponent<TextMesh>().text =
                "" + UserData.goldPoint;
            FindTransform(transform, "BorderContent").GetComponent<SpriteRenderer>().sprite = null;
            FindTransform(transform, "Text").GetComponent<TextMesh>().text = "";
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Depth-first pre-order search that returns parent itself when it matches and null when no
    /// descendant has the name.
    /// </summary>
    private Transform FindTransform(Transform parent, string name)
    {
        if (parent.name.Equals(name))
        {
            return parent;
        }
        foreach (Transform tmp in parent)
        {
            Transform item = FindTransform(tmp, name);
            if (item != null)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Axis-aligned box overlap test between the two objects' BoxCollider2D sizes, centred on their
    /// transform positions. Collider offset and transform scale are not applied. Both objects need
    /// a BoxCollider2D.
    /// </summary>
    private bool CircleCollision(GameObject o1, GameObject o2)
    {
        float dx = o2.transform.position.x - o1.transform.position.x;
        float ox = o2.GetComponent<BoxCollider2D>().size.x / 2 + o1.GetComponent<BoxCollider2D>().size.x / 2;
        // Comparing squares is equivalent to |dx| < ox. Edges that exactly touch do not count; two
        // size-1 boxes overlap on x for dx = 0.9 but not for dx = 1.
        if (dx * dx < ox * ox)
        {
            float dy = o2.transform.position.y - o1.transform.position.y;
            float oy = o2.GetComponent<BoxCollider2D>().size.y / 2 + o1.GetComponent<BoxCollider2D>().size.y / 2;
            if (dy * dy < oy * oy)
            {
                return true;
            }
        }
        return false;
    }
}
