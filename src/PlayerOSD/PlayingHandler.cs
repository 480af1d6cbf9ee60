/*
 * Drives the playback controls of the VR player: Start picks the head object and control canvases
 * for the device, and the handlers turn gaze hits on the time and volume sliders into seek targets
 * and volume levels. The screen controls move the head and all canvases together by screen
 * distance, height or side offset, and save each value to PlayerPrefs. Each frame, a time bubble
 * follows the gazed slider point, and playback stops once the end is reached. On Cardboard, an
 * idle countdown in VDGlobals hides the controls when no gaze target is active. Start must run
 * before InitDistance or any Adjust method, because it finds the head object they move.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VRStandardAssets.Utils;
// OSDComponent：界面点击事件，包括：
// 1.播放/暂停
// 2.返回按钮
// 3.加快，减慢,当前视频播放时间
// 4.设置界面的显示/隐藏
// 5.音量设置
// 7.小灯模式

namespace PlayerOSD
{
/// <summary>
/// Kind of playback setting an entry stands for; zero is the unset value VDStreamInfo starts with.
/// </summary>
public enum PLAY_SETTING_TYPE
{
    PLAY_SETTING_UNKNOW = 0,
    PLAY_SETTING_SUBTITLE,
    PLAY_SETTING_AUDIO,
    PLAY_SETTING_PLAYMODE,
    PLAY_SETTING_LIGHTSSWITCH,
    PLAY_SETTING_POSITIONRESET,
};
public class PlayingHandler : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs keys under which the three screen offsets are saved by the Adjust methods and
    /// read back by InitDistance.
    /// </summary>
    private const string strDistanceFromScreenName = "distanceFromScreen";
    private const string strDistanceFromGroud = "distanceFromGroud";
    private const string strDistanceFromLeft = "distanceFromLeft";

    /// <summary>
    /// Current screen distance, height and side offset. These starting values are the baseline
    /// InitDistance subtracts from saved values, and the same values MainCameraPositonReset
    /// restores.
    /// </summary>
    int m_DistanceFromPlay = 8;
    int m_DistanceFromGroud = 4;
    int m_DistanceFromLeft = 10;

    public OblevanPlayer m_VDPLayer;
    public GameObject m_PlayBtn;
    public Slider m_PlaySlider;

    public GameObject m_PlaySettingCanvas;
    public GameObject m_PlayingCanvas;
    public GameObject m_VisualChartCanvas;
    public GameObject m_PlaySettingSubtitle;
    public PlaySetPageControl m_playSetPageControl;

    public GameObject m_ShowTimeBtn;
    public Text m_ShowTimeText;
    bool m_IsShowTime = false;
    Vector3 m_ShowTimeBtnOriPos;
    /// <summary>
    /// Latest gaze hit on the time slider, copied in by PlayTimeSliderRaycasthit and read when
    /// placing the time bubble or seeking.
    /// </summary>
    RaycastHit m_PlaySliderHit;

    public PlaySettingHandler m_PlaySettingHandler;

    public GameObject m_OSDControlCanvas;
    public GameObject m_OSD360ControlCanvas;
    public Text m_DistanceShowText;
    public GameObject m_ClosePlaySettingBtn;

    Reticle m_Reticle;
    GameObject m_HeadMain;
    public VideoplayerControl m_OblevanPlayControl;
    public OSDControlHandler m_OSDControlHandler;
    /// <summary>
    /// Frames seen at the end of the video; it stops counting at 2 so StopPlayBack is called once.
    /// </summary>
    int m_PlayEndUpdateTimes = 0;
    /// <summary>
    /// Starts true, so the first press of the play button pauses.
    /// </summary>
    bool m_IsPlaying = true;
    bool m_IsVolumeMute = false;
    /// <summary>
    /// Slider volume saved when muting, later restored on unmute or used as the start point of the
    /// next volume step.
    /// </summary>
    float m_VolumeOriValue;
    public Slider m_VolumeSlider;
    public Image m_VolumeSignImage;
    RaycastHit m_VolumeSliderHit;
    public GameObject m_VolumePanel;
    /// <summary>
    /// Android audio service object, created in Start only on Cardboard devices; the volume methods
    /// call into it.
    /// </summary>
    AndroidJavaObject m_AudioManager;
    int m_MaxVolume;
    int m_curVolume;

    public GameObject m_CurvedScreenSwitchBtn;
    GameObject m_CameraMain;

    public GameObject m_PlayPanel;
    public GameObject m_DistancePanel;
    // Use this for initialization
    void Start()
    {
        // Records the canvas pose in VDGlobals so VideoplayerControl can put the canvases back
        // after 360 mode moves them.
        VDGlobals.OSDNowPosition = m_PlayingCanvas.transform.position;
        VDGlobals.OSDOriginPosition = m_PlayingCanvas.transform.position;
        VDGlobals.OSDOriginRotation = m_PlayingCanvas.transform.rotation;

        if (VDGlobals.IsCardbordDevice)
        {
            m_HeadMain = GameObject.Find("GvrMain");
            m_OSDControlCanvas.SetActive(true);
            m_ClosePlaySettingBtn.SetActive(true);
            // Gets the current Android activity through UnityPlayer and asks it for the audio
            // system service, then reads the maximum and current level of one stream so the volume
            // slider spans 0 to the device maximum and starts at the device level.
            AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            m_AudioManager = activity.Call<AndroidJavaObject>("getSystemService", new object[] { "audio" });
            Debug.Log("m_AudioManager is " + m_AudioManager);
            m_MaxVolume = m_AudioManager.Call<int>("getStreamMaxVolume", new object[] { 3 });
            Debug.Log("MaxVolume is " + m_MaxVolume);
            m_curVolume = m_AudioManager.Call<int>("getStreamVolume", new object[] { 3 });
            Debug.Log("m_curVolume is " + m_curVolume);
            m_VolumeSlider.minValue = 0;
            m_VolumeSlider.maxValue = m_MaxVolume;
            m_VolumeSlider.value = m_curVolume;
            m_VolumePanel.SetActive(true);
        }
        else
        {
            m_HeadMain = GameObject.Find("OculusMain");
            m_OSDControlCanvas.SetActive(false);
            m_ClosePlaySettingBtn.SetActive(false);
            m_VolumePanel.SetActive(false);
        }

        m_CameraMain = GameObject.Find("MainCamera");
        // Saved so MainCameraPositonReset can return the head object here.
        VDGlobals.HeadMainOriginPosition = m_HeadMain.transform.position;
        m_PlaySettingCanvas.SetActive(false);
        m_ShowTimeBtn.SetActive(false);
        // Resting position the time bubble returns to whenever the slider is not gazed at.
        m_ShowTimeBtnOriPos = m_ShowTimeBtn.transform.localPosition;
        m_Reticle = m_CameraMain.GetComponent<Reticle>();
        m_PlaySettingHandler.SwitchShowBtnSelected();
        
        // 图片全景模式
        if (VDGlobals.IsOSDMoveShow())
        {
            // In 360 mode the play panel shifts left by half of offsetX, that is 30 units, and the
            // distance and curved-screen controls are hidden.
            int offsetX = 60;
            m_PlayPanel.transform.localPosition = new Vector3(m_PlayPanel.transform.localPosition.x - offsetX / 2, m_PlayPanel.transform.localPosition.y, m_PlayPanel.transform.localPosition.z);
            m_CurvedScreenSwitchBtn.SetActive(false);
            m_DistancePanel.SetActive(false);
            m_OSDControlCanvas.SetActive(false);
            m_OSD360ControlCanvas.SetActive(true);
        }else{
			// This branch runs after the device branch, so its SetActive calls are the ones that
			// stand, on every device.
			m_OSDControlCanvas.SetActive(true);
			m_OSD360ControlCanvas.SetActive(false);
		}
    }

    /// <summary>
    /// Reapplies saved screen offsets. Each saved value is compared with its default, and a
    /// non-zero difference goes through the matching Adjust method, which saves the value again.
    /// With no saved difference and a main camera field of view under 85, a fixed nudge is used
    /// instead: 5 farther, 1 higher, -1 sideways. Example: nothing saved, so GetInt returns 8 and
    /// the offset is 0; with a field of view of 60 the offset becomes 5, the distance becomes 13
    /// and 13 is saved, so a later call sees an offset of 5 again.
    /// </summary>
    public void InitDistance()
    {
        int tmpDistanceFromPlay = PlayerPrefs.GetInt(strDistanceFromScreenName, m_DistanceFromPlay);
        Debug.Log ("distance from screen retrieve from prefs: " + tmpDistanceFromPlay);
        int offsetDistanceFromPlay = tmpDistanceFromPlay - m_DistanceFromPlay;
        Debug.Log ("Camera.main.fieldOfView: " + Camera.main.fieldOfView);
        if (offsetDistanceFromPlay == 0 && Camera.main.fieldOfView < 85) {
            offsetDistanceFromPlay = 5;
        }
        if (offsetDistanceFromPlay != 0) {
            // Offsets are applied only when SceneParameter.CurPlayer is one of the listed values;
            // otherwise nothing moves and nothing is saved.
            if (SceneParameter.CurPlayer == 9 || SceneParameter.CurPlayer == 10 || SceneParameter.CurPlayer == 11 || SceneParameter.CurPlayer == 0 || SceneParameter.CurPlayer == 1 || SceneParameter.CurPlayer == 2 ) {

                AdjustDistanceFromPlay (offsetDistanceFromPlay);
            }
        }

        // The same compare-and-apply steps for height, with a default nudge of 1.
        int tmpDistanceFromGroud = PlayerPrefs.GetInt(strDistanceFromGroud, m_DistanceFromGroud);
        Debug.Log ("distance from groud retrieve from prefs:" + m_DistanceFromGroud);
        int offsetDistanceFromGroud = tmpDistanceFromGroud - m_DistanceFromGroud;
        if (offsetDistanceFromGroud == 0 && Camera.main.fieldOfView < 85) {
            offsetDistanceFromGroud = 1;
        }

        if (offsetDistanceFromGroud != 0) {
            if (SceneParameter.CurPlayer == 9 || SceneParameter.CurPlayer == 10 || SceneParameter.CurPlayer == 11 || SceneParameter.CurPlayer == 0 || SceneParameter.CurPlayer == 1 || SceneParameter.CurPlayer == 2 ) {
                AdjustDistanceFromGroud(offsetDistanceFromGroud);
            }
        }
        // The same steps for side offset, with a default nudge of -1.
        int tmpDistanceFromLeft = PlayerPrefs.GetInt(strDistanceFromLeft, m_DistanceFromLeft);
        Debug.Log ("distance from left retrieve from prefs:" + m_DistanceFromLeft);
        int offsetDistanceFromLeft = tmpDistanceFromLeft - m_DistanceFromLeft;
        if (offsetDistanceFromLeft == 0 && Camera.main.fieldOfView < 85) {
            offsetDistanceFromLeft = -1;
        }

        if (offsetDistanceFromLeft != 0) {
            if (SceneParameter.CurPlayer == 9 || SceneParameter.CurPlayer == 10 || SceneParameter.CurPlayer == 11 || SceneParameter.CurPlayer == 0 || SceneParameter.CurPlayer == 1 || SceneParameter.CurPlayer == 2 ) {
                AdjustDistanceFromLeft (offsetDistanceFromLeft);
            }
        }
    }
    /// <summary>
    /// Moves the head object and every canvas by the negated offset on their local z axis, so
    /// viewer and controls shift together and keep their spacing. The new distance is then shown in
    /// metres and saved. Example: distance 8, offset +1 moves everything by -1 on z and shows 9m.
    /// </summary>
    private void AdjustDistanceFromPlay(int offset){
        m_DistanceFromPlay += offset;
        int offsetH = offset * -1;
        m_HeadMain.transform.Translate(0, 0, offsetH);
        m_PlayingCanvas.transform.Translate(0, 0, offsetH);
        m_PlaySettingCanvas.transform.Translate(0, 0, offsetH);
        m_VisualChartCanvas.transform.Translate(0, 0, offsetH);
        if (VDGlobals.IsCardbordDevice) {
            m_OSDControlCanvas.transform.Translate(0, 0, offsetH);
        }
        m_DistanceShowText.text = m_DistanceFromPlay + "m";
        PlayerPrefs.SetInt(strDistanceFromScreenName, m_DistanceFromPlay);
        Debug.Log("distance from screen save to prefs: " + m_DistanceFromPlay);
    }

    /// <summary>
    /// Same scheme on the local y axis, with the offset applied as given, so a positive offset
    /// raises the head and canvases; no label is updated.
    /// </summary>
    private void AdjustDistanceFromGroud(int offset){
        m_DistanceFromGroud += offset;
        m_HeadMain.transform.Translate(0, offset, 0);
        m_PlayingCanvas.transform.Translate(0, offset, 0);
        m_PlaySettingCanvas.transform.Translate(0, offset, 0);
        m_VisualChartCanvas.transform.Translate(0, offset, 0);
        if (VDGlobals.IsCardbordDevice) {
            m_OSDControlCanvas.transform.Translate(0, offset, 0);
        }
        PlayerPrefs.SetInt(strDistanceFromGroud, m_DistanceFromGroud);
        Debug.Log("distance from groud save to prefs: " + m_DistanceFromGroud);
    }
    /// <summary>
    /// Same scheme on the local x axis, with the offset applied as given.
    /// </summary>
    private void AdjustDistanceFromLeft(int offset){
        m_DistanceFromLeft += offset;
        m_HeadMain.transform.Translate(offset, 0, 0);
        m_PlayingCanvas.transform.Translate(offset, 0, 0);
        m_PlaySettingCanvas.transform.Translate(offset, 0, 0);
        m_VisualChartCanvas.transform.Translate(offset, 0, 0);
        if (VDGlobals.IsCardbordDevice) {
            m_OSDControlCanvas.transform.Translate(offset, 0, 0);
        }
        PlayerPrefs.SetInt(strDistanceFromLeft, m_DistanceFromLeft);
        Debug.Log("distance from left save to prefs: " + m_DistanceFromLeft);
    }

    // Update is called once per frame
    void Update()
    {
        // While the slider is gazed at, the bubble shows the time under the gaze point and sits 30
        // units above that point in its parent's space.
        if (m_IsShowTime)
        {
            m_ShowTimeBtn.SetActive(true);
            float timeValue = GetHitPlaySliderValue();
            // The slider value is in seconds; multiplying by 10,000,000 ticks per second builds a
            // DateTime that can be formatted. For example, 3725 seconds shows 01:02:05.
            m_ShowTimeText.text = new System.DateTime(((int)timeValue) * 10000000L).ToString("HH:mm:ss");
            Transform parentTransform = m_ShowTimeBtn.transform.parent;
            Vector3 localPos = parentTransform.InverseTransformPoint(m_PlaySliderHit.point);
            localPos.y += 30;
            m_ShowTimeBtn.transform.localPosition = localPos;
        }
        else
        {
            m_ShowTimeBtn.transform.localPosition = m_ShowTimeBtnOriPos;
            m_ShowTimeBtn.SetActive(false);
        }

        // play end update
        if (m_VDPLayer.GetDuration() == m_VDPLayer.GetCurrentPosition() && m_VDPLayer.GetDuration() > 0 && m_PlayEndUpdateTimes != 2)
        {
            if (m_PlayEndUpdateTimes < 2)
            {
                m_PlayEndUpdateTimes++;
            }
            // Playback is stopped on the second frame that finds the position equal to a positive
            // duration; after that the counter stays at 2 and this block is skipped.
            if (m_PlayEndUpdateTimes == 2)
            {
                m_VDPLayer.StopPlayBack();
            }
        }

    }
    void LateUpdate()
    {
        // The auto-hide countdown runs only on Cardboard devices.
        if (!VDGlobals.IsCardbordDevice)
        {
            return;
        }

        if (m_PlayingCanvas.activeInHierarchy)
        {
            // Any active gaze target resets the idle countdown each frame. Otherwise the countdown
            // drops by one per frame, so the controls hide OSDShowDefaultTime frames after the
            // gaze leaves.
            if (VRGazeHandler.s_ActiveVRGazeHandler)
            {
                VDGlobals.OSDShowTime = VDGlobals.OSDShowDefaultTime;
                return;
            }
            else
            {

                if (VDGlobals.OSDShowTime > 0)
                {
                    VDGlobals.OSDShowTime--;
                }

            }

            if (VDGlobals.OSDShowTime <= 0)
            {
                

                GameObject rightEye = GameObject.Find("Main Camera Right");
                Camera cameraRight = rightEye.GetComponent<Camera>();
                // ANDs the right-eye camera's culling mask with 0xfeff and adds layer 9, changing
                // what that eye draws once the controls are hidden.
                LayerMask cullingMask = cameraRight.cullingMask;
                cullingMask &= 0xfeff;
                cullingMask |= 1 << 9;
                cameraRight.cullingMask = cullingMask;
               

                m_PlayingCanvas.SetActive(false);
                VDGlobals.TimesOfOSDControlUpdate = 0;

                // In 360 mode the control canvas takes the camera's pose. It is then moved 2 units
                // up, and forward along its own axes by the z gap between the saved OSD position
                // and the camera, so it appears ahead of the current view.
                if (VDGlobals.IsOSDMoveShow())
                {
                    m_OSDControlCanvas.transform.position = m_CameraMain.transform.position;
                    m_OSDControlCanvas.transform.rotation = m_CameraMain.transform.rotation;
                    m_OSDControlCanvas.transform.Translate(0f, 2f, VDGlobals.OSDNowPosition.z- m_CameraMain.transform.position.z);
                }

                if (!VDGlobals.IsOSDMoveShow())
                {
                    m_OSDControlCanvas.SetActive(true);
                }
                else
                {
                    m_OSD360ControlCanvas.SetActive(true);
                }
                m_Reticle.Hide();
            }
        }

    }

    /// <summary>
    /// Toggles pause and resume and swaps the button sprite. It calls SwitchShowBtnSelected when
    /// pausing with IsLightOn false, or when resuming with IsLightOn true.
    /// </summary>
    public void PlayBtnSelected()
    {
        if (!m_VDPLayer)
        {
            Debug.Log("PlayBtnSelected:: m_VDPLayer == NULL");
            return;
        }
        Image playBtnImage = m_PlayBtn.GetComponentInChildren<Image>();
        if (m_IsPlaying)
        {
            m_VDPLayer.Pause();
            m_IsPlaying = false;
            playBtnImage.overrideSprite = Resources.Load<Sprite>("OSDDynamic/osd_button_play");

            if (!m_PlaySettingHandler.IsLightOn)
            {
                m_PlaySettingHandler.SwitchShowBtnSelected();
            }
            
        }
        else
        {
            m_VDPLayer.Resume();
            m_IsPlaying = true;
            playBtnImage.overrideSprite = Resources.Load<Sprite>("OSDDynamic/osd_button_pause");

            if (m_PlaySettingHandler.IsLightOn)
            {
                m_PlaySettingHandler.SwitchShowBtnSelected();
            }
        }

    }
    public void StopBtnSelected()
    {
        m_VDPLayer.StopPlayBack();
    }

    /// <summary>
    /// Coroutine that stops playback, starts the camera fade-out and waits 2 seconds before loading
    /// the poster wall scene.
    /// </summary>
    IEnumerator BackToPosterWall()
    {

        m_VDPLayer.StopPlayBack();
        // Fade out, then load the level
        GameObject.Find("MainCamera").GetComponent<VRCameraFade>().FadeOut(false);

        yield return new WaitForSeconds(2f);

        SceneManager.LoadScene("PosterWallScene");
    }

    /// <summary>
    /// Seeks forward by 5% of the slider range; slider values are seconds and SeekTo takes
    /// milliseconds. The cast truncates to whole seconds before multiplying: value 100 and max 600
    /// give 130, so SeekTo(130000) is called.
    /// </summary>
    public void PlayFastBtnSelected()
    {
        double addTime = m_PlaySlider.value + m_PlaySlider.maxValue * 0.05;
        m_VDPLayer.SeekTo((long)addTime * 1000);
    }

    public void PlayBackBtnSelected()
    {
        double reduceTime = m_PlaySlider.value - m_PlaySlider.maxValue * 0.05;
        // Clamped at 0, so seeking back near the start lands on the beginning rather than a
        // negative time.
        if (reduceTime < 0)
        {
            reduceTime = 0;
        }
        m_VDPLayer.SeekTo((long)reduceTime * 1000);
    }

    /// <summary>
    /// Toggles the settings canvas: opening it hides the playing canvas, and closing it leaves the
    /// playing canvas hidden. SubtitleBtnSelected is called either way.
    /// </summary>
    public void PlaySettingBtnSelected()
    {
        if (m_PlaySettingCanvas.activeInHierarchy)
        {
            m_PlaySettingCanvas.SetActive(false);
        }
        else
        {
            m_PlaySettingCanvas.SetActive(true);
            m_PlayingCanvas.SetActive(false);
        }
        m_PlaySettingHandler.SubtitleBtnSelected();
    }

    /// <summary>
    /// Gaze enter and exit on the time slider switch the time bubble on and off through
    /// m_IsShowTime, which Update reads.
    /// </summary>
    public void PlayTimeSliderOver() {
        m_IsShowTime = true;
    }

    public void PlayTimeSliderOut() {
        m_IsShowTime = false;
    }

    /// <summary>
    /// Copies the current gaze hit from the slider's VRGazeHandler. GetHitPlaySliderValue reads
    /// only this stored hit, so it must be refreshed before a seek.
    /// </summary>
    public void PlayTimeSliderRaycasthit()
    {
        VRGazeHandler vrGazeHandler = m_PlaySlider.GetComponent<VRGazeHandler>();
        m_PlaySliderHit = vrGazeHandler.CurrentRayHit;
    }

    public void PlayTimeSliderSelected()
    {
        m_PlaySlider.value = GetHitPlaySliderValue();
        m_VDPLayer.SeekTo((long)m_PlaySlider.value * 1000);
    }

    /// <summary>
    /// Maps the gaze hit to a slider value. The hit is converted to the slider's local space, where
    /// x is taken as 0 at the centre, so the fraction is (width/2 + x) / width. Width 400 and x
    /// -100 give 100/400 = 0.25, which times a max of 600 is 150 seconds.
    /// </summary>
    float GetHitPlaySliderValue()
    {
        Vector3 localPos = m_PlaySlider.transform.InverseTransformPoint(m_PlaySliderHit.point);
        RectTransform rt = m_PlaySlider.GetComponent<RectTransform>();
        double sliderWidth = rt.rect.width;
        double valueWidth = (sliderWidth * 0.5f + localPos.x) / sliderWidth;
        float returnValue = ((float)valueWidth) * m_PlaySlider.maxValue;
        
        return returnValue;
    }

    /// <summary>
    /// Screen distance stays within 5 to 20, and a press at a limit is ignored. Height and side
    /// offset have no limits.
    /// </summary>
    public void DistanceFromPlayAddBtnSelected() {
        if (m_DistanceFromPlay >= 20) {
            return;
        }
        AdjustDistanceFromPlay(1);
    }

    public void DistanceFromPlaySubtractBtnSelected() {
        if (m_DistanceFromPlay <= 5) {
            return;
        }
        AdjustDistanceFromPlay(-1);
    }

    public void DistanceFromGroudAddBtnSelected() {
        AdjustDistanceFromGroud(1);
    }

    public void DistanceFromGroudSubtractBtnSelected() {
        AdjustDistanceFromGroud(-1);
    }

    public void DistanceFromLeftAddBtnSelected() {
        AdjustDistanceFromLeft(1);
    }

    public void DistanceFromLeftSubtractBtnSelected() {
        AdjustDistanceFromLeft(-1);
    }

    /// <summary>
    /// Raises volume by a tenth of the maximum. When muted it starts from the saved level and
    /// unmutes; otherwise it reads the device's current level. Max 15 and current 7 give 7 + 1.5 =
    /// 8.5, which is sent as 8 after the int cast. Results above the maximum are clamped.
    /// </summary>
    public void VolumeAddBtnSelected()
    {
        float curVol = 0;
        if (m_IsVolumeMute)
        {
            curVol = m_VolumeOriValue;
            m_IsVolumeMute = false;
            m_VolumeSignImage.overrideSprite = Resources.Load<Sprite>("OSDDynamic/osd_button_voiceOn");
        }
        else
        {
            curVol = m_AudioManager.Call<int>("getStreamVolume", new object[] { 3 });
        }

        curVol += m_MaxVolume * 0.1f;
        if (curVol > m_MaxVolume)
        {
            curVol = m_MaxVolume;
        }
        m_VolumeSlider.value = curVol;
        if (VDGlobals.IsCardbordDevice)
        {
            Debug.Log("volume is " + (int)m_VolumeSlider.value);
            m_AudioManager.Call("setStreamVolume", new object[] { 3, (int)m_VolumeSlider.value, 0 });
        }
    }

    /// <summary>
    /// Mute toggle: muting stores the slider level and sets it to 0, and unmuting restores the
    /// stored level. The device level is then set from the slider.
    /// </summary>
    public void VolumeSignBtnSelected()
    {
        if (!m_IsVolumeMute)
        {
            m_VolumeOriValue = m_VolumeSlider.value;
            m_VolumeSlider.value = 0;
            m_IsVolumeMute = true;
            m_VolumeSignImage.overrideSprite = Resources.Load<Sprite>("OSDDynamic/osd_button_voiceOff");
        }
        else
        {
            m_VolumeSlider.value = m_VolumeOriValue;
            m_IsVolumeMute = false;
            m_VolumeSignImage.overrideSprite = Resources.Load<Sprite>("OSDDynamic/osd_button_voiceOn");
        }

        if (VDGlobals.IsCardbordDevice)
        {
            Debug.Log("volume is " + (int)m_VolumeSlider.value);
            m_AudioManager.Call("setStreamVolume", new object[] { 3, (int)m_VolumeSlider.value, 0 });
        }
    }

    /// <summary>
    /// Mirror of VolumeAddBtnSelected, lowering by a tenth of the maximum and clamping at 0.
    /// </summary>
    public void VolumeSubtractBtnSelected()
    {
        float curVol = 0;
        if (m_IsVolumeMute)
        {
            curVol = m_VolumeOriValue;
            m_IsVolumeMute = false;
            m_VolumeSignImage.overrideSprite = Resources.Load<Sprite>("OSDDynamic/osd_button_voiceOn");
        }
        else
        {
            curVol = m_AudioManager.Call<int>("getStreamVolume", new object[] { 3 });
        }
        curVol -= m_MaxVolume * 0.1f;
        if (curVol < 0)
        {
            curVol = 0;
        }
        m_VolumeSlider.value = curVol;
        if (VDGlobals.IsCardbordDevice)
        {
            Debug.Log("volume is " + (int)m_VolumeSlider.value);
            m_AudioManager.Call("setStreamVolume", new object[] { 3, (int)m_VolumeSlider.value, 0 });
        }
    }

    /// <summary>
    /// Stores the volume slider's current gaze hit for GetHitVolumeSliderValue.
    /// </summary>
    public void VolumeSliderRaycasthit()
    {
        VRGazeHandler vrGazeHandler = m_VolumeSlider.GetComponent<VRGazeHandler>();
        m_VolumeSliderHit = vrGazeHandler.CurrentRayHit;
    }

    /// <summary>
    /// Sets volume from the gaze point. Choosing 0 while muted keeps the mute state; any higher
    /// value clears it and restores the speaker icon.
    /// </summary>
    public void VolumeSliderSelected()
    {
        m_VolumeSlider.value = GetHitVolumeSliderValue();
        if (m_IsVolumeMute)
        {
            if (m_VolumeSlider.value > 0)
            {
                m_IsVolumeMute = false;
                m_VolumeSignImage.overrideSprite = Resources.Load<Sprite>("OSDDynamic/osd_button_voiceOn");
            }
        }

        if (VDGlobals.IsCardbordDevice)
        {
            Debug.Log("VolumeSliderSelected volume is " + (int)m_VolumeSlider.value);
            m_AudioManager.Call("setStreamVolume", new object[] { 3, (int)m_VolumeSlider.value, 0 });
        }
    }

    /// <summary>
    /// The chart and playing canvases are swapped, so only one of them shows at a time.
    /// </summary>
    public void VisualChartBtnSelected()
    {
        m_VisualChartCanvas.SetActive(true);
        m_PlayingCanvas.SetActive(false);
    }

    public void CloseVisualChartBtnSelected()
    {
        m_VisualChartCanvas.SetActive(false);
        m_PlayingCanvas.SetActive(true);
    }

    /// <summary>
    /// Vertical counterpart of GetHitPlaySliderValue, using height and local y with 0 at the
    /// centre. Height 200 and y 50 give (100 + 50) / 200 = 0.75, which times a max of 15 is 11.25,
    /// sent to the device as 11.
    /// </summary>
    float GetHitVolumeSliderValue()
    {
        Vector3 localPos = m_VolumeSlider.transform.InverseTransformPoint(m_VolumeSliderHit.point);
        RectTransform rt = m_VolumeSlider.GetComponent<RectTransform>();
        double volumeSliderHeight = rt.rect.height;
        double valueHeight = (volumeSliderHeight * 0.5f + localPos.y) / volumeSliderHeight;
        float returnValue = ((float)valueHeight) * m_VolumeSlider.maxValue;

        return returnValue;
    }
    /// <summary>
    /// Puts the head object back at the position saved in Start and resets the three stored offsets
    /// and the distance label to their defaults. Only the head object moves; canvases moved by the
    /// Adjust methods stay where they are.
    /// </summary>
    public void MainCameraPositonReset() {
        m_HeadMain.transform.position = VDGlobals.HeadMainOriginPosition;
        m_DistanceFromPlay = 8;
        PlayerPrefs.SetInt(strDistanceFromScreenName, m_DistanceFromPlay);
        m_DistanceShowText.text = m_DistanceFromPlay + "m";

        m_DistanceFromGroud = 4;
        PlayerPrefs.SetInt(strDistanceFromGroud, m_DistanceFromGroud);

        m_DistanceFromLeft = 10;
        PlayerPrefs.SetInt(strDistanceFromLeft, m_DistanceFromLeft);
    }
}
}
