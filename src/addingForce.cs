/*
 * Drives a fishing-rod scene: the rod sways idly on a self-rescheduling timer, and each physics
 * step pulls the rope's end rigidbody toward the active fish. A call to sequenceOne stops the
 * sway, flicks the rod and tilts the camera in slowed time. Then sequenceOnePart swaps the
 * temporary rope for the real one and resets the rod, and changeTime raises time scale and calls
 * setCorrection on levels.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class addingForce : MonoBehaviour
{
    public UIManager manager;
    public GameObject lastCylinder;
    public GameObject fishingRodAnchor;
    public GameObject tempRope;
    public GameObject originalRope;
    public GameObject originalRopeNewPos;
    public GameObject fishPos;
    public GameObject mainCamera;

    public float force;

    public levelSpawner levels;

    private float initialRodPos;
    private float idleRodPos;
    private Rigidbody body;
    private int count;
    private bool isSequenceOneStarted;

    void Start()
    {
        isSequenceOneStarted = false;
        // Start overwrites any fishPos set in the inspector with the manager's active fish.
        fishPos = manager.activeFish();
        initialRodPos = fishingRodAnchor.transform.eulerAngles.x;
        idleRodPos = transform.eulerAngles.x;
        body = lastCylinder.GetComponent<Rigidbody>();
        fishingRodIdle();
        // After ten seconds the end cylinder becomes light and gravity-free, so the steady pull
        // dominates its motion.
        Invoke("changeLastCylinderPhysics", 10);
    }

    void changeLastCylinderPhysics()
    {
        body.mass = 0.1f;
        body.drag = 0.01f;
        body.useGravity = false;
    }

    public void addSomeForce()
    {
        body.AddForce(Vector3.right * force);
    }

    void fishingRodIdle()
    {
        // Even counts swing up 5 degrees and odd counts swing back down, both from the rest pose, so
        // the idle sway stays centred even when a short delay cuts a swing short.
        if (count % 2 == 0)
        {
            iTween.RotateTo(gameObject, new Vector3(idleRodPos + 5, transform.eulerAngles.y, transform.eulerAngles.z), 1);
        }
        else
        {
            iTween.RotateTo(gameObject, new Vector3(idleRodPos, transform.eulerAngles.y, transform.eulerAngles.z), 1);
        }
        count++;
        Invoke("fishingRodIdle", Random.Range(0.5f, 2));
    }

    public void sequenceOne()
    {
        // The flag makes later calls do nothing, so the cast runs only once.
        if (!isSequenceOneStarted)
        {
            CancelInvoke("fishingRodIdle");
            iTween.RotateTo(fishingRodAnchor, new Vector3(fishingRodAnchor.transform.eulerAngles.x + 50, fishingRodAnchor.transform.eulerAngles.y, fishingRodAnchor.transform.eulerAngles.z), 0.5f);
            iTween.RotateTo(mainCamera, new Vector3(mainCamera.transform.eulerAngles.x - 30, mainCamera.transform.eulerAngles.y, mainCamera.transform.eulerAngles.z), 0.5f);
            // Invoke uses scaled time, so at a time scale of 0.6 this half second lasts about 0.83
            // real seconds.
            Invoke("sequenceOnePart", 0.5f);
            Time.timeScale = 0.6f;
            isSequenceOneStarted = true;
        }
    }

    void changeTime()
    {
        Time.timeScale = 3;
        levels.setCorrection();
    }

    void sequenceOnePart()
    {
        tempRope.SetActive(false);
        // Undoes the 30 degree camera tilt, slowly over 14 seconds.
        iTween.RotateTo(mainCamera, new Vector3(mainCamera.transform.eulerAngles.x + 30, mainCamera.transform.eulerAngles.y, mainCamera.transform.eulerAngles.z), 14);
        Invoke("changeTime", 1);
        // Returns the rod to the angle captured in Start, cancelling the earlier 50 degree flick.
        iTween.RotateTo(fishingRodAnchor, new Vector3(initialRodPos, fishingRodAnchor.transform.eulerAngles.y, fishingRodAnchor.transform.eulerAngles.z), 0.5f);
        iTween.RotateTo(originalRope, new Vector3(originalRopeNewPos.transform.eulerAngles.x, originalRopeNewPos.transform.eulerAngles.y, originalRopeNewPos.transform.eulerAngles.z), 2);
        originalRope.SetActive(true);
    }

    private void FixedUpdate()
    {
        // The pull is scaled by smoothed frame time, e.g. 1200 × 0.02 gives about 24 per step.
        body.AddForce((fishPos.transform.position - lastCylinder.transform.position).normalized * 1200 * Time.smoothDeltaTime);
    }
}
