/*
 * Keeps the camera inside two boundary transforms. FixedUpdate tests whether the camera's x, plus
 * or minus 10.1, crosses a boundary and, if so, sets a target just inside it. Update then moves
 * toward that target at 30 units per second and snaps once within 0.1. Reaching the right boundary
 * also advances the tutorial when it is on step 20.
 */
using UnityEngine;

public class GameplayCamera : MonoBehaviour
{
    public Transform leftBoundary, rightBoundary;
    /// <summary>
    /// Horizontal margin kept from each boundary; with the left boundary at x = 0 and the camera at
    /// x = 5, 5 - 10.1 &lt; 0, so the target becomes x = 10.1.
    /// </summary>
    private float sizeX = 10.1f;
    private Vector3 positionTarget;
    private bool moveToTarget;

    // Use this for initialization
    void Start()
    {
        positionTarget = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (moveToTarget)
        {
            if (Vector3.Distance(transform.position, positionTarget) <= 0.1f)
            {
                // The snap keeps the camera's own z and ends the move, so FixedUpdate checks the
                // boundaries again.
                transform.position = new Vector3(positionTarget.x, positionTarget.y, transform.position.z);
                moveToTarget = false;
            }
            else
            {
                transform.position = Vector3.MoveTowards(transform.position, positionTarget, 30 * Time.deltaTime);
            }
        }
    }

    private void FixedUpdate()
    {
        // The checks are skipped during a move so the target is not reset partway through.
        if (!moveToTarget)
        {
            if (transform.position.x - sizeX < leftBoundary.position.x)
            {
                positionTarget = new Vector3(leftBoundary.position.x + sizeX, transform.position.y, transform.position.z);
                moveToTarget = true;
            }
            if (transform.position.x + sizeX > rightBoundary.position.x)
            {
                // Only on tutorial step 20: the arrow is dismissed, the step advances to 21 and
                // the next step is shown, so this runs once.
                if(TutorialScript.nowTutorial == 20)
                {
                    GameObject.Find("Tutorial").GetComponent<TutorialScript>().ArrowQuit();
                    TutorialScript.nowTutorial++;
                    GameObject.Find("Tutorial").GetComponent<TutorialScript>().Show();
                }
                positionTarget = new Vector3(rightBoundary.position.x - sizeX, transform.position.y, transform.position.z);
                moveToTarget = true;
            }
        }
    }
}
