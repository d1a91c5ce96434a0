/*
 * Holds the crew types a player has picked for the next launch and shows them as a row of UI icons
 * under this object. Toggling adds a type, or removes it if it is already there, so through
 * ToggleCrewType each type appears at most once. PlayerActor clears the list after each launch.
 * Each frame, Update destroys or creates Image children until their count matches the list, then
 * gives each icon the sprite for its type, in list order.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShipCrewLoadout : MonoBehaviour {
    public bool CanLaunch = false;
    public List<Crew.CrewType> LoadedCrewTypes = new List<Crew.CrewType>();
    public Sprite DogIcon;
    public Sprite CatIcon;
    public Sprite FrogIcon;
    public Sprite RabbitIcon;
    // Called once after instantiated
    void Start () {
	}
    public void ToggleCrewType(Crew.CrewType ct) {
        if (LoadedCrewTypes.Contains(ct)) {
            LoadedCrewTypes.Remove(ct);
        }else {
            LoadedCrewTypes.Add(ct);
        }
    }
    public void ClearLoadedCrew() {
        LoadedCrewTypes.Clear();
    }

    // Update is called once per frame
    void Update () {
        // The count includes any Image on this object itself, as well as those on its children.
        int count = GetComponentsInChildren<UnityEngine.UI.Image>().Length;
        var iconSurplus = count - LoadedCrewTypes.Count;
        if (iconSurplus > 0) {
            var images = GetComponentsInChildren<UnityEngine.UI.Image>();
            for (int i = 0; i < iconSurplus; i++) {
                // Images are removed from the end of the array. Destroy is deferred, so iconImages
                // below still lists them, but only the first LoadedCrewTypes.Count entries are
                // used.
                GameObject.Destroy(images[(images.Length - 1) - i].gameObject);
            }
        } else if(iconSurplus < 0){
            // Counts down from 0 to iconSurplus, creating -iconSurplus new 10x10 images.
            for (int i = 0; i > iconSurplus; i--) {
                GameObject ImageObj = new GameObject();
                ImageObj.AddComponent<UnityEngine.UI.Image>();
                ImageObj.AddComponent<CanvasRenderer>();
                ImageObj.transform.SetParent(this.gameObject.transform, false);
                RectTransform imageTransform = (RectTransform)ImageObj.transform;
                // Each new icon is parented without keeping its world position and is sized 10 by
                // 10 units.
                imageTransform.sizeDelta = new Vector2(10.0f, 10.0f);
            }
        }
        var iconImages = GetComponentsInChildren<UnityEngine.UI.Image>();
        for (int j = 0; j < LoadedCrewTypes.Count; j++) {
            switch (LoadedCrewTypes[j]) {
                case Crew.CrewType.Dog:
                    iconImages[j].sprite = DogIcon;
                    break;
                case Crew.CrewType.Cat:
                    iconImages[j].sprite = CatIcon;
                    break;
                case Crew.CrewType.Frog:
                    iconImages[j].sprite = FrogIcon;
                    break;
            }
        }
    }
}
