using UnityEngine;

public class UnitItemMain : MonoBehaviour
{
    private bool isPressed;
    private float x0;
    private float y0;
    private float z0;
    private int indexNow;
    private int indexParent;
    private Transform trash;

    private Transform item15;
    private Transform item16;

    // Start is called before the first frame update
    void Start()
    {
        Transform parent2 = FindTransform(GameObject.Find("ItemArea").transform, "ItemArea2");
        item15 = FindTransform(parent2, "Item15");
        item16 = FindTransform(parent2, "Item16");
        trash = FindTransform(GameObject.Find("ItemArea").transform, "ItemTrash");
        x0 = transform.position.x;
        y0 = transform.position.y;
        z0 = transform.position.z;
        indexNow = int.Parse("" + (transform.parent.gameObject).name.Substring(4));
        indexParent = int.Parse("" + (transform.parent.parent.gameObject).name[8]);
    }

    // Update is called once per frame
    void Update()
    {
        if (isPressed)
        {
            Vector3 objPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            transform.position = new Vector3(objPos.x, objPos.y, -5);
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

    private bool CheckEquiped(GameObject f, GameObject t)
    {
        int indexf = int.Parse("" + f.name.Substring(4));
        int indext = int.Parse("" + t.name.Substring(4));
        int idf;
        if (f.transform.parent.gameObject.name.Equals("ItemArea2"))
        {
            idf = UserData.mainInventory[indexf - 1];
        }
        else
        {
            idf = UserData.equippedInventory[(UnitConstants.xNow * 5) + (indexf - 1)];
        }
        PresetEquipment pef = PresetData.equipments[idf];

        if (indext == 1 && pef.position == 0)
        {
            return true;
        }
        if (indext == 2 && pef.position == 1)
        {
            return true;
        }
        if (indext == 3 && pef.position == 2)
        {
            if (TutorialScript.nowTutorial == 42)
            {
                GameObject.Find("Tutorial").GetComponent<TutorialScript>().ArrowQuit();
                TutorialScript.nowTutorial++;
                GameObject.Find("Tutorial").GetComponent<TutorialScript>().Show();
            }
            return true;
        }
        if (indext == 4 && pef.position == 2)
        {
            if (TutorialScript.nowTutorial == 42)
            {
                GameObject.Find("Tutorial").GetComponent<TutorialScript>().ArrowQuit();
                TutorialScript.nowTutorial++;
                GameObject.Find("Tutorial").GetComponent<TutorialScript>().Show();
            }
            return true;
        }
        if (indext == 5 && pef.position == 3)
        {
            return true;
        }
        return false;
    }

    void OnMouseUp()
    {
        //Kondisi ketika nempel - drop
        bool isNear = false;
        bool isEquip = false;
        int index = 0;
        GameObject target = null;

        GameObject itemArea = GameObject.Find("ItemArea");
        GameObject diyu1 = FindTransform(itemArea.transform, "ItemArea1").gameObject;
        GameObject diyu2 = FindTransform(itemArea.transform, "ItemArea2").gameObject;
        GameObject diyu3 = FindTransform(itemArea.transform, "ItemArea3").gameObject;
        GameObject diyu4 = FindTransform(itemArea.transform, "ItemArea4").gameObject;
        Transform diyu = null;
        if (diyu1.activeInHierarchy &&
            CircleCollision(this.gameObject, diyu1)) //Dalam wilayah diyu1
        {
            int hid = PresetData.GetHeroIdAt(UnitConstants.xNow);
            diyu = diyu1.transform;
            if (UserData.characterLock[hid] != 0)
            {
                for (int i = 1; i <= 5; i++)
                {
                    GameObject tmp = FindTransform(diyu, "Item" + i).gameObject;
                    if (CircleCollision(this.gameObject, tmp))
                    {
                        isEquip = CheckEquiped(transform.parent.gameObject, tmp);
                        break;
                    }
                }
            }
        }
        if (diyu2.activeInHierarchy)
        {
            GameObject arent = transform.parent.parent.gameObject;
            if (CircleCollision(this.gameObject, diyu2)) //Dalam wilayah diyu
            {
                diyu = diyu2.transform;
                if (arent.name == "ItemArea1")
                {
                    int totalChild = diyu.childCount;
                    for (int i = 1; i <= totalChild; i++)
                    {
                        Transform item = FindTransform(diyu, "Item"  + i);
                        if (item == null)
                        {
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
        if (diyu3.activeInHierarchy &&
            CircleCollision(this.gameObject, diyu3)) //Dalam wilayah diyu
        {
            diyu = diyu3.transform;
            isEquip = true;
        }
        if (diyu4.activeInHierarchy &&
            CircleCollision(this.gameObject, diyu4)) //Dalam wilayah diyu
        {
            diyu = diyu4.transform;
            GameObject border = FindTransform(diyu, "Item1").gameObject;
            if (CircleCollision(this.gameObject, border))
            {
                if (TutorialScript.nowTutorial == 38)
                {
                    GameObject.Find("Tutorial").GetComponent<TutorialScript>().ArrowQuit();
                    TutorialScript.nowTutorial++;
                    GameObject.Find("Tutorial").GetComponent<TutorialScript>().Show();
                }
                int cost = 0;
                PresetEquipment peu = null; //Equipment yang mau di-upgrade
                PresetEquipment pem = null; //Material upgrade
                if (indexParent == 2)
                {
                    peu = PresetData.equipments[UserData.mainInventory[indexNow - 1]];
                }
                else if (indexParent == 4)
                {
                    peu = PresetData.equipments[UserData.upgradedInventory[indexNow - 1]];
                }
                if (UserData.upgradedInventory[1] != 0)
                {
                    pem = PresetData.equipments[UserData.upgradedInventory[1]];
                }
                if (PresetDefault.EQUIPMENT_TIER[(indexParent == 4 ? UserData.upgradedInventory : UserData.mainInventory)[indexNow - 1]] == 0 ||
                    (indexParent == 4 ? UserData.upgradedInventoryContent : UserData.mainInventoryContent)[indexNow - 1] < 9)
                {
                    if (peu != null)
                    {
                        if (indexParent == 2)
                        {
                            cost = peu.levelUpPrice[UserData.mainInventoryContent[indexNow - 1]];
                        }
                        else if (indexParent == 4)
                        {
                            cost = peu.levelUpPrice[UserData.upgradedInventoryContent[indexNow - 1]];
                        }
                    }
                    if (pem != null && 
                        pem.levelUpPrice[UserData.upgradedInventoryContent[1]] > cost)
                    {
                        cost = pem.levelUpPrice[UserData.upgradedInventoryContent[1]];
                    }
                    FindTransform(diyu4.transform, "TextCost").GetComponent<TextMesh>().text =
                        "" + cost;
                    isEquip = true;
                }
                else
                {
                    isEquip = false;
                }
            }
            border = FindTransform(diyu, "Item2").gameObject;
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

                PresetEquipment peu = null; //Equipment yang mau di-upgrade
                PresetEquipment pem = null; //Material upgrade
                if (UserData.upgradedInventory[0] != 0)
                {
                    peu = PresetData.equipments[UserData.upgradedInventory[0]];
                }
                pem = PresetData.equipments[UserData.mainInventory[indexNow - 1]];
                if (peu != null)
                {
                    cost = peu.levelUpPrice[UserData.upgradedInventoryContent[0]];
                }
                if (pem != null && 
                    pem.levelUpPrice[UserData.mainInventoryContent[indexNow - 1]] > cost)
                {
                    cost = pem.levelUpPrice[UserData.mainInventoryContent[indexNow - 1]];
                }
                FindTransform(diyu4.transform, "TextCost").GetComponent<TextMesh>().text =
                    "" + cost;
                isEquip = true;
            }
        }
        if (isEquip)
        {
            int totalChild = diyu.childCount;
            for (int i = 1; i <= totalChild; i++)
            {
                GameObject item = FindTransform(diyu, "Item" + i) == null ? null : FindTransform(diyu, "Item" + i).gameObject;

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
        transform.position = new Vector3(x0, y0, z0);

        //Kondisi untuk swap item
        if (isNear)
        {
            int idFrom = 0;
            int contentFrom = 0;
            int idTo = 0;
            int contentTo = 0;

            GameObject areaObjFrom = transform.parent.parent.gameObject;
            GameObject areaObjTo = diyu.gameObject;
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

        if (FindTransform(trash, "BorderActive").gameObject.activeInHierarchy)
        {
            //Kondisi untuk dijual
            //Menghitung jumlah gold
            int id = 0;
            int con = 0;
            int cost = 0;
            GameObject areaObj = transform.parent.parent.gameObject;
            if (areaObj.name == "ItemArea1")
            {
                id = UserData.equippedInventory[(UnitConstants.xNow * 5) + (indexNow - 1)];
                con = UserData.equippedInventoryContent[(UnitConstants.xNow * 5) + (indexNow - 1)];
            }
            else if (areaObj.name == "ItemArea2")
            {
                id = UserData.mainInventory[indexNow - 1];
                con = UserData.mainInventoryContent[indexNow - 1];
            }
            else if (areaObj.name == "ItemArea3")
            {
                id = UserData.secondaryInventory[indexNow - 1];
                con = UserData.secondaryInventoryContent[indexNow - 1];
            }
            else if (areaObj.name == "ItemArea4")
            {
                id = UserData.upgradedInventory[indexNow - 1];
                con = UserData.upgradedInventoryContent[indexNow - 1];
            }
            for (int i = 0; i <= con; i++)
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
            cost /= 2;
            FindTransform(trash, "BorderActive").gameObject.SetActive(false);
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
            FindTransform(GameObject.Find("CoinValue").transform, "Text").GetComponent<TextMesh>().text =
                "" + UserData.goldPoint;
            FindTransform(transform, "BorderContent").GetComponent<SpriteRenderer>().sprite = null;
            FindTransform(transform, "Text").GetComponent<TextMesh>().text = "";
            gameObject.SetActive(false);
        }
    }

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

    private bool CircleCollision(GameObject o1, GameObject o2)
    {
        float dx = o2.transform.position.x - o1.transform.position.x;
        float ox = o2.GetComponent<BoxCollider2D>().size.x / 2 + o1.GetComponent<BoxCollider2D>().size.x / 2;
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
