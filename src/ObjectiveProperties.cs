/*
 * Adds each objective to GameManager's static count on Awake and takes it off when the player
 * reaches it. Reaching the last one marks the stage clear, hides the control UI and this renderer,
 * and shows the clear UI. Any other objective is removed from the ground detector's list and
 * destroyed.
 */
using UnityEngine;

public class ObjectiveProperties : MonoBehaviour
{
    GroundDetector groundDetector;
    Transform camTr;
    public GameObject UWIN;

    bool isActive;

    void Awake()
    {
        GameManager.currentObjectiveCount++;
        isActive = true;
        groundDetector = GameObject.Find("GroundDetector").GetComponent<GroundDetector>();
        camTr = GameObject.Find("CamRotation").GetComponent<Transform>();
    }

    public void ActivateObjective()
    {
        // Only the first call may lower the count, clear the stage or destroy the object.
        if (isActive)
        {
            GameManager.currentObjectiveCount--;
            GameObject.Find("GameManager").GetComponent<GameManager>().UpdateObjectiveCount();

            if (GameManager.currentObjectiveCount <= 0)
            {
                GameManager.stageClear = true;
                // If no object named Control_UI exists, Find returns null, and the exception from
                // SetActive is swallowed.
                try
                {
                    GameObject.Find("Control_UI").SetActive(false);
                }
                catch(System.Exception)
                {

                }
                GetComponent<Renderer>().enabled = false;
                GameObject.Find("GameManager").GetComponent<GameManager>().ShowClearUI();
            }
            else
            {
                // The objective is removed from the list before Destroy, so the list keeps no
                // transform of a destroyed object.
                groundDetector.currentCollidingBlocks.Remove(this.transform);
                Destroy(this.gameObject);
            }
        }
        isActive = false;
    }
}
