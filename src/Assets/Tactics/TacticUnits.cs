/*
 * Lets the player drag a hero or unit icon onto tactic slots and assigns the icon to a slot when
 * it is released. Start records the icon's resting position and marks it as a hero (type 1) or a
 * unit (type 2). OnMouseDown starts the drag; for a unit it also picks the two unit slots under
 * the hero slot whose value matches the object named "Hero". Update moves the icon with the cursor
 * each frame and highlights the slot it overlaps, storing it in objectPlaced. OnMouseUp snaps the
 * icon back and writes its value and sprite into that slot. The static isPressed is shared by
 * every instance, so only one icon drags at a time, while isPressed2 marks the instance that owns
 * the drag.
 */
using UnityEngine;
using System.Collections.Generic;

public class TacticUnits : MonoBehaviour
{
    /// <summary>
    /// Value this icon writes into a slot's TacticTactics when dropped. It is also read from the
    /// object named "Hero" to decide which hero slot a unit may go under.
    /// </summary>
    public int objectValue;

    /// <summary>
    /// The two unit slots a unit icon may drop into during the current drag. OnMouseDown sets it,
    /// and it is null when no hero slot matches, so Update then finds no target.
    /// </summary>
    private List<GameObject> objectChecked = new List<GameObject>();
    /// <summary>
    /// objectTacticsHero holds hero slots 1 to 3 in order, and objectTacticsUnitN holds the two
    /// unit slots tied to hero slot N. Each objectTacticN keeps the hero slot at index 0 and its
    /// unit slots at 1 and 2.
    /// </summary>
    private List<GameObject> objectTacticsHero = new List<GameObject>();
    private List<GameObject> objectTacticsUnit1 = new List<GameObject>();
    private List<GameObject> objectTacticsUnit2 = new List<GameObject>();
    private List<GameObject> objectTacticsUnit3 = new List<GameObject>();
    private List<GameObject> objectTactic1 = new List<GameObject>();
    private List<GameObject> objectTactic2 = new List<GameObject>();
    private List<GameObject> objectTactic3 = new List<GameObject>();

    /// <summary>
    /// Static, so it is shared by all icons: while any icon is dragging, no other icon can start a
    /// drag.
    /// </summary>
    private static bool isPressed = false;
    /// <summary>
    /// True only on the icon that started the current drag, so only that icon follows the mouse and
    /// only it clears isPressed on release.
    /// </summary>
    private bool isPressed2;
    /// <summary>
    /// Resting position, restored on every release.
    /// </summary>
    private float x0;
    private float y0;
    private float z0;

    /// <summary>
    /// 1 when this object's name contains "Hero", otherwise 2; it decides which slots count as drop
    /// targets.
    /// </summary>
    private int type;

    /// <summary>
    /// Slot currently overlapped and highlighted; OnMouseUp uses it as the drop target.
    /// </summary>
    private GameObject objectPlaced;

	void Start()
	{
        InitObjectTactics();

        x0 = transform.position.x;
        y0 = transform.position.y;
        z0 = transform.position.z;

        if (gameObject.name.Contains("Hero"))
            type = 1;
        else
            type = 2;
	}

    /// <summary>
    /// Looks up the nine slots by name once at Start. Later code uses these entries without null
    /// checks, so every named slot must exist.
    /// </summary>
    void InitObjectTactics()
    {
        objectTactic1.Add(GameObject.Find("TacticHero1"));
        objectTactic1.Add(GameObject.Find("TacticUnit1"));
        objectTactic1.Add(GameObject.Find("TacticUnit2"));

        objectTactic2.Add(GameObject.Find("TacticHero2"));
        objectTactic2.Add(GameObject.Find("TacticUnit3"));
        objectTactic2.Add(GameObject.Find("TacticUnit4"));

        objectTactic3.Add(GameObject.Find("TacticHero3"));
        objectTactic3.Add(GameObject.Find("TacticUnit5"));
        objectTactic3.Add(GameObject.Find("TacticUnit6"));

        objectTacticsHero.Add(objectTactic1[0]);
        objectTacticsHero.Add(objectTactic2[0]);
        objectTacticsHero.Add(objectTactic3[0]);

        objectTacticsUnit1.Add(objectTactic1[1]);
        objectTacticsUnit1.Add(objectTactic1[2]);

        objectTacticsUnit2.Add(objectTactic2[1]);
        objectTacticsUnit2.Add(objectTactic2[2]);

        objectTacticsUnit3.Add(objectTactic3[1]);
        objectTacticsUnit3.Add(objectTactic3[2]);
    }

