/*
 * Every frame, keeps the icon Images under a planet in step with that planet's RequiredCrew list.
 * It removes trailing extra icons or adds new 10 by 10 ones, then sets each icon's sprite by its
 * crew type.
 */
using UnityEngine;

using UnityEngine.UI;

public class PlanetRequirementDisplay : MonoBehaviour
{

    public Sprite DogIcon;
    public Sprite CatIcon;
    public Sprite FrogIcon;
    public Sprite RabbitIcon;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        TargetPlanet parentPlanet = GetComponentInParent<TargetPlanet>();

        int childCount = GetComponentsInChildren<Image>().Length;

        // Positive when icons outnumber requirements; with 3 icons and 5 required it is -2, and
        // the loop below creates two objects.
        int iconSurplus = childCount - parentPlanet.RequiredCrew.Count;

        if (iconSurplus > 0)
        {
            Image[] imageArray = GetComponentsInChildren<Image>();

            for (int i = 0; i < iconSurplus; i++)
            {
                // Destroy takes effect at frame end, so the array fetched below still holds these;
                // they are its last entries, beyond RequiredCrew.Count, and are never indexed.
                Destroy(imageArray[imageArray.Length - 1 - i].gameObject);
            }
        }else if (iconSurplus < 0)
        {
            for (int i = 0; i > iconSurplus; i--)
            {
                GameObject childObject = new GameObject();
                childObject.AddComponent<Image>();
                childObject.AddComponent<CanvasRenderer>();

                childObject.transform.SetParent(gameObject.transform, false);

                RectTransform tr = (RectTransform)childObject.transform;
                tr.sizeDelta = new Vector2(10, 10);


            }
        }

        Image[] iconImages = GetComponentsInChildren<Image>();
        for (int i = 0; i < parentPlanet.RequiredCrew.Count; i++)
        {
            switch(parentPlanet.RequiredCrew[i])
            {
                case Crew.CrewType.Dog:
                    iconImages[i].sprite = DogIcon;
                    break;
                case Crew.CrewType.Cat:
                    iconImages[i].sprite = CatIcon;
                    break;
                case Crew.CrewType.Frog:
                    iconImages[i].sprite = FrogIcon;
                    break;
            }
        }
    }
}
