/*
 * Tracks which ships are inside a planet's trigger and tints the planet red while any are. The
 * first time a ship enters, each crew member on it whose type the TargetPlanet on the same object
 * lists in RequiredCrew moves onto the planet, and that type is removed from the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlanetEncounterController : MonoBehaviour {
    public bool HasShipCollision {
        get {
            return ShipCollisions.Count > 0;
        }
    }
    List<ShipController> ShipCollisions = new List<ShipController>();
    // Called once after instantiated
    void Start () {
	}
	// Update is called once per frame
	void Update () {
        var sr = GetComponent<SpriteRenderer>();
        sr.color = HasShipCollision ? Color.red : Color.white;
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        ShipController ship = collision.gameObject.GetComponent<ShipController>();
        TargetPlanet planet = GetComponent<TargetPlanet>();
        // The Contains check stops a ship that is already inside from unloading again until it has
        // left the trigger.
        if (ship && !ShipCollisions.Contains(ship))
        {
            ShipCollisions.Add(ship);
            // The crew array is taken before the loop, so moving crew members onto the planet does
            // not change which ones the loop visits.
            var crew = ship.gameObject.GetComponentsInChildren<Crew>();
            foreach (var c in crew)
            {
                if (planet.RequiredCrew.Contains(c.CType))
                {
                    c.TransferTo(gameObject);
                    planet.RequiredCrew.Remove(c.CType);
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        ShipController ship = collision.gameObject.GetComponent<ShipController>();
        if (ship && ShipCollisions.Contains(ship))
        {
            ShipCollisions.Remove(ship);
        }
    }
}
