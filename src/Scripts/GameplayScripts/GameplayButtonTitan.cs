/*
 * Drives an in-game button that raises and lowers the object named Titannium, found under the
 * button's parent. The button has three states held in buttonType: locked, cooldown and available.
 * CheckButtonCondition picks locked or available from UserData.titanStock, and TimerSet starts a
 * 30-second cooldown that Update counts down before checking again. A click, or the W key, goes
 * through OnMouseUpAsButton to ButtonPressed, which acts only when the button is available and no
 * move is running, and reverses direction each time; Update then slides the object a fixed step
 * per frame. Child text objects show the current state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameplayButtonTitan : MonoBehaviour
{
    /// <summary>
    /// Cooldown seconds left; Update counts it down only while buttonType is 2.
    /// </summary>
    private float time = 30f;
    private int buttonType = 1; //1 = locked, 2 = cooldown, 3 = available
    /// <summary>
    /// x0, y0 and z0 hold the scale captured on press so OnMouseUp can restore it; increment is the
    /// per-frame vertical step and yBefore the resting height of Titannium.
    /// </summary>
    private float x0, y0, z0, increment, yBefore;
    private Transform titannium, cacheTransform;
    /// <summary>
    /// isTop records which way the last move went, so each accepted press reverses direction.
    /// </summary>
    private bool isPressed, isTop;
    /// <summary>
    /// Last whole-second value shown, so the cooldown label is rewritten only when the truncated
    /// second changes.
    /// </summary>
    private int timeFix;

    private void Awake()
    {
        cacheTransform = transform;
    }

    // Use this for initialization
    void Start()
    {
        // The search starts at the parent, so Titannium can sit in a sibling subtree; Start must
        // run before Update uses it.
        titannium = FindTransform(transform.parent, "Titannium");
        // Resting height is read once, and the travel limits in Update are measured from it.
        yBefore = titannium.position.y;
        CheckButtonCondition();
    }

    // Update is called once per frame
    void Update()
    {
        if (buttonType == 2)
        {
            time -= Time.deltaTime;
            // The cast truncates toward zero, so every value from 0.99 down to -0.99 gives 0;
            // timeFix only becomes -1, and the state is checked again, once time reaches -1.
            if (timeFix != (int)time)
            {
                timeFix = (int)time;
                if (timeFix < 0)
                    CheckButtonCondition();
                else
                    FindTransform(transform, "TextCooldown").GetComponent<TextMesh>().text = timeFix + "s";
            }
        }
        if (isPressed)
        {
            // The step is 0.5 per frame and is not scaled by deltaTime: going up, five frames take
            // the offset from 0 to 2.5 and stop; going down, five frames bring it back to 0.
            titannium.position += (new Vector3(0, increment, 0));
            if (titannium.position.y - yBefore >= 2.5f)
                isPressed = false;
            else if (titannium.position.y - yBefore <= 0)
                isPressed = false;
        }
        // Test Button
        if (Input.GetKeyDown(KeyCode.W)) OnMouseUpAsButton();
    }

    void OnMouseDown()
    {
        // The current scale is saved so OnMouseUp can put it back after the 90% shrink; z is left
        // unchanged.
        x0 = cacheTransform.localScale.x;
        y0 = cacheTransform.localScale.y;
        z0 = cacheTransform.localScale.z;
        cacheTransform.localScale = new Vector3(x0 * 0.9f, y0 * 0.9f, z0);
    }

    void OnMouseUp()
    {
        cacheTransform.localScale = new Vector3(x0, y0, z0);
    }

    void OnMouseUpAsButton()
    {
        AdsManager.ReportEvent("Button Gameplay Titan");
        ButtonPressed();
    }

    void CheckButtonCondition()
    {
        // Starts as locked; any nonzero entry in titanStock makes it available, and an empty list
        // leaves it locked.
        buttonType = 1;
        TextRefresh(1);
        for (int x = 0; x < UserData.titanStock.Count; x++)
        {
            if (UserData.titanStock[x] != 0)
            {
                buttonType = 3;
                TextRefresh(3);
                break;
            }
        }
    }

    // When button is Pressed
    public void ButtonPressed()
    {
        // A press during a move, while locked or during cooldown plays the error sound instead.
        if (!isPressed && buttonType == 3)
        {
            AudioClick();
            isPressed = true;
            if (isTop)
            {
                isTop = false;
                increment = -0.5f;
            }
            else
            {
                isTop = true;
                increment = 0.5f;
            }
        }
        else
        {
            AudioError();
        }
    }

    public void TimerSet()
    {
        // Resets the countdown to 30 seconds; when it runs out, Update calls CheckButtonCondition.
        time = 30f;
        buttonType = 2;
        TextRefresh(2);
    }

    void TextRefresh(int i)
    {
        // All three labels are hidden first so only one is shown; any other value of i leaves all
        // of them hidden.
        FindTransform(transform, "TextLocked").gameObject.SetActive(false);
        FindTransform(transform, "TextCooldown").gameObject.SetActive(false);
        FindTransform(transform, "TextAvailable").gameObject.SetActive(false);
        if (i == 1)
        {
            FindTransform(transform, "TextLocked").gameObject.SetActive(true);
        }
        else if (i == 2)
        {
            FindTransform(transform, "TextCooldown").gameObject.SetActive(true);
        }
        else if (i == 3)
        {
            FindTransform(transform, "TextAvailable").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Depth-first search that checks the node itself before its children and returns the first
    /// match, or null if there is none.
    /// </summary>
    Transform FindTransform(Transform parent, string name)
    {
        if (parent.name.Equals(name))
            return parent;
        for (int x = 0; x < parent.childCount; x++)
        {
            Transform temp1 = FindTransform(parent.GetChild(x), name);
            if (temp1 != null) return temp1;
        }
        return null;
    }

    #region Audio/SFX
    void AudioClick()
    {
        StartCoroutine(AudioClickCoroutine(GameplayConstants.gc.ao));
    }

    void AudioError()
    {
        StartCoroutine(AudioClickCoroutine(GameplayConstants.gc.ao2));
    }

    IEnumerator AudioClickCoroutine(AudioClip source)
    {
        // The sound object is created first and given the clip, 0.5 and true only after the end of
        // the frame.
        var soundEffect = Instantiate(GameData.audioOnce, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        yield return new WaitForEndOfFrame();
        soundEffect.GetComponent<AudioOnce>().Init(source, 0.5f, true);
        yield return new WaitForEndOfFrame();
    }
    #endregion
}