	void Update()
	{
        if (isPressed && isPressed2)
        {
            Vector3 v = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Only x and y follow the cursor; z is fixed at -1 instead of taking the converted
            // value.
            transform.position = new Vector3(v.x, v.y, -1);

            if (type == 1)
            {
                int i;
                // Scans the hero slots in order and stops at the first overlap, so if the icon
                // covers two slots the lower index wins. i reaches 3 only when nothing overlaps.
                for (i = 0; i < 3; i++)
                {
                    if (CircleCollision(gameObject, objectTacticsHero[i]))
                    {
                        // The highlight switches only when the target changes: the old slot's
                        // BorderActive is turned off before the new one is lit, so at most one
                        // slot is lit.
                        if (objectPlaced == null || objectPlaced != objectTacticsHero[i])
                        {
                            if (objectPlaced != null)
                                FindTransform(objectPlaced.transform, "BorderActive").gameObject.SetActive(false);

                            objectPlaced = objectTacticsHero[i];
                            FindTransform(objectPlaced.transform, "BorderActive").gameObject.SetActive(true);
                        }

                        break;
                    }
                }

                // Nothing overlapped, so the target is cleared and unlit, and a release here
                // assigns nothing.
                if (i == 3)
                {
                    if (objectPlaced != null)
                    {
                        FindTransform(objectPlaced.transform, "BorderActive").gameObject.SetActive(false);
                    }

                    objectPlaced = null;
                }
            }
            else if (type == 2)
            {
                int i;
                for (i = 0; i < 2; i++)
                {
                    // When objectChecked is null the test fails for both indices, i ends at 2 and
                    // the icon has no target. A non-null list must hold at least two entries.
                    if (objectChecked != null && CircleCollision(gameObject, objectChecked[i]))
                    {
                        if (objectPlaced == null || objectPlaced != objectChecked[i])
                        {
                            if (objectPlaced != null)
                                FindTransform(objectPlaced.transform, "BorderActive").gameObject.SetActive(false);

                            objectPlaced = objectChecked[i];
                            FindTransform(objectPlaced.transform, "BorderActive").gameObject.SetActive(true);
                        }

                        break;
                    }
                }

                // A unit icon over neither unit slot loses its target, in the same way as the hero
                // case.
                if (i == 2)
                {
                    if (objectPlaced != null)
                    {
                        FindTransform(objectPlaced.transform, "BorderActive").gameObject.SetActive(false);
                    }

                    objectPlaced = null;
                }
            }
        }
	}

    void OnMouseDown()
    {
        // A drag is allowed only at tutorial step 7 for hero icons, at step 9 for icons whose name
        // contains "Unit1", or at any step from 36 on.
        if ((TutorialScript.nowTutorial == 7 && type == 1) || (TutorialScript.nowTutorial == 9 && gameObject.name.Contains("Unit1")) || TutorialScript.nowTutorial >= 36)
        {
            // An active "Cross" child blocks the drag, and the shared isPressed stops a second
            // icon while another is held.
            if (!isPressed && !FindTransform(transform, "Cross").gameObject.activeInHierarchy)
            {
                isPressed = true;
                isPressed2 = true;

                bool hasButton = false;
                int i;
                // Finds the first hero slot (1 to 3) whose value is nonzero and equals the "Hero"
                // object's objectValue; empty slots with value 0 are skipped, so 0 never matches.
                // Example: slot values 0, 5, 5 with a Hero value of 5 stop at i = 2 and select
                // objectTacticsUnit2.
                for (i = 1; i <= 3; i++)
                {
                    if (GameObject.Find("TacticHero" + i).GetComponent<TacticTactics>().objectValue == 0)
                        continue;

                    if (GameObject.Find("TacticHero" + i).GetComponent<TacticTactics>().objectValue == GameObject.Find("Hero").GetComponent<TacticUnits>().objectValue)
                    {
                        hasButton = true;
                        break;
                    }
                }

                // With no match the loop ends at i = 4, so hasButton, not i, decides the outcome.
                if (hasButton)
                {
                    if (i == 1)
                        objectChecked = objectTacticsUnit1;
                    else if (i == 2)
                        objectChecked = objectTacticsUnit2;
                    else if (i == 3)
                        objectChecked = objectTacticsUnit3;
                }
                else
                    objectChecked = null;

                // Every drag start sends this icon's value to TacticModule.ChangeInfo.
                GameObject.Find("_Module").GetComponent<TacticModule>().ChangeInfo(objectValue);
            }
        }
    }

