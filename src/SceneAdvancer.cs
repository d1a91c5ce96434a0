using UnityEngine;
/// <summary>
/// Pressing Enter, or any touch that is down, loads scene index 1.
/// </summary>
public class SceneAdvancer : MonoBehaviour {
    // Use this for initialization
    void Start () {
    }
    // Update is called once per frame
    void Update () {
        // This check runs every frame, so a touch that stays down keeps requesting the load.
        if(Input.GetKeyDown(KeyCode.Return) || Input.touchCount > 0){
            UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        }
    }
}
