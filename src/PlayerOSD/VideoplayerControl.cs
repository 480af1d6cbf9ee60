/*
 * Keeps the time texts and slider in step with the player every frame, and on non-Cardboard
 * devices toggles the canvases on click. In 360 mode it places the playing, settings and chart
 * canvases in front of the camera for two frames after each show, using
 * VDGlobals.TimesOfOSDShowUpdate as the shared counter. When that mode ends, it puts the canvases
 * back once at the pose saved in VDGlobals.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;
namespace PlayerOSD
{
public class VideoplayerControl : MonoBehaviour
{
    public OblevanPlayer m_VDPLayer;
    public Text m_Playtimetxt;
    public Text m_Durationtxt;
    public Slider m_PlaySlider;

    public GameObject m_PlayingCanvas;
    public GameObject m_PlaySettingCanvas;
    public GameObject m_VisualChartCanvas;
    public Slider m_VolumeSlider;
    public GameObject m_VRCameraUI;

    VRInput m_vrInput;
    private SelectionRadial m_SelectionRadial;

    bool m_IsOsdOffset = false;
    GameObject m_CameraMain;
    Reticle m_Reticle;
    // Use this for initialization
    void Start () {
        m_PlaySlider.minValue = 0;
        // Player times are in milliseconds; the slider works in whole seconds.
        m_PlaySlider.maxValue = m_VDPLayer.GetDuration() / 1000;
        m_PlayingCanvas.SetActive (false);
        
        m_CameraMain = GameObject.Find ("MainCamera");
        m_vrInput = m_CameraMain.GetComponent<VRInput>();
        // Only non-Cardboard devices toggle the controls by click here.
        if (!VDGlobals.IsCardbordDevice)
        {
            m_vrInput.OnClick += HandleClick;
        }

        m_SelectionRadial = m_CameraMain.GetComponent<SelectionRadial>();

        m_Reticle = m_CameraMain.GetComponent<Reticle>();
        m_Reticle.Hide();

        VDGlobals.VRCameraUIOriginRotation = m_VRCameraUI.transform.rotation;
    }
	
    // Update is called once per frame
    void Update () {
        if (VDGlobals.IsOSDMoveShow()) {
            // Runs for two frames after the counter is reset, which HandleClick does when showing
            // the controls. Each canvas takes the camera pose and is then moved 2 units up, and
            // forward by the z gap between the saved OSD position and the camera.
            if (VDGlobals.TimesOfOSDShowUpdate < 2)
            {
                VDGlobals.TimesOfOSDShowUpdate++;
                m_IsOsdOffset = true;

                m_PlaySettingCanvas.transform.position = m_CameraMain.transform.position;
                m_VisualChartCanvas.transform.position = m_CameraMain.transform.position;
                m_PlayingCanvas.transform.position = m_CameraMain.transform.position;

                m_PlaySettingCanvas.transform.rotation = m_CameraMain.transform.rotation;
                m_VisualChartCanvas.transform.rotation = m_CameraMain.transform.rotation;
                m_PlayingCanvas.transform.rotation = m_CameraMain.transform.rotation;

                m_VRCameraUI.transform.rotation = m_CameraMain.transform.rotation;

                m_PlayingCanvas.transform.Translate(0f, 2f, VDGlobals.OSDNowPosition.z- m_CameraMain.transform.position.z);
                m_PlaySettingCanvas.transform.Translate(0f, 2f, VDGlobals.OSDNowPosition.z - m_CameraMain.transform.position.z);
                m_VisualChartCanvas.transform.Translate(0f, 2f, VDGlobals.OSDNowPosition.z - m_CameraMain.transform.position.z);
            }
        }
        else
        {
            // Restores the saved pose only once after leaving 360 mode, then clears the flag.
            if (m_IsOsdOffset)
            {
                m_IsOsdOffset = false;
                m_PlaySettingCanvas.transform.position = VDGlobals.OSDNowPosition;
                m_PlayingCanvas.transform.position = VDGlobals.OSDNowPosition;
                m_VisualChartCanvas.transform.position = VDGlobals.OSDNowPosition;

                m_PlaySettingCanvas.transform.rotation = VDGlobals.OSDOriginRotation;
                m_PlayingCanvas.transform.rotation = VDGlobals.OSDOriginRotation;
                m_VisualChartCanvas.transform.rotation = VDGlobals.OSDOriginRotation;

                m_VRCameraUI.transform.rotation = VDGlobals.VRCameraUIOriginRotation;
            }
        }


        long curtime = m_VDPLayer.GetCurrentPosition()/1000;
		long duration=m_VDPLayer.GetDuration()/1000;
		// Seconds times 10,000,000 ticks builds a DateTime for HH:mm:ss text; 90 seconds shows
		// 00:01:30.
		m_Playtimetxt.text =new System.DateTime(curtime*10000000).ToString("HH:mm:ss");
		m_Durationtxt.text = new System.DateTime(duration*10000000).ToString("HH:mm:ss");
		// If the duration was 0 at Start, the slider maximum is raised once the position passes
		// it.
		if (m_PlaySlider.maxValue<m_VDPLayer.GetCurrentPosition()/1000) {
			m_PlaySlider.maxValue=m_VDPLayer.GetDuration() / 1000;
		}
		m_PlaySlider.value = m_VDPLayer.GetCurrentPosition() / 1000;
	}


    /// <summary>
    /// A click that completes a gaze selection is consumed and clears the flag, and clicks while
    /// the selection radial is filling are ignored. Otherwise the click closes settings and shows
    /// the playing canvas, hides a shown playing canvas, or shows it again and resets the placement
    /// counter.
    /// </summary>
    private void HandleClick()
    {
        if (VRGazeHandler.s_IsSelectionComplete)
        {
            VRGazeHandler.s_IsSelectionComplete = false;
            return;
        }

        if (m_SelectionRadial.IsSelectionRadiaActive())
        {
            return;
        }

        if (m_PlaySettingCanvas.activeInHierarchy) {
            m_PlaySettingCanvas.SetActive(false);
            m_PlayingCanvas.SetActive(true);
        } else if (m_PlayingCanvas.activeInHierarchy) {
            m_PlayingCanvas.SetActive(false);
            m_Reticle.Hide();
        }
        else
        {
            VDGlobals.TimesOfOSDShowUpdate = 0;
            m_PlayingCanvas.SetActive(true);
            m_Reticle.Show();
        }
        
        
    }


}
}
