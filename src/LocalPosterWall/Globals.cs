/*
 * Settings of the poster wall build: editor test mode, the headset SDK, and the swipe effect of
 * the walls (the fade steps add up to a whole fade over the move steps).
 */
namespace LocalPosterWall
{
    public static class Globals
    {
        public enum eSdkType
        {
            Oculus,
            Cardboard
        }

        public static bool m_TestInEditor = false;
        public static eSdkType SdkType = eSdkType.Cardboard;

        public static float SwipeEffectMoveStep = 0.1f;
        public static int SwipeEffectMaxMoveTimes = 5;
        public static float SwipeEffectFadeStep = 0.2f;
        public static float SwipeEffectMoveSleepTime = 0.02f;
    }
}
