using UnityEngine;
/// <summary>
/// Pressing Enter, or a touch that begins, loads scene index 1.
/// </summary>
public class SceneAdvancer : MonoBehaviour {
    // Use this for initialization
    void Start () {
    }
    // Update is called once per frame
    void Update () {
        // Only a touch's first frame counts, so a touch that stays down into the next scene does
        // not advance it too.
        if(Input.GetKeyDown(KeyCode.Return) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)){
            UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        }
    }
}
