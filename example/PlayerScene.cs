// The host's part: what the player scene file holds (OblevanPlayerScene): the camera rig with the
// stereo eyes, the screens of every play mode, the theatre, the skyboxes and shaders, the reset
// canvas, the playing, settings, chart and control canvases with their wiring, and VideoPlayer.
using PlayerOSD;
using UnityEngine;
using UnityEngine.UI;
using static Example.SceneKit;

namespace Example
{
    /// <summary>
    /// Builds the player scene in code; Host.Setup registers Build under OblevanPlayerScene.
    /// </summary>
    static class PlayerScene
    {
        /// <summary>
        /// All objects are made first and the cross-references set last, so every Set call finds
        /// its targets built; the previous scene's wiring is cleared before any new Wire call.
        /// </summary>
        public static void Build()
        {
            Host.ClearWiring();
            GameObject head = Rig();
            // The stereo camera and its two eye cameras hang under the rig's head and start
            // hidden; the player gets it as mStereoCamera.
            GameObject stereo = Obj("StereoCamera", head);
            Obj("LeftEye", stereo, typeof(Camera));
            Obj("RightEye", stereo, typeof(Camera));
            stereo.SetActive(false);

            GameObject theatre = Obj("HomeTheater", null);
            GameObject[] screens = new GameObject[12];
            // The order of names must match the indexes handed to the player below: 0 to 2 the 2D
            // and 3D screens, 3 to 5 the 360 ones, 6 to 8 the 180 ones, 9 to 11 the curved ones.
            string[] names = { "Screen2D", "Screen3DA", "Screen3DB", "Screen360", "Screen360A", "Screen360B",
                               "Screen180", "Screen180A", "Screen180B", "CurvedScreen2D", "CurvedScreen2DA", "CurvedScreen2DB" };
            for (int i = 0; i < screens.Length; i++)
            {
                // Indexes 0 to 2 and 9 to 11 are placed 10 ahead and shown; the 360 and 180
                // screens stay at the origin and hidden.
                bool flat = i < 3 || i > 8;
                screens[i] = Obj(names[i], null, typeof(Renderer), typeof(MeshFilter));
                // A name ending in A goes on layer 8 and one ending in B on layer 9, the eye
                // layers Host.Setup defines; others on 0. Screen3DB gets 9, CurvedScreen2DA 8,
                // Screen360 0.
                screens[i].layer = names[i].EndsWith("A") ? 8 : names[i].EndsWith("B") ? 9 : 0;
                screens[i].transform.localPosition = new Vector3(0, 0, flat ? 10 : 0);
                // Each screen gets its own material and 16 by 16 texture, so a texture set on one
                // screen does not appear on another.
                screens[i].GetComponent<Renderer>().material = new Material(Shader.Find("Unlit/Texture"));
                screens[i].GetComponent<Renderer>().material.mainTexture = new Texture2D(16, 16);
                screens[i].SetActive(flat);
            }

            GameObject videoPlayer = Obj("VideoPlayer", null);
            // Created early because most Set calls below hand this player out.
            OblevanPlayer player = videoPlayer.AddComponent<OblevanPlayer>();

            // The playing canvas under the object of its handler, which stays active while
            // VideoplayerControl and the Cardboard idle time hide the canvas.
            GameObject osd = Obj("PlayingOSD", null, typeof(PlayingHandler));
            GameObject playing = Ui("PlayingCanvas", osd, 0, -1, 800, 400);
            playing.transform.localPosition = new Vector3(0, -1, 6);
            // The handler lives on PlayingOSD, the canvas's parent, and its methods are passed
            // straight in as the buttons' select actions.
            PlayingHandler ph = osd.GetComponent<PlayingHandler>();
            // The settings canvas carries both its handler and its page control, fetched back here
            // for the Set calls.
            GameObject setting = Ui("PlaySettingCanvas", null, 0, 0, 800, 600, typeof(PlaySettingHandler), typeof(PlaySetPageControl));
            setting.transform.localPosition = new Vector3(0, 0, 6);
            PlaySettingHandler sh = setting.GetComponent<PlaySettingHandler>();
            PlaySetPageControl pc = setting.GetComponent<PlaySetPageControl>();

            GameObject playPanel = Ui("PlayPanel", playing, 0, 0, 800, 100);
            GameObject playBtn = Button("ButtonPlay", playPanel, 0, 0, ph.PlayBtnSelected, "OSDDynamic/osd_button_pause");
            Button("ButtonStop", playPanel, -80, 0, ph.StopBtnSelected);
            Button("ButtonPlayBack", playPanel, -160, 0, ph.PlayBackBtnSelected);
            Button("ButtonPlayFast", playPanel, 80, 0, ph.PlayFastBtnSelected);
            Button("ButtonPlaySetting", playPanel, 160, 0, ph.PlaySettingBtnSelected);
            Button("ButtonVisualChart", playPanel, 240, 0, ph.VisualChartBtnSelected);
            GameObject timeSlider = Ui("SliderPlayTime", playPanel, 0, 60, 400, 20, typeof(Slider), typeof(VRStandardAssets.Utils.VRGazeHandler));
            // Entering calls PlayTimeSliderOver, then PlayTimeSliderRaycasthit; Host.Gaze sets the
            // slider's CurrentRayHit before firing enter actions, so the second call sees the gaze
            // point. Leaving calls PlayTimeSliderOut.
            Host.Wire(timeSlider, ph.PlayTimeSliderSelected, () => { ph.PlayTimeSliderOver(); ph.PlayTimeSliderRaycasthit(); }, ph.PlayTimeSliderOut);
            Text playTime = Label("TextPlayTime", playPanel, -280, 60, "00:00:00");
            Text duration = Label("TextDuration", playPanel, 280, 60, "00:00:00");
            // The show-time button sits above the slider; its Text goes to the handler as
            // m_ShowTimeText.
            GameObject showTime = Ui("ButtonShowTime", playPanel, 0, 90, 120, 40, typeof(Image));
            Text showTimeText = Label("TextShowTime", showTime, 0, 0, string.Empty);

            GameObject volumePanel = Ui("VolumePanel", playing, 360, 120, 60, 300);
            Button("ButtonVolumeAdd", volumePanel, 0, 130, ph.VolumeAddBtnSelected);
            Button("ButtonVolumeSubtract", volumePanel, 0, -130, ph.VolumeSubtractBtnSelected);
            GameObject volumeSign = Button("ButtonVolumeSign", volumePanel, 0, -190, ph.VolumeSignBtnSelected, "OSDDynamic/osd_button_voiceOn");
            GameObject volumeSlider = Ui("SliderVolume", volumePanel, 0, 0, 20, 200, typeof(Slider), typeof(VRStandardAssets.Utils.VRGazeHandler));
            // No exit action here; entering gives VolumeSliderRaycasthit with CurrentRayHit
            // already set by the gaze.
            Host.Wire(volumeSlider, ph.VolumeSliderSelected, ph.VolumeSliderRaycasthit);

            GameObject distancePanel = Ui("DistancePanel", playing, -360, 120, 200, 200);
            Button("ButtonDistanceAdd", distancePanel, 60, 60, ph.DistanceFromPlayAddBtnSelected);
            Button("ButtonDistanceSubtract", distancePanel, -60, 60, ph.DistanceFromPlaySubtractBtnSelected);
            // Shows "8m" until a handler writes its own text.
            Text distance = Label("TextDistance", distancePanel, 0, 60, "8m");
            Button("ButtonHeightAdd", distancePanel, 60, 0, ph.DistanceFromGroudAddBtnSelected);
            Button("ButtonHeightSubtract", distancePanel, -60, 0, ph.DistanceFromGroudSubtractBtnSelected);
            Button("ButtonLeftAdd", distancePanel, 60, -60, ph.DistanceFromLeftAddBtnSelected);
            Button("ButtonLeftSubtract", distancePanel, -60, -60, ph.DistanceFromLeftSubtractBtnSelected);
            // Though placed under the playing canvas, this button calls the settings handler, and
            // its Image goes to both the player and that handler as m_SceenSwitchImage.
            GameObject curvedSwitch = Button("ButtonCurvedScreenSwitch", playing, 360, -120, sh.CurvedSceenViewModeSwitch, "OSDDynamic/plane_scene");

            GameObject subtitleTab = Button("ButtonSubtitle", setting, -300, 250, sh.SubtitleBtnSelected);
            GameObject audioTab = Button("ButtonAudio", setting, -150, 250, sh.AudioBtnSelected);
            GameObject modeTab = Button("ButtonPlayMode", setting, 0, 250, sh.PlayModeBtnSelected);
            GameObject lightTab = Button("ButtonLightSwitch", setting, 150, 250, sh.LightSwitchBtnSelected);
            // The five tabs' Images, not the buttons, are what the settings handler receives.
            GameObject resetTab = Button("resetButton", setting, 300, 250, sh.PositionResetBtnSelected);
            GameObject infoPanel = Ui("PanelPlaySettingInfo", setting, 0, 0, 600, 400);
            GameObject[] infoBtns = new GameObject[4];
            for (int i = 0; i < infoBtns.Length; i++)
            {
                // Four rows at y 150, 50, -50 and -150; info is declared inside the loop, so each
                // select lambda passes its own row to PlaySettingInfoBtnSelected.
                GameObject info = Ui("ButtonStreamInfo" + i, infoPanel, 0, 150 - 100 * i, 500, 80, typeof(Image), typeof(VDStreamInfo),
                                     typeof(VRStandardAssets.Utils.VRGazeHandler));
                Label("Text", info, 0, 0, string.Empty);
                Host.Wire(info, () => sh.PlaySettingInfoBtnSelected(info));
                infoBtns[i] = info;
            }
            GameObject prevPage = Button("ButtonPreviousPage", setting, -300, -250, sh.PrviousPageBtnSelected);
            GameObject nextPage = Button("ButtonNextPage", setting, 300, -250, sh.NextPageBtnSelected);
            // Two pages of mode buttons: page 1 starts shown, page 2 hidden, and both pages go to
            // the page control.
            GameObject modePanel = Ui("PanelPlayMode", setting, 0, 0, 600, 400);
            GameObject page1 = Ui("PanelPlayModePage1", modePanel, 0, 0, 600, 400);
            GameObject mode2D = Button("Button2D", page1, -200, 100, sh.Mode2DBtnSelected);
            GameObject mode360 = Button("Button360", page1, -70, 100, sh.OverrallViewModeBtnSelected);
            GameObject mode360SBS = Button("Button360SBS", page1, 70, 100, sh.OverrallSBSViewModeBtnSelected);
            GameObject mode360TB = Button("Button360TB", page1, 200, 100, sh.OverrallTBViewModeBtnSelected);
            GameObject mode180 = Button("Button180", page1, -200, -100, sh.HalfViewModeBtnSelected);
            GameObject mode180SBS = Button("Button180SBS", page1, -70, -100, sh.HalfSBSModeBtnSelected);
            GameObject mode180TB = Button("Button180TB", page1, 70, -100, sh.HalfTBModeBtnSelected);
            GameObject modeCurved = Button("ButtonCurved", page1, 200, -100, sh.CurvedSceenViewModeSelected);
            GameObject page2 = Ui("PanelPlayModePage2", modePanel, 0, 0, 600, 400);
            GameObject modeSBS = Button("ButtonSBS", page2, -100, 100, sh.SBSModeBtnSelected);
            GameObject modeTB = Button("ButtonTB", page2, 100, 100, sh.TBModeBtnSelected);
            page2.SetActive(false);
            GameObject lightPanel = Ui("PanelLightSwitch", setting, 0, 0, 600, 400);
            GameObject lightShow = Button("ButtonLightSwitchShow", lightPanel, 0, 0, sh.SwitchShowBtnSelected);
            Text switchText = Label("TextSwitchShow", lightShow, 0, 0, "  ON");
            GameObject resetPanel = Ui("PanelPositionReset", setting, 0, 0, 600, 400);
            GameObject resetShow = Button("ButtonPositionResetShow", resetPanel, 0, 0, sh.PositionResetShowBtnSelected);
            // The highlight whose Image goes to the page control as m_SelectedImage.
            GameObject selected = Ui("ImageSelected", setting, 0, 0, 520, 90, typeof(Image));
            GameObject closeSetting = Button("ButtonClosePlaySetting", setting, 350, 280, sh.ClosePlaySettingBtnSelected);

            // The chart canvas starts hidden; its close button calls the playing handler, not a
            // chart handler.
            GameObject chart = Ui("VisualChartCanvas", null, 0, 0, 800, 600, typeof(Image));
            chart.transform.localPosition = new Vector3(0, 0, 6);
            Button("ButtonCloseVisualChart", chart, 350, 280, ph.CloseVisualChartBtnSelected);
            chart.SetActive(false);

            // Two control canvases, each with its own OSDControlHandler; both get PlayingOSD, the
            // handler's object, as m_PlayingCanvas, while the playing and settings handlers get
            // the PlayingCanvas itself.
            GameObject control = Ui("osdControlCanvas", null, 0, 0, 100, 100, typeof(OSDControlHandler));
            control.transform.localPosition = new Vector3(0, -2, 6);
            Set(control.GetComponent<OSDControlHandler>(), "m_PlayingCanvas", osd);
            Button("ButtonOSDControl", control, 0, 0, control.GetComponent<OSDControlHandler>().OSDControlBtnSelected);
            GameObject control360 = Ui("osd360ControlCanvas", null, 0, 0, 100, 100, typeof(OSDControlHandler));
            control360.transform.localPosition = new Vector3(0, -2, 6);
            Set(control360.GetComponent<OSDControlHandler>(), "m_PlayingCanvas", osd);
            Button("ButtonOSD360Control", control360, 0, 0, control360.GetComponent<OSDControlHandler>().OSDControlBtnSelected);

            GameObject reset = Ui("CanvasReset", null, 0, 0, 100, 100);
            Button("ButtonMainCameraReset", reset, 0, 0, ph.MainCameraPositonReset);

            // GameObject.Find sees only active objects, so this is null unless an active
            // VRCameraUI exists at build time; the same reference goes to VideoplayerControl and
            // the settings handler.
            GameObject vrCameraUI = GameObject.Find("VRCameraUI");
            // The control sits on VideoPlayer beside the player and receives the time texts, both
            // sliders and the three canvases.
            VideoplayerControl vc = videoPlayer.AddComponent<VideoplayerControl>();
            Set(vc, "m_VDPLayer", player, "m_Playtimetxt", playTime, "m_Durationtxt", duration,
                "m_PlaySlider", timeSlider.GetComponent<Slider>(), "m_PlayingCanvas", playing, "m_PlaySettingCanvas", setting,
                "m_VisualChartCanvas", chart, "m_VolumeSlider", volumeSlider.GetComponent<Slider>(), "m_VRCameraUI", vrCameraUI);

            // Twelve screens by index, four stereo shaders by name and two skybox materials named
            // GrassSkybox and DefaultSkybox; Shader.Find gives null for a shader it does not know.
            Set(player, "mSysView2D", screens[0], "mSysView3DA", screens[1], "mSysView3DB", screens[2],
                "mSysView360VR", screens[3], "mSysView360VRA", screens[4], "mSysView360VRB", screens[5],
                "mSysView180VR", screens[6], "mSysView180VRA", screens[7], "mSysView180VRB", screens[8],
                "mCurveView2D", screens[9], "mCurveView2DA", screens[10], "mCurveView2DB", screens[11],
                "mLeftShader", Shader.Find("Custom/StereoLeft"), "mRightShader", Shader.Find("Custom/StereoRight"),
                "mTopShader", Shader.Find("Custom/StereoTop"), "mBottomShader", Shader.Find("Custom/StereoBottom"),
                "mHomeTheater", theatre, "mStereoCamera", stereo, "m_SceenSwitchImage", curvedSwitch.GetComponent<Image>(),
                "m_GrassSkybox", new Material(Shader.Find("Skybox/6 Sided")) { name = "GrassSkybox" },
                "m_DefaultSkybox", new Material(Shader.Find("Skybox/Procedural")) { name = "DefaultSkybox" });

            // Only the first control canvas's handler goes in as m_OSDControlHandler; the 360
            // canvas is passed as m_OSD360ControlCanvas alone.
            Set(ph, "m_VDPLayer", player, "m_PlayBtn", playBtn, "m_PlaySlider", timeSlider.GetComponent<Slider>(),
                "m_PlaySettingCanvas", setting, "m_PlayingCanvas", playing, "m_VisualChartCanvas", chart,
                "m_PlaySettingSubtitle", subtitleTab, "m_playSetPageControl", pc, "m_ShowTimeBtn", showTime,
                "m_ShowTimeText", showTimeText, "m_PlaySettingHandler", sh, "m_OSDControlCanvas", control,
                "m_OSD360ControlCanvas", control360, "m_DistanceShowText", distance, "m_ClosePlaySettingBtn", closeSetting,
                "m_OblevanPlayControl", vc, "m_OSDControlHandler", control.GetComponent<OSDControlHandler>(),
                "m_VolumeSlider", volumeSlider.GetComponent<Slider>(), "m_VolumeSignImage", volumeSign.GetComponent<Image>(),
                "m_VolumePanel", volumePanel, "m_CurvedScreenSwitchBtn", curvedSwitch, "m_PlayPanel", playPanel,
                "m_DistancePanel", distancePanel);

            // The settings and playing handlers reach each other through m_PlayingHandler here and
            // m_PlaySettingHandler above.
            Set(sh, "m_VDPLayer", player, "m_PlaySetPageControl", pc, "m_PlayingCanvas", playing, "m_PlaySettingCanvas", setting,
                "m_OSDControlCanvas", control, "m_VisualChartCanvas", chart, "m_AudioImage", audioTab.GetComponent<Image>(),
                "m_SubtitleImage", subtitleTab.GetComponent<Image>(), "m_PlayModeImage", modeTab.GetComponent<Image>(),
                "m_LightSwitchImage", lightTab.GetComponent<Image>(), "m_PositonResetImage", resetTab.GetComponent<Image>(),
                "m_PlayModePanel", modePanel, "m_PlaySettingInfoPanel", infoPanel, "m_LightSwitchPanel", lightPanel,
                "m_SceenSwitchImage", curvedSwitch.GetComponent<Image>(), "m_SwitchShowText", switchText,
                "m_PositonResetPanel", resetPanel, "m_PlayingHandler", ph, "m_VRCameraUI", vrCameraUI);

            // The page control gets every mode button of both pages, both pages themselves, the
            // light and reset show buttons, the paging buttons and the four stream-info rows as
            // one array.
            Set(pc, "m_VDPLayer", player, "m_StreamInfoBtns", infoBtns, "m_2DModeBtn", mode2D, "m_OverallViewModeBtn", mode360,
                "m_360SBSModeBtn", mode360SBS, "m_360TBModeBtn", mode360TB, "m_HalfViewModeBtn", mode180,
                "m_HalfSBSModeBtn", mode180SBS, "m_HalfTBModeBtn", mode180TB, "m_CurvedScreenModeBtn", modeCurved,
                "m_SBSModeBtn", modeSBS, "m_TBModeBtn", modeTB, "m_LightSwitchShowBtn", lightShow,
                "m_PositonResetShowBtn", resetShow, "m_SelectedImage", selected.GetComponent<Image>(),
                "m_PreviouPageBtn", prevPage, "m_NextPageBtn", nextPage, "m_PlayModePanelPage1", page1,
                "m_PlayModePanelPage2", page2);
        }
    }
}
