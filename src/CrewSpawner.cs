/*
 * At start, spawns one crew member of every CrewType for each player that the scene's GameLogic
 * counts. PlayerActor also calls SpawnCrew to create the crew that go on board a launched ship.
 */
using UnityEngine;

public class CrewSpawner : MonoBehaviour {
    public Crew CrewObjectToSpawn;
    // Called once after instantiated
    void Start () {
        var enumKeys = System.Enum.GetValues(typeof(Crew.CrewType));
        var GameLogicInstance = FindObjectOfType<GameLogic>();
        var num_players = GameLogicInstance.NumberOfPlayers;

        // i counts up from 0, so crew spawned here get PlayerNum 0 to num_players-1, while
        // PlayerActor passes its own number, which starts at 1.
        for (int i = 0; i < num_players; i++)
        {
            for (int j = 0; j < enumKeys.Length; j++)
            {
                Crew.CrewType type = (Crew.CrewType)enumKeys.GetValue(j);
                SpawnCrew(type, i).transform.SetParent(transform.parent);
            }
        }
	}

    public Crew SpawnCrew(Crew.CrewType ct, int playerNum=1) {
        var crew = Instantiate(CrewObjectToSpawn);
        crew.PlayerNum = playerNum;
        // Each crew member gets a random z rotation between 0 and 360 degrees, and keeps the
        // position that Instantiate gave it.
        float Rotation = Random.Range(0.0f, 360.0f);
        crew.transform.SetPositionAndRotation(crew.transform.position, Quaternion.Euler(0.0f, 0.0f, Rotation));
        crew.CType = ct;
        return crew;
    }

	// Update is called once per frame
	void Update () {
    }
}