    void OnMouseUp()
    {
        // If the icon's Cross is active, the release is ignored entirely, matching the block in
        // OnMouseDown.
        if (!FindTransform(transform, "Cross").gameObject.activeInHierarchy)
        {
            // Only the owning instance clears the shared flag, so a release on another icon does
            // not end a drag in progress.
            if (isPressed2)
                isPressed = false;

            isPressed2 = false;
            // The icon always returns to rest; the slot shows the assignment through its own
            // ButtonBorder.
            transform.position = new Vector3(x0, y0, z0);

            if (objectPlaced != null)
            {
                FindTransform(objectPlaced.transform, "BorderActive").gameObject.SetActive(false);

                // Uses the same tutorial gates as OnMouseDown, but tested on the target slot: step
                // 7 needs a slot whose name contains "Hero1", and step 9 one containing "Unit1".
                if ((TutorialScript.nowTutorial == 7 && objectPlaced.name.Contains("Hero1")) || (TutorialScript.nowTutorial == 9 && objectPlaced.name.Contains("Unit1")) || TutorialScript.nowTutorial >= 36)
                {
                    GameObject playerButton = FindTransform(objectPlaced.transform, "ButtonBorder").gameObject;

                    // init PlayerButton
                    playerButton.SetActive(true);
                    // Copies this icon's BorderContent sprite into the slot's BorderContent, so
                    // the slot shows what was placed.
                    FindTransform(playerButton.transform, "BorderContent").GetComponent<SpriteRenderer>().sprite = FindTransform(transform, "BorderContent").GetComponent<SpriteRenderer>().sprite;
                    objectPlaced.GetComponent<TacticTactics>().objectValue = objectValue;

                    // Putting a hero into a slot resets that hero's two unit slots: Cross hidden,
                    // ButtonBorder hidden and value set to 0.
                    if (type == 1)
                    {
                        List<GameObject> objectChoosed = new List<GameObject>();
                        if (objectPlaced.name.Contains("Hero1"))
                            objectChoosed = objectTacticsUnit1;
                        else if(objectPlaced.name.Contains("Hero2"))
                            objectChoosed = objectTacticsUnit2;
                        else if (objectPlaced.name.Contains("Hero3"))
                            objectChoosed = objectTacticsUnit3;

                        foreach (GameObject o in objectChoosed)
                        {
                            FindTransform(o.transform, "Cross").gameObject.SetActive(false);
                            FindTransform(o.transform, "ButtonBorder").gameObject.SetActive(false);

                            o.GetComponent<TacticTactics>().objectValue = 0;
                        }
                    }

                    // Called after the slot values have been written.
                    GameObject.Find("_Module").GetComponent<TacticModule>().ChangeCross();

                    // Tutorial steps 7 and 9 advance by one after a drop (for example, 7 becomes
                    // 8), and the next step is shown.
                    if (TutorialScript.nowTutorial == 7 || TutorialScript.nowTutorial == 9)
                    {
                        GameObject.Find("Tutorial").GetComponent<TutorialScript>().ArrowQuit();

                        TutorialScript.nowTutorial++;
                        GameObject.Find("Tutorial").GetComponent<TutorialScript>().Show();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Despite the name, this tests axis-aligned rectangle overlap. The x gap between the centres
    /// must be under half the summed BoxCollider2D widths, and then the y gap must be under half
    /// the summed heights. Squaring avoids Abs, and the strict &lt; means edges that just touch
    /// don't count. Example: widths 2 and 1 give sumR 1.5, and dx 1.2 gives 1.44 &lt; 2.25, so x
    /// overlaps. Only the collider size is used, so transform scale and collider offset have no
    /// effect. Both objects need a BoxCollider2D.
    /// </summary>
    bool CircleCollision(GameObject o1, GameObject o2)
    {
        float dx = o2.transform.position.x - o1.transform.position.x;
        float sumR = o2.GetComponent<BoxCollider2D>().size.x / 2 + o1.GetComponent<BoxCollider2D>().size.x / 2;
        if (dx * dx < sumR * sumR)
        {
            float dy = o2.transform.position.y - o1.transform.position.y;
            sumR = o2.GetComponent<BoxCollider2D>().size.y / 2 + o1.GetComponent<BoxCollider2D>().size.y / 2;
            if (dy * dy < sumR * sumR)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Depth-first, pre-order search of parent and all its descendants for the first transform with
    /// exactly this name; returns null when none match. Callers here use .gameObject on the result
    /// directly, so the named child must exist.
    /// </summary>
    Transform FindTransform(Transform parent, string name)
    {
        if (parent.name.Equals(name))
            return parent;

        foreach (Transform child in parent)
        {
            Transform t = FindTransform(child, name);
            if (t != null)
                return t;
        }

        return null;
    }
}
