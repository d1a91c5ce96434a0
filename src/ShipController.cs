/*
 * Flies a launched ship along a tilted ellipse that is scaled by the launch charge in percentPower
 * and turned by tiltAngle. Each frame it moves to CalcPosition(alpha), faces along the path and
 * lowers alpha by speed. Once alpha's size exceeds EndAlpha, it hands its crew children back to
 * the owning PlayerActor and destroys itself. PlayerActor sets X, Y, tiltAngle, percentPower and
 * Owner right after creating it.
 */
using UnityEngine;

public class ShipController : MonoBehaviour {
    public PlayerActor Owner;
    /// <summary>
    /// With speed 5, alpha goes -15, -20, and so on, and first passes -345 on the 68th Update,
    /// which ends the flight.
    /// </summary>
    private float alpha = -15.0f;
    public float speed = 5.0f;
    public float semiMajor = 3.0f;
    public float semiMinor = 1.0f;
    public float percentPower = 1.0f;
    private float magnitude = 3.0f;
    public float X = 0.0f;
    public float Y = 0.0f;
    public float tiltAngle = 45f;
    public static readonly float RotationAlphaDelta = 5f;
    // When alpha equals this value, end the orbit and die.
    public static readonly float EndAlpha = 345.0f;
    // Use this for initialization
    void Start ()
    {
    }

    Vector3 GetFiringAngle() {
        Controller controller = GetComponent<Controller>();
        if (controller) {
            float hAxis = controller.h_axis;
            float vAxis = controller.v_axis;
            Vector3 target = new Vector3(hAxis, vAxis, 0);
            return target.normalized;
        } else {
            return Vector3.zero;
        }
    }

    private Vector3 GetFacingVector(float alpha)
    {
        return CalcPosition(alpha + RotationAlphaDelta) - CalcPosition(alpha);
    }

    Vector2 CalcPosition(float alpha) {
        float mag = percentPower * magnitude;
        float dX = mag * semiMajor;
        float dY = mag * semiMinor;
        // X and Y sit inside the negated term, so at alpha 0 the path passes through (-X, -Y).
        // With a charge of 0, mag is 0 and the ship stays at that point; with percentPower 0.5, dX
        // is 4.5.
        var pos = new Vector2(X + (dX * MCos(alpha) * MCos(tiltAngle)) - (dY * MSin(alpha) * MSin(tiltAngle)),
                Y + (dX * MCos(alpha) * MSin(tiltAngle)) + (dY * MSin(alpha) * MCos(tiltAngle))) * -1.0f + (AngleToVector(tiltAngle) * dX);
        return pos;
    }

    // Update is called once per frame
    void Update ()
    {
        // The absolute value is used because alpha only moves downward from -15.
        if (Mathf.Abs(alpha) > EndAlpha) {
            foreach (var item in GetComponentsInChildren<Crew>()) {
                // The crew move back to the owner's object first, so destroying the ship does not
                // take them with it.
                item.TransferTo(Owner.gameObject);
            }
            Destroy(gameObject);
        } else {
            Vector3 pos = CalcPosition(alpha);
            transform.position = new Vector3(pos.x, pos.y, transform.position.z);
            transform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, VectorToAngle(GetFacingVector(alpha)) + 90.0f));
            alpha -= speed;
        }

    }

    float MCos(float value) {
        return Mathf.Cos(Mathf.Deg2Rad * value);
    }
    float MSin(float value) {
        return Mathf.Sin(Mathf.Deg2Rad * value);
    }
    Vector2 AngleToVector(float angle) {
        return new Vector2(MCos(angle), MSin(angle));
    }
    private float VectorToAngle(Vector2 vec) {
        return Mathf.Atan2(vec.y, vec.x) * 180f / Mathf.PI;
    }
}
