/*
 * Each late frame, eases pitch and yaw a fraction speed × deltaTime of the way toward the angles
 * that face the aim point, keeping roll.
 */
using UnityEngine;

// The camera turns smoothly toward its target, looking at target.position + offset.
public class smoothLookAt : MonoBehaviour
{
    public Transform target;
    public Vector3 offset;
    public float speed;

    void LateUpdate()
    {
        Vector3 look = target.position + offset - transform.position;
        // Negated because a positive x rotation tilts the view down.
        float pitch = -Mathf.Atan2(look.y, Mathf.Sqrt(look.x * look.x + look.z * look.z)) * Mathf.Rad2Deg;
        float yaw = Mathf.Atan2(look.x, look.z) * Mathf.Rad2Deg;
        transform.eulerAngles = new Vector3(Mathf.LerpAngle(transform.eulerAngles.x, pitch, speed * Time.deltaTime),
            Mathf.LerpAngle(transform.eulerAngles.y, yaw, speed * Time.deltaTime), transform.eulerAngles.z);
    }
}
