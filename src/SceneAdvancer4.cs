using UnityEngine;
/// <summary>
/// Pressing Enter, or a touch that begins, loads scene index 4.
/// </summary>
public class SceneAdvancer4 : MonoBehaviour {
    // Use this for initialization
    void Start () {
    }
    // Update is called once per frame
    void Update () {
        if(Input.GetKeyDown(KeyCode.Return) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)){
            UnityEngine.SceneManagement.SceneManager.LoadScene(4);
        }
    }
}
