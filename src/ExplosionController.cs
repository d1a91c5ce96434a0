/*
 * Plays an explosion effect that lasts one second. It starts at zero scale with a random spin; on
 * each physics tick it turns one degree, grows toward MaxScale and fades its SpriteRenderer's
 * alpha toward zero. It destroys itself once Lifetime has passed.
 */
using UnityEngine;

public class ExplosionController : MonoBehaviour {
    float StartLifetime;
    float Lifetime = 1;
    float MaxScale = 0.7f;
    float MaxRotation = 45;
    float MinRotation = 15;
    // Use this for initialization
    void Start () {
        StartLifetime = Time.time;
        transform.Rotate(Vector3.forward, Random.Range(0, 359));
        transform.localScale = new Vector3(0, 0, 1);
    }

    // Update is called once per frame
    void FixedUpdate () {
        transform.Rotate(Vector3.forward, 1.0f );
        // Destroy is deferred, so the rest of this tick still scales and fades the object.
        if ((Time.time - StartLifetime) > Lifetime) {
            Destroy(gameObject);
        }
        float t = Time.time - StartLifetime;
        // Avoids a zero scale on the first tick.
        if (t == 0.0f)
        {
            t = 0.001f;
        }
        // Example: at t = 0.5, size is 0.35 and alpha is 0.5.
        float size = (t / Lifetime) * MaxScale;
        float alpha = 1 - (t / Lifetime);
        transform.localScale = new Vector3(size, size, 1);
        var sr = GetComponent<SpriteRenderer>();
        var c = sr.color;
        c.a = alpha;
        sr.color = c;
    }
}
