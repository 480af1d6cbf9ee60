/*
 * Gaze feedback of a gazeable control: on gaze enter it becomes the active gaze target, grows a
 * little and shows its focus edge (child ImageFocusEdge); on exit both are put back; a completed
 * selection (trigger) is noted for the click handlers. CurrentRayHit is the latest hit of the gaze
 * ray on the control.
 */
using UnityEngine;

namespace VRStandardAssets.Utils
{
    public class VRGazeHandler : MonoBehaviour, IGvrGazeResponder
    {
        public static bool s_IsSelectionComplete = false;
        public static VRGazeHandler s_ActiveVRGazeHandler = null;

        public float m_FocusScale = 1.1f;

        private Vector3 m_OriginScale = new Vector3(1, 1, 1);

        public RaycastHit CurrentRayHit { get; set; }

        void Awake()
        {
            m_OriginScale = transform.localScale;
        }

        void OnDisable()
        {
            if (s_ActiveVRGazeHandler == this)
            {
                s_ActiveVRGazeHandler = null;
            }
        }

        public void OnGazeEnter()
        {
            s_ActiveVRGazeHandler = this;
            transform.localScale = m_OriginScale * m_FocusScale;
            Transform focusEdge = transform.Find("ImageFocusEdge");
            if (focusEdge != null)
            {
                focusEdge.gameObject.SetActive(true);
            }
        }

        public void OnGazeExit()
        {
            if (s_ActiveVRGazeHandler == this)
            {
                s_ActiveVRGazeHandler = null;
            }
            ResetScale();
            ResetEdgeEffect();
        }

        public void OnGazeTrigger()
        {
            s_IsSelectionComplete = true;
        }

        public void ResetScale()
        {
            transform.localScale = m_OriginScale;
        }

        public void ResetEdgeEffect()
        {
            Transform focusEdge = transform.Find("ImageFocusEdge");
            if (focusEdge != null)
            {
                focusEdge.gameObject.SetActive(false);
            }
        }
    }
}
