/*
 * Drives the play-settings screen: tab handlers swap tab sprites and panels and hand the chosen
 * tab to PlaySetPageControl, while the other handlers apply the user's choices to the player. Each
 * tab method loads sprites with Resources.Load and calls SetControlType, plus ShowPage for
 * subtitle and audio, then SetSelectedInfoShow so the highlight matches the new state. Stream,
 * page and play-mode clicks write shared static state in VDGlobals and SceneParameter before
 * refreshing the highlight, because SetSelectedInfoShow reads those values. The remaining handlers
 * toggle a light label, recenter the view, flip curved-screen mode through PlayerPrefs and close
 * the screen.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PlayerOSD
{
    public class PlaySettingHandler : MonoBehaviour
    {
        /// <summary>
        /// Player that receives subtitle, audio and mode changes; the curved-screen switch also
        /// reads its mPlayerMode.
        /// </summary>
        public OblevanPlayer m_VDPLayer = null;

        /// <summary>
        /// Page control that owns the list buttons and the highlight; most handlers here end by
        /// asking it to redraw the highlight.
        /// </summary>
        public PlaySetPageControl m_PlaySetPageControl = null;

        /// <summary>
        /// Swapped by ClosePlaySettingBtnSelected; SwitchShowBtnSelected checks whether the
        /// settings canvas is active.
        /// </summary>
        public GameObject m_PlayingCanvas = null;
        public GameObject m_PlaySettingCanvas = null;

        public GameObject m_OSDControlCanvas = null;
        public GameObject m_VisualChartCanvas = null;


        #region button select
        /// <summary>
        /// Tab images; each tab method sets the clicked tab to the selected sprite and the other
        /// four to the normal sprite through overrideSprite.
        /// </summary>
        public Image m_AudioImage = null;
        public Image m_SubtitleImage = null;
        public Image m_PlayModeImage = null;
        public Image m_LightSwitchImage = null;
        public Image m_PositonResetImage = null;
        #endregion
        #region UI panels
        public GameObject m_PlayModePanel = null;
        public GameObject m_PlaySettingInfoPanel = null;
        public GameObject m_LightSwitchPanel = null;

        /// <summary>
        /// Image and label updated by the curved-screen switch and the light toggle.
        /// </summary>
        public Image m_SceenSwitchImage = null;
        public Text m_SwitchShowText = null;

        public GameObject m_PositonResetPanel = null;
        #endregion
        public PlayingHandler m_PlayingHandler = null;

        public GameObject m_VRCameraUI = null;

        /// <summary>
        /// Light toggle state, shown as ON or OFF text; it starts on.
        /// </summary>
        private bool m_IsLightOn = true;
        private bool m_IsCurveSceen = true;

        // Use this for initialization
        void Start()
        {

        }
        
        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Selects the subtitles tab. SetControlType must come before ShowPage, which fills buttons
        /// for the type set there. SelectedInfoIndex is reset to -1 so the highlight follows the
        /// player's current subtitle instead of a click made on another tab.
        /// </summary>
        public void SubtitleBtnSelected()
        {
            m_AudioImage.overrideSprite = Resources.Load("OSDDynamic/setting_button_titleOption_normal",typeof(Sprite)) as Sprite;
            m_SubtitleImage.overrideSprite = Resources.Load("OSDDynamic/setting_button_titleOption_selected", typeof(Sprite)) as Sprite;
            m_PlayModeImage.overrideSprite= Resources.Load("OSDDynamic/setting_button_titleOption_normal", typeof(Sprite)) as Sprite;
            m_LightSwitchImage.overrideSprite = Resources.Load("OSDDynamic/setting_button_titleOption_normal", typeof(Sprite)) as Sprite;
            m_PositonResetImage.overrideSprite = Resources.Load("OSDDynamic/setting_button_titleOption_normal", typeof(Sprite)) as Sprite;

            m_PlayModePanel.SetActive(false);
            m_LightSwitchPanel.SetActive(false);
            m_PlaySettingInfoPanel.SetActive(true);
            m_PositonResetPanel.SetActive(false);
            m_PlaySetPageControl.SetControlType(PLAY_SETTING_TYPE.PLAY_SETTING_SUBTITLE);
            m_PlaySetPageControl.ShowPage();

            VDGlobals.SelectedInfoIndex = -1;
            m_PlaySetPageControl.SetSelectedInfoShow();
        }

        /// <summary>
        /// Same sequence as SubtitleBtnSelected, for the audio tab.
        /// </summary>
        public void AudioBtnSelected()
        {
            m_AudioImage.overrideSprite = Resources.Load("OSDDynamic/setting_button_titleOption_selected", typeof(Sprite)) as Sprite;
            m_SubtitleImage.overrideSprite = Resources.Load("OSDDynamic/setting_button_titleOption_normal", typeof(Sprite)) as Sprite;
            m_PlayModeImage.overrideSprite = Resources.Load("OSDDynamic/setting_button_titleOption_normal", typeof(Sprite)) as Sprite;
            m_LightSwitchImage.overrideSprite = Resources.Load("OSDDynamic/setting_button_titleOption_normal", typeof(Sprite)) as Sprite;
            m_PositonResetImage.overrideSprite = Resources.Load("OSDDynamic/setting_button_titleOption_normal", typeof(Sprite)) as Sprite;

            m_PlayModePanel.SetActive(false);
            m_LightSwitchPanel.SetActive(false);
            m_PositonResetPanel.SetActive(false);
            m_PlaySettingInfoPanel.SetActive(true);
            m_PlaySetPageControl.SetControlType(PLAY_SETTING_TYPE.PLAY_SETTING_AUDIO);
            m_PlaySetPageControl.ShowPage();

            VDGlobals.SelectedInfoIndex = -1;
            m_PlaySetPageControl.SetSelectedInfoShow();
        }

        /// <summary>
        /// Play-mode tab. There is no ShowPage call, so m_PageCurrent and the visible panel half
        /// stay as they were; the highlight is placed from SceneParameter.CurPlayer.
        /// </summary>
        public void PlayModeBtnSelected()
        {
            m_AudioImage.overrideSprite = Resources.Load("OSDDynamic/setting_button_titleOption_normal", typeof(Sprite)) as Sprite;
            m_SubtitleImage.overrideSprite = Resources.Load("OSDDynamic/setting_button_titleOption_normal", typeof(Sprite)) as Sprite;
            m_PlayModeImage.overrideSprite = Resources.Load("OSDDynamic/setting_button_titleOption_selected", typeof(Sprite)) as Sprite;
            m_LightSwitchImage.overrideSprite = Resources.Load("OSDDynamic/setting_button_titleOption_normal", typeof(Sprite)) as Sprite;
            m_PositonResetImage.overrideSprite = Resources.Load("OSDDynamic/setting_button_titleOption_normal", typeof(Sprite)) as Sprite;

            m_PlayModePanel.SetActive(true);
            m_LightSwitchPanel.SetActive(false);
            m_PositonResetPanel.SetActive(false);
            m_PlaySettingInfoPanel.SetActive(false);
            m_PlaySetPageControl.SetControlType(PLAY_SETTING_TYPE.PLAY_SETTING_PLAYMODE);
            m_PlaySetPageControl.SetSelectedInfoShow();
        }

        /// <summary>
        /// The light switch tab has no list; SetSelectedInfoShow moves the highlight onto its
        /// single button.
        /// </summary>
        public void LightSwitchBtnSelected()
        {
            m_AudioImage.overrideSprite = Resources.Load("OSDDynamic/setting_button_titleOption_normal", typeof(Sprite)) as Sprite;
            m_SubtitleImage.overrideSprite = Resources.Load("OSDDynamic/setting_button_titleOption_normal", typeof(Sprite)) as Sprite;
            m_PlayModeImage.overrideSprite = Resources.Load("OSDDynamic/setting_button_titleOption_normal", typeof(Sprite)) as Sprite;
            m_LightSwitchImage.overrideSprite = Resources.Load("OSDDynamic/setting_button_titleOption_selected", typeof(Sprite)) as Sprite;
            m_PositonResetImage.overrideSprite = Resources.Load("OSDDynamic/setting_button_titleOption_normal", typeof(Sprite)) as Sprite;

            m_PlayModePanel.SetActive(false);
            m_LightSwitchPanel.SetActive(true);
            m_PositonResetPanel.SetActive(false);
            m_PlaySettingInfoPanel.SetActive(false);
            m_PlaySetPageControl.SetControlType(PLAY_SETTING_TYPE.PLAY_SETTING_LIGHTSSWITCH);
            m_PlaySetPageControl.SetSelectedInfoShow();
        }

        /// <summary>
        /// Position reset tab, set up like the light switch tab.
        /// </summary>
        public void PositionResetBtnSelected()
        {
            m_AudioImage.overrideSprite = Resources.Load("OSDDynamic/setting_button_titleOption_normal", typeof(Sprite)) as Sprite;
            m_SubtitleImage.overrideSprite = Resources.Load("OSDDynamic/setting_button_titleOption_normal", typeof(Sprite)) as Sprite;
            m_PlayModeImage.overrideSprite = Resources.Load("OSDDynamic/setting_button_titleOption_normal", typeof(Sprite)) as Sprite;
            m_LightSwitchImage.overrideSprite = Resources.Load("OSDDynamic/setting_button_titleOption_normal", typeof(Sprite)) as Sprite;
            m_PositonResetImage.overrideSprite = Resources.Load("OSDDynamic/setting_button_titleOption_selected", typeof(Sprite)) as Sprite;

            m_PlayModePanel.SetActive(false);
            m_LightSwitchPanel.SetActive(false);
            m_PositonResetPanel.SetActive(true);
            m_PlaySettingInfoPanel.SetActive(false);
            m_PlaySetPageControl.SetControlType(PLAY_SETTING_TYPE.PLAY_SETTING_POSITIONRESET);
            m_PlaySetPageControl.SetSelectedInfoShow();
        }

        /// <summary>
        /// Applies a clicked stream button. The button's VDStreamInfo, filled by
        /// PlaySetPageControl.SetPageInfoButton, gives the type and index. The index is then stored
        /// in VDGlobals.SelectedInfoIndex so SetSelectedInfoShow highlights the clicked entry
        /// rather than asking the player.
        /// </summary>
        public void PlaySettingInfoBtnSelected(GameObject obj)
        {
            // Cleared first so that, if the button has no VDStreamInfo, later highlight updates
            // fall back to the player's current stream.
            VDGlobals.SelectedInfoIndex = -1;
            VDStreamInfo streamInfo = obj.GetComponentInChildren<VDStreamInfo>();
            if(!streamInfo)
            {
                Debug.LogError("PlaySettingInfoBtnSelected::  streamInfo == null");
                return;
            }
            switch (streamInfo.streamType)
            {
                case PLAY_SETTING_TYPE.PLAY_SETTING_SUBTITLE:
                    m_VDPLayer.SetSubtitle(streamInfo.index);
                    break;
                case PLAY_SETTING_TYPE.PLAY_SETTING_AUDIO:
                    m_VDPLayer.SetAudioStream(streamInfo.index);
                    break;
                // Types other than subtitle and audio change nothing in the player but still store
                // their index.
                default:
                    break;
            }
            VDGlobals.SelectedInfoIndex = streamInfo.index;
            m_PlaySetPageControl.SetSelectedInfoShow();
        }

        /// <summary>
        /// The page change comes first so the highlight is computed for the new page.
        /// </summary>
        public void NextPageBtnSelected()
        {
            m_PlaySetPageControl.NextPage();
            m_PlaySetPageControl.SetSelectedInfoShow();
        }

        /// <summary>
        /// Same order as NextPageBtnSelected, moving one page back.
        /// </summary>
        public void PrviousPageBtnSelected()
        {
            m_PlaySetPageControl.PreviousPage();
            m_PlaySetPageControl.SetSelectedInfoShow();
        }

        /// <summary>
        /// Each mode button writes its mode number to SceneParameter.CurPlayer, applies it to the
        /// player, sets VDGlobals.IsPlayModelChanged and redraws the highlight. SetSelectedInfoShow
        /// finds the button from that same number, so a new mode needs a matching branch there.
        /// </summary>
        public void Mode2DBtnSelected()
        {
            SceneParameter.CurPlayer = 0;
            m_VDPLayer.setPlayerMode(SceneParameter.CurPlayer);
            VDGlobals.IsPlayModelChanged = true;
            m_PlaySetPageControl.SetSelectedInfoShow();
        }

        /// <summary>
        /// Mode 1, like mode 2 below, is one whose button SetSelectedInfoShow treats as being on
        /// the second play-mode page.
        /// </summary>
        public void SBSModeBtnSelected()
        {
            SceneParameter.CurPlayer = 1;
            m_VDPLayer.setPlayerMode(SceneParameter.CurPlayer);
            VDGlobals.IsPlayModelChanged = true;
            m_PlaySetPageControl.SetSelectedInfoShow();
        }

        public void TBModeBtnSelected()
        {
            SceneParameter.CurPlayer = 2;
            m_VDPLayer.setPlayerMode(SceneParameter.CurPlayer);
            VDGlobals.IsPlayModelChanged = true;
            m_PlaySetPageControl.SetSelectedInfoShow();
        }

        /// <summary>
        /// Modes 3, 4 and 5 are all treated as first-page buttons by SetSelectedInfoShow.
        /// </summary>
        public void OverrallViewModeBtnSelected()
        {
            SceneParameter.CurPlayer = 3;
            m_VDPLayer.setPlayerMode(SceneParameter.CurPlayer);
            VDGlobals.IsPlayModelChanged = true;
            m_PlaySetPageControl.SetSelectedInfoShow();
        }
        public void OverrallSBSViewModeBtnSelected()
        {
            SceneParameter.CurPlayer = 4;
            m_VDPLayer.setPlayerMode(SceneParameter.CurPlayer);
            VDGlobals.IsPlayModelChanged = true;
            m_PlaySetPageControl.SetSelectedInfoShow();
        }
        public void OverrallTBViewModeBtnSelected()
        {
            SceneParameter.CurPlayer = 5;
            m_VDPLayer.setPlayerMode(SceneParameter.CurPlayer);
            VDGlobals.IsPlayModelChanged = true;
            m_PlaySetPageControl.SetSelectedInfoShow();
        }

        /// <summary>
        /// Modes 6 to 8 are also placed on the first play-mode page by SetSelectedInfoShow.
        /// </summary>
        public void HalfViewModeBtnSelected()
        {
            SceneParameter.CurPlayer = 6;
            m_VDPLayer.setPlayerMode(SceneParameter.CurPlayer);
            VDGlobals.IsPlayModelChanged = true;
            m_PlaySetPageControl.SetSelectedInfoShow();
        }

        public void HalfSBSModeBtnSelected()
        {
            SceneParameter.CurPlayer = 7;
            m_VDPLayer.setPlayerMode(SceneParameter.CurPlayer);
            VDGlobals.IsPlayModelChanged = true;
            m_PlaySetPageControl.SetSelectedInfoShow();
        }

        public void HalfTBModeBtnSelected()
        {
            SceneParameter.CurPlayer = 8;
            m_VDPLayer.setPlayerMode(SceneParameter.CurPlayer);
            VDGlobals.IsPlayModelChanged = true;
            m_PlaySetPageControl.SetSelectedInfoShow();
        }

        /// <summary>
        /// Mode 9 is also what CurvedSceenViewModeSwitch picks when turning curved mode on from
        /// mode 0.
        /// </summary>
        public void CurvedSceenViewModeSelected()
        {
            Debug.Log("on selection PlayerCurvedScreen2D");
            SceneParameter.CurPlayer = 9;
            m_VDPLayer.setPlayerMode(SceneParameter.CurPlayer);
            VDGlobals.IsPlayModelChanged = true;
            m_PlaySetPageControl.SetSelectedInfoShow();
        }

        /// <summary>
        /// Flips the stored curved-screen flag under the PlayerPrefs key screenmodecurve, which
        /// reads as 0 when absent, and remaps the player's current mode. Turning it on maps
        /// mPlayerMode 0, 1 and 2 to 9, 10 and 11; turning it off maps 9, 10 and 11 back to 0, 1
        /// and 2. Any other mode falls back to 9 or 0, so mode 6 becomes 9.
        /// </summary>
        public void CurvedSceenViewModeSwitch()
        {
            Debug.Log("CurvedSceenViewModeSwitch");
            int screenmode = PlayerPrefs.GetInt("screenmodecurve");
            if(0==screenmode)
            {
                PlayerPrefs.SetInt("screenmodecurve", 1);
                Debug.Log("CurvedSceenViewModeSwitch1");
                m_IsCurveSceen = true;
                m_SceenSwitchImage.overrideSprite = Resources.Load("OSDDynamic/plane_scene", typeof(Sprite)) as Sprite;

                if (m_VDPLayer.mPlayerMode == 0)
                {
                    SceneParameter.CurPlayer = 9;
                }
                else if (m_VDPLayer.mPlayerMode == 1 )
                {
                    SceneParameter.CurPlayer = 10;
                }
                else if (m_VDPLayer.mPlayerMode == 2)
                {
                    SceneParameter.CurPlayer = 11;
                }
                else
                {
                    SceneParameter.CurPlayer = 9;
                }
            }
            else
            {
                Debug.Log("CurvedSceenViewModeSwitch2");
                m_IsCurveSceen = false;
                PlayerPrefs.SetInt("screenmodecurve", 0);
                m_SceenSwitchImage.overrideSprite= Resources.Load("OSDDynamic/curverd_scene", typeof(Sprite)) as Sprite;
                if (m_VDPLayer.mPlayerMode == 9)
                {
                    SceneParameter.CurPlayer = 0;
                }
                else if (m_VDPLayer.mPlayerMode ==10)
                {
                    SceneParameter.CurPlayer = 1;
                }
                else if (m_VDPLayer.mPlayerMode == 11)
                {
                    SceneParameter.CurPlayer = 2;
                }
                else
                {
                    SceneParameter.CurPlayer = 0;
                }
            }
            // Unlike the mode buttons, this does not redraw the highlight.
            m_VDPLayer.setPlayerMode(SceneParameter.CurPlayer);
            VDGlobals.IsPlayModelChanged = true;
        }

        /// <summary>
        /// Toggles the light flag and its label; the highlight is redrawn only while the settings
        /// canvas is active in the hierarchy.
        /// </summary>
        public void SwitchShowBtnSelected()
        {
            if(m_IsLightOn)
            {
                m_IsLightOn = false;
                m_SwitchShowText.text = "  OFF";
            }
            else
            {
                m_IsLightOn = true;
                m_SwitchShowText.text = "  ON";
            }

            if(m_PlaySettingCanvas.activeInHierarchy)
            {
                m_PlaySetPageControl.SetSelectedInfoShow();
            }
        }

        /// <summary>
        /// Recenters through GvrViewer only when VDGlobals.IsCardbordDevice is set; otherwise the
        /// press does nothing.
        /// </summary>
        public void PositionResetShowBtnSelected()
        {
            if(VDGlobals.IsCardbordDevice)
            {
                GvrViewer.Instance.Recenter();
            }
            
        }

        /// <summary>
        /// Hides the settings canvas and shows the playing canvas; the panels and tab state are
        /// left as they were.
        /// </summary>
        public void ClosePlaySettingBtnSelected()
        {
            m_PlaySettingCanvas.SetActive(false);
            m_PlayingCanvas.SetActive(true);
        }

        /// <summary>
        /// Exposes the light flag. The setter does not update m_SwitchShowText, so the label can
        /// differ from the value until the next toggle.
        /// </summary>
        public bool IsLightOn
        {
            get
            {
                return m_IsLightOn;
            }
            set
            {
                m_IsLightOn = value;
            }
        }
    }
}
