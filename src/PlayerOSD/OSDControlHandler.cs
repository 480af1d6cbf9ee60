/*
 * The control canvas (osdControlCanvas) that brings the playing canvas back after the Cardboard
 * auto-hide.
 */
using UnityEngine;
using VRStandardAssets.Utils;

namespace PlayerOSD
{
    public class OSDControlHandler : MonoBehaviour
    {
        // The object of the PlayingHandler, whose m_PlayingCanvas is the canvas shown.
        public GameObject m_PlayingCanvas;

        public void OSDControlBtnSelected()
        {
            VDGlobals.OSDShowTime = VDGlobals.OSDShowDefaultTime;
            VDGlobals.TimesOfOSDShowUpdate = 0;
            m_PlayingCanvas.GetComponent<PlayingHandler>().m_PlayingCanvas.SetActive(true);
            GameObject.Find("MainCamera").GetComponent<Reticle>().Show();
        }
    }
}
