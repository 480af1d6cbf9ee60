// Stands in for the VR Samples utilities (VRStandardAssets.Utils): VRInput, Reticle,
// SelectionRadial, VRCameraFade and the headset back-button menu base OVRPlatformMenuEx.
// The host drives them (click, swipe, back button).
using UnityEngine;
using UnityStandIn;

namespace VRStandardAssets.Utils
{
    public class VRInput : MonoBehaviour
    {
        public enum SwipeDirection
        {
            NONE,
            UP,
            DOWN
        }

        public event System.Action OnClick;
        public event System.Action<SwipeDirection> OnSwipe;

        // The headset touchpad, as the host presses it.
        public void Click()
        {
            Engine.Guard(() => OnClick?.Invoke());
        }

        public void Swipe(SwipeDirection direction)
        {
            Engine.Guard(() => OnSwipe?.Invoke(direction));
        }
    }

    public class Reticle : MonoBehaviour
    {
        private bool m_Shown = true;

        public bool Shown
        {
            get { return m_Shown; }
        }

        public void Show()
        {
            m_Shown = true;
        }

        public void Hide()
        {
            m_Shown = false;
        }
    }

    public class SelectionRadial : MonoBehaviour
    {
        // The host completes a selection at once, so the radial is never seen filling.
        public bool IsSelectionRadiaActive()
        {
            return false;
        }
    }

    public class VRCameraFade : MonoBehaviour
    {
        private bool m_IsFaded;

        public bool IsFaded
        {
            get { return m_IsFaded; }
        }

        public void FadeOut(bool fadeIn)
        {
            m_IsFaded = true;
        }
    }

    public class OVRPlatformMenuEx : MonoBehaviour
    {
        private void Update()
        {
            if (Engine.s_BackDown)
            {
                HandShortPress();
            }
        }

        protected virtual void HandShortPress()
        {
            Application.Quit();
        }
    }
}
