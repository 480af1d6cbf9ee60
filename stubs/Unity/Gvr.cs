// Stands in for the Google VR SDK package: GvrViewer, GvrProfile.ViewerTypes and
// Gvr.Internal.ControllerState. No lenses or tracking: the viewer keeps its settings.
using UnityEngine;
using UnityStandIn;

public class GvrViewer : MonoBehaviour
{
    public enum DistortionCorrectionMethod
    {
        None,
        Native,
        Unity
    }

    private float[] m_CustomDevice;

    public DistortionCorrectionMethod DistortionCorrection = DistortionCorrectionMethod.Native;
    public GvrProfile.ViewerTypes ViewerType = GvrProfile.ViewerTypes.CardboardMay2015;

    // The viewer of the scene, or a new one on its own object.
    public static GvrViewer Instance
    {
        get
        {
            foreach (GameObject go in Engine.s_Objects)
            {
                GvrViewer viewer = go.activeInHierarchy ? go.GetComponent<GvrViewer>() : null;
                if (viewer != null)
                {
                    return viewer;
                }
            }
            return new GameObject("GvrViewerMain", typeof(GvrViewer)).GetComponent<GvrViewer>();
        }
    }

    // True during the frame in which the headset's back button was pressed.
    public bool BackButtonPressed
    {
        get { return Engine.s_BackDown; }
    }

    public void Recenter()
    {
        UnityEngine.VR.InputTracking.Recenter();
    }

    // Outer, upper, inner, lower field of view, lens separation, offset, screen distance,
    // alignment and two distortion coefficients.
    public void SetCustomDevices(float[] profile)
    {
        m_CustomDevice = profile;
    }
}

public class GvrProfile
{
    public enum ViewerTypes
    {
        CardboardJun2014,
        CardboardMay2015,
        GoggleTechC1Glass,
        BaofengMojing4s,
        BaofengMojing4,
        BaoFengMoJing3PA,
        BaoFengMoJing3PB,
        Shinecon2,
        XiaozhaiZ4,
        DapengKankan,
        AntVR,
        LingVR
    }
}

namespace Gvr.Internal
{
    // A controller's state, as a provider reads it.
    public class ControllerState
    {
    }
}
