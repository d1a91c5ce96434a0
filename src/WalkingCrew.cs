/*
 * Slowly turns a child object named CrewContainer. A coroutine started in Start nudges FiringAngle
 * by a random amount between -2 and 2 degrees every three seconds, and LateUpdate applies that
 * angle as the container's rotation. Awake finds the container by name among this object and its
 * descendants.
 */
using UnityEngine;

public class WalkingCrew : MonoBehaviour {
    private GameObject CrewContainer;
    public float FiringAngle = 0;
    void Start() {
        StartCoroutine(Wander());
    }
    System.Collections.IEnumerator Wander()
    {
        // The loop runs for the whole life of the object and stops only when the coroutine is
        // stopped.
        while (true) {
            FiringAngle -= Random.Range(-2.0f, 2.0f);
            yield return new WaitForSeconds(3);
        }
    }
    // Called once after instantiated
    private void Awake() {
        // Set CrewContainer
        foreach (var item in GetComponentsInChildren<Transform>()) {
            // If several descendants share this name, the last one visited is kept.
            if (item.name == "CrewContainer") {
                CrewContainer = item.gameObject;
            }
        }
    }
    // Update is called once per physics tick
    void FixedUpdate() {
      
    }
    private float VectorToAngle(Vector2 vec) {
        return Mathf.Atan2(vec.y, vec.x) * 180f / Mathf.PI;
    }
    public Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles) {
        return Quaternion.Euler(angles) * (point - pivot) + pivot;
    }
    void LateUpdate() {
        if (CrewContainer) {
            CrewContainer.transform.rotation = Quaternion.AngleAxis(-FiringAngle+90, -Vector3.forward * 3);
        }
    }
}
