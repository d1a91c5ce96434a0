/*
 * When a ship's collider enters this trigger, destroys the ship and spawns an explosion where it
 * was; other colliders are ignored.
 */
using UnityEngine;

public class EnemyEncounterController : MonoBehaviour
{
    public ExplosionController ExplosionPrefab;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        ShipController ship = collision.gameObject.GetComponent<ShipController>();
        if (!ship)
            return;
        // The position is read before Destroy so that the explosion can be placed where the ship
        // was.
        Vector3 position = ship.gameObject.transform.position;
        Destroy(ship.gameObject);

        var explosion = Instantiate(ExplosionPrefab);
        explosion.gameObject.transform.position = position;
    }
}
