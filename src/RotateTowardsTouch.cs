/*
 * While the left mouse button is held, turns the object's yaw toward the pointer using the screen
 * angle from the object's viewport position to the pointer, easing at a rate set by strength.
 */
using UnityEngine;

public class RotateTowardsTouch : MonoBehaviour {


    public float strength;
    public float force = 20f;

    void Update()
    {
        if (Camera.main == null)
            return;

        Vector2 P1 = Camera.main.WorldToViewportPoint(transform.position);
        Vector2 P2 = Input.mousePosition;
        Vector2 S2 = Camera.main.ScreenToViewportPoint(P2);
        // Getting the angle between the two points
        float roatateangle = AngleBetweenTwoPoints(P1, S2);

        // Worked example: a pointer straight above the object gives atan2(negative, 0) = -90,
        // which becomes -180, so the yaw target is 180 degrees.
        roatateangle = roatateangle - 90;

        Quaternion rot = Quaternion.Euler(new Vector3(transform.rotation.eulerAngles.x, -roatateangle, transform.rotation.eulerAngles.z));

        // With strength 5 and deltaTime 0.02, each frame moves 0.1 of the way to the target; the
        // fraction is capped at 1.
        float t = Mathf.Min(this.strength * Time.deltaTime, 1);
        if (Input.GetMouseButton(0))
            transform.rotation = Quaternion.Lerp(transform.rotation, rot, t);
    }

    float AngleBetweenTwoPoints(Vector3 a, Vector3 b)
    {

        return Mathf.Atan2(a.y - b.y, a.x - b.x) * Mathf.Rad2Deg;
    }
}
