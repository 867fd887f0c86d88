/*
 * Moves the fish along the line to the boat each frame. While update was last given true, it steps
 * playerForce units toward the boat per frame; otherwise it swims straight away at fishForce units
 * per second. A coroutine started on enable sets isAnimating during a one-second shake every three
 * to six seconds.
 */
using System.Collections;
using UnityEngine;

// The hooked fish: reeling draws it toward the boat, slack lets it swim off, and now and then it thrashes.
public class fishAI : MonoBehaviour
{
    public float fishForce;
    public float playerForce;
    public GameObject boat;
    [HideInInspector] public bool isAnimating;

    private bool isDown;

    public void update(bool isDown)
    {
        this.isDown = isDown;
    }

    void OnEnable()
    {
        StartCoroutine(thrash());
    }

    void Update()
    {
        if (isDown)
        {
            // MoveTowards stops exactly at the boat rather than passing it.
            transform.position = Vector3.MoveTowards(transform.position, boat.transform.position, playerForce);
        }
        else
        {
            transform.position = transform.position + (transform.position - boat.transform.position).normalized * fishForce * Time.deltaTime;
        }
    }

    IEnumerator thrash()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(3f, 6f));
            isAnimating = true;
            iTween.ShakePosition(gameObject, iTween.Hash("x", 0.5f, "y", 0.3f, "time", 1f));
            yield return new WaitForSeconds(1);
            isAnimating = false;
        }
    }
}
