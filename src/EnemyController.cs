/*
 * Moves an enemy without end along a tilted ellipse that passes through its starting position.
 * Start picks a random tilt, a random step speed and a random major axis. Each frame, Update
 * places the enemy at CalcPosition(alpha) and, if UpdateRotation is set, turns it along the path,
 * then lowers alpha by speed.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour {
    public float X = 0;
    public float Y = 0;
    public float alpha = -1.0f;
    public float speed = 3.0f;
    public float semiMajor = 3.0f;
    public float semiMinor = 1.0f;
    public float percentPower = 1.0f;
    private float magnitude = 3.0f;
    public float tiltAngle = 45f;
    public bool UpdateRotation = true;


    /// <summary>
    /// A step in degrees, used to sample a second point on the path so the facing direction can be
    /// worked out.
    /// </summary>
    public static readonly float RotationAlphaDelta = 5f;
    public static readonly float EndAlpha = 330.0f;

    private void Start() {
        X = transform.position.x;
        Y = transform.position.y;
        tiltAngle = Random.Range(0.0f, 360.0f);
        speed = Random.Range(0.5f, 1.5f);
        semiMajor = Random.Range(1.0f, 3.0f);
    }

    /// <summary>
    /// Gives the normalized left-stick direction from a Controller on the same object, or the zero
    /// vector if there is none.
    /// </summary>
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

    private Vector3 GetFacingVector(float alpha) {
        return CalcPosition(alpha + RotationAlphaDelta) - CalcPosition(alpha);
    }

    /// <summary>
    /// Rotates the ellipse point (dX cos alpha, dY sin alpha) by tiltAngle, negates it, then adds
    /// dX along the tilt direction, so at alpha 0 the result is exactly (X, Y). Example: with tilt
    /// 0 and semiMajor 3, dX is 9 and alpha 0 gives (X - 9 + 9, Y).
    /// </summary>
    Vector2 CalcPosition(float alpha) {
        float mag = percentPower * magnitude;
        float dX = mag * semiMajor;
        float dY = mag * semiMinor;
        var pos = new Vector2(X, Y) + new Vector2((dX * MCos(alpha) * MCos(tiltAngle)) - (dY * MSin(alpha) * MSin(tiltAngle)),
                (dX * MCos(alpha) * MSin(tiltAngle)) + (dY * MSin(alpha) * MCos(tiltAngle))) * -1.0f + (AngleToVector(tiltAngle) * dX);
        return pos;
    }

    // Update is called once per frame
    void Update() {
        Vector3 pos = CalcPosition(alpha);
        transform.position = new Vector3(pos.x, pos.y, transform.position.z);

        if (UpdateRotation) {
            // The facing angle is the direction from the current point toward the point at alpha +
            // RotationAlphaDelta, offset by 90 degrees.
            transform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, VectorToAngle(GetFacingVector(alpha)) + 90.0f));
        }
        // speed is in degrees per frame, so how fast the enemy moves depends on the frame rate.
        alpha -= speed;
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
