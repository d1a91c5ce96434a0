// A plain stand-in for the XInputDotNetPure pad wrapper, not the wrapper itself: this machine has
// no pad, so each pad's two motor speeds are only kept here, where a caller can read them back.
namespace XInputDotNetPure
{
    public enum PlayerIndex { One, Two, Three, Four }

    public static class GamePad
    {
        static readonly float[,] motors = new float[4, 2];

        // The left motor is the low-frequency one.
        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            motors[(int)playerIndex, 0] = leftMotor;
            motors[(int)playerIndex, 1] = rightMotor;
        }

        public static (float leftMotor, float rightMotor) GetVibration(PlayerIndex playerIndex)
        {
            return (motors[(int)playerIndex, 0], motors[(int)playerIndex, 1]);
        }
    }
}
