/*
 * Sets a crew member's sprite from its CType when it starts, and lets ship and planet code move it
 * under another object.
 */
using UnityEngine;

public class Crew : MonoBehaviour {
    public enum CrewType
    {
        Dog, Cat, Frog
    }

    public Sprite DogSprite;
    public Sprite CatSprite;
    public Sprite BunnySprite;
    public Sprite FrogSprite;
    public int PlayerNum;
    public CrewType CType;
    // Called once after instantiated
    void Start () {
        // Only Dog, Cat and Frog have cases here, so BunnySprite is not used by this switch.
        switch (CType)
        {
            case CrewType.Cat:
                GetComponentInChildren<SpriteRenderer>().sprite = CatSprite;
                break;
            case CrewType.Dog:
                GetComponentInChildren<SpriteRenderer>().sprite = DogSprite;
                break;
            case CrewType.Frog:
                GetComponentInChildren<SpriteRenderer>().sprite = FrogSprite;
                break;
        }
    }

    // Update is called once per frame
    void Update () {
	}

    /// <summary>
    /// SetParent keeps the world position by default, so the crew member stays where it is on
    /// screen and only changes owner.
    /// </summary>
    public void TransferTo(GameObject target)
    {
        transform.SetParent(target.transform);
    }
}
