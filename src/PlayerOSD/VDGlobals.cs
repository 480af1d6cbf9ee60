/*
 * State that the on-screen display scripts share: the device kind, the saved poses of the OSD
 * canvases and the head, the Cardboard auto-hide countdown (frames) and the placement counters of
 * the 360 modes.
 */
using UnityEngine;

namespace PlayerOSD
{
    public static class VDGlobals
    {
        public static bool IsCardbordDevice = true;
        public static bool IsPlayModelChanged = false;
        public static int SelectedInfoIndex = -1;

        public static int TimesOfOSDShowUpdate = 0;
        public static int TimesOfOSDControlUpdate = 0;

        public static int OSDShowDefaultTime = 300;
        public static int OSDShowTime = OSDShowDefaultTime;

        public static Vector3 OSDNowPosition;
        public static Vector3 OSDOriginPosition;
        public static Quaternion OSDOriginRotation;
        public static Quaternion VRCameraUIOriginRotation;
        public static Vector3 HeadMainOriginPosition;

        // The panorama modes: every player mode but the flat and curved screens (0, 1, 2, 9, 10, 11).
        public static bool IsOSDMoveShow()
        {
            int mode = SceneParameter.CurPlayer;
            return !(mode == 0 || mode == 1 || mode == 2 || mode == 9 || mode == 10 || mode == 11);
        }
    }
}
