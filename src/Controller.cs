/*
 * Reads one player's input each frame into public fields that other components poll, and drives
 * rumble on that player's pad through XInputDotNetPure. Update appends playernum to each axis and
 * button name, so player 2 reads "lHorizontal2" and "A2". Vibrate starts a coroutine that sets
 * both motor strengths, waits for the duration, then sets both to zero; on macOS it returns
 * without doing anything. Update writes only h_axis, v_axis and the four face buttons.
 */
using UnityEngine;
using XInputDotNetPure;

public class Controller : MonoBehaviour {
    // Public vars.
    public int playernum = 1;
    public float moveForce = 1.0f;
    // Input axes.
    public float h_axis;
    public float v_axis;
    public float rh_axis;
    public float rv_axis;
    public float dh_axis;
    public float dv_axis;
    public float triggers;
    // Input buttons.
    public bool a_button;
    public bool b_button;
    public bool x_button;
    public bool y_button;
    public bool rb_button;
    public bool lb_button;
    public bool rs_button;
    public bool ls_button;
    public bool bk_button;
    public bool st_button;

    // Returns -1 for negative inputs, +1 for positive inputs and
    // 0 for zero or negligible/no input.
    private int dInput(string control) {
        // The raw axis is read twice, and a value of exactly 0 fails both tests and returns 0.
        if (Input.GetAxisRaw(control) > 0)
            return 1;
        else if (Input.GetAxisRaw(control) < 0)
            return -1;
        else
            return 0;
    }

    // Called once after instantiated
    void Start() {}
    public static readonly float MediumVibrationFactor = 0.5f;
    public static readonly float HighVibrationFactor = 1.0f;
    public static readonly float LowVibrationFactor = 0.25f;
    /// <summary>
    /// The two strengths go straight to the pad's motors, and duration is in seconds.
    /// </summary>
    public void Vibrate(float lowFreqStrength, float highFreqStrength, float duration=1.0f) {
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
            return;
        StartCoroutine(DoVibrate(lowFreqStrength, highFreqStrength, duration));
    }
    /// <summary>
    /// Each call runs its own coroutine, so when calls overlap, the first one to finish sets both
    /// motors to zero even while a later one is still waiting.
    /// </summary>
    System.Collections.IEnumerator DoVibrate(float lowFreqStrength, float highFreqStrength, float duration)
    {
        // playernum 1 is the first pad; the left motor is the low-frequency one.
        PlayerIndex pad = (PlayerIndex)(playernum - 1);
        GamePad.SetVibration(pad, lowFreqStrength, highFreqStrength);
        yield return new WaitForSeconds(duration);
        GamePad.SetVibration(pad, 0, 0);
    }

    // Update is called once per frame
    void Update() {
        h_axis = Input.GetAxisRaw("lHorizontal" + playernum);
        // The sign of the vertical axis is flipped against the raw axis value.
        v_axis = Input.GetAxisRaw("lVertical" + playernum) * -1.0f;
        // The arrow keys take over only when the stick's horizontal value is under 0.00001 in
        // size; if both arrows are held, Right wins because its check runs second.
        if((Mathf.Abs(h_axis) < 0.00001)){
            if(Input.GetKey(KeyCode.LeftArrow)){
                h_axis = -1.0f;
            } if(Input.GetKey(KeyCode.RightArrow)){
                h_axis = 1.0f;
            }
        }
        a_button = Input.GetButton("A" + playernum);
        b_button = Input.GetButton("B" + playernum);
        x_button = Input.GetButton("X" + playernum);
        y_button = Input.GetButton("Y" + playernum);
    }
}
