/*
 * Shows a paged list of subtitle or audio streams, or a two-page play-mode panel, on a fixed pool
 * of reusable buttons, and moves a single highlight image onto the entry in effect. On first use,
 * Init copies the player's subtitle and audio names into two cached lists. SetControlType then
 * picks which list is shown and works out the page count, ShowPage resets to the first page and
 * fills the buttons, and NextPage and PreviousPage step through the pages. SetSelectedInfoShow
 * places the highlight using VDGlobals.SelectedInfoIndex, the player's current stream, or
 * SceneParameter.CurPlayer, and callers run it after each page or selection change. Each button's
 * VDStreamInfo component receives the stream data shown on that button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace PlayerOSD
{
    /// <summary>
    /// Play set page control.
    /// </summary>
    public class PlaySetPageControl : MonoBehaviour
    {
        
        /// <summary>
        /// Player queried for stream counts, names and the current stream; Start logs an error when
        /// it is unassigned but does not disable the component.
        /// </summary>
        public OblevanPlayer m_VDPLayer = null;
        /// <summary>
        /// Pool of buttons reused for every page, so its length is the page size: with 3 buttons,
        /// page 1 shows entries 3 to 5. An empty array makes the page-count division in
        /// SetControlType throw DivideByZeroException.
        /// </summary>
        public GameObject[] m_StreamInfoBtns = null;
        #region play mode
        /// <summary>
        /// One button per play mode; SetSelectedInfoShow maps a SceneParameter.CurPlayer value to
        /// one of these to place the highlight.
        /// </summary>
        public GameObject m_2DModeBtn = null;
        public GameObject m_OverallViewModeBtn = null;
        public GameObject m_360SBSModeBtn = null;
        public GameObject m_360TBModeBtn = null;
        public GameObject m_HalfViewModeBtn = null;
        public GameObject m_HalfSBSModeBtn = null;
        public GameObject m_HalfTBModeBtn = null;
        public GameObject m_CurvedScreenModeBtn = null;
        public GameObject m_SBSModeBtn = null;
        public GameObject m_TBModeBtn = null;
        #endregion

        /// <summary>
        /// Fixed highlight targets for the light switch tab and the position reset tab.
        /// </summary>
        public GameObject m_LightSwitchShowBtn = null;
        public GameObject m_PositonResetShowBtn = null;
        /// <summary>
        /// Single highlight image shared by every tab; it is moved and shown or hidden, never
        /// duplicated.
        /// </summary>
        public Image m_SelectedImage = null;
        public GameObject m_PreviouPageBtn = null;
        public GameObject m_NextPageBtn = null;

        /// <summary>
        /// The two halves of the play-mode panel; only one is active at a time, and page 1 is used
        /// for index 0.
        /// </summary>
        public GameObject m_PlayModePanelPage1 = null;
        public GameObject m_PlayModePanelPage2 = null;
       
        /// <summary>
        /// Stream entries built once by Init; they are not refreshed if the player's streams change
        /// later.
        /// </summary>
        private ArrayList m_SubtitleList = new ArrayList();
        private ArrayList m_AudioList = new ArrayList();
        /// <summary>
        /// Tab currently shown; it picks the list in SetPageInfoButton and the branch in
        /// SetSelectedInfoShow.
        /// </summary>
        private PLAY_SETTING_TYPE m_ControlType;
        /// <summary>
        /// Scratch reference reused by Init and SetPageInfoButton for the entry being handled.
        /// </summary>
        private VDStreamInfo m_StreamInfo;

        /// <summary>
        /// Zero-based page index and total pages. Only ShowPage resets m_PageCurrent, so calling
        /// SetControlType alone keeps the previous tab's page.
        /// </summary>
        private int m_PageCurrent;
        private int m_PageCount;

        /// <summary>
        /// Guards Init so the lists are filled only once; without it, each call would append
        /// duplicate entries.
        /// </summary>
        private bool m_IsInit = false;

        // Use this for initialization
        void Start()
        {
            // Only reports a missing player; later calls still use the field.
            if(!m_VDPLayer)
            {
                Debug.LogError("ButtonSubtitleHandler VDPLayer == null ");
                return;
            }
           
        }
        
        // Update is called once per frame
        void Update()
        {

        }


        /// <summary>
        /// Must run before ShowPage, because ShowPage and SetPageInfoButton read m_ControlType and
        /// m_PageCount. The page count is a ceiling division of entries by buttons: 7 subtitles on
        /// 3 buttons gives 7 / 3 + 1 = 3 pages, 6 gives 2, and 0 gives 0.
        /// </summary>
        public void SetControlType(PLAY_SETTING_TYPE type)
        {
            // Lazily fills the lists on first use rather than in Start.
            if (!m_IsInit)
            {
                Init();
            }
            m_ControlType = type;
            switch(m_ControlType)
            {
                case PLAY_SETTING_TYPE.PLAY_SETTING_SUBTITLE:
                    int subTitleCount = m_VDPLayer.GetSubtitleCount(true);
                    Debug.Log("sutitle count is " + subTitleCount);
                    if(m_SubtitleList.Count % m_StreamInfoBtns.Length==0)
                    {
                        m_PageCount = m_SubtitleList.Count / m_StreamInfoBtns.Length;
                    }
                    else
                    {
                        m_PageCount = m_SubtitleList.Count / m_StreamInfoBtns.Length+1;
                    }
                    break;
                case PLAY_SETTING_TYPE.PLAY_SETTING_AUDIO:
                    if(m_AudioList.Count% m_StreamInfoBtns.Length==0)
                    {
                        m_PageCount = m_AudioList.Count / m_StreamInfoBtns.Length;
                    }
                    else
                    {
                        m_PageCount = m_AudioList.Count / m_StreamInfoBtns.Length +1;
                    }
                    break;
                case PLAY_SETTING_TYPE.PLAY_SETTING_PLAYMODE:
                    // The play-mode panel is always split into two fixed pages, whatever the
                    // stream counts.
                    m_PageCount = 2;
                    break;
                default:
                    // Light switch, position reset and any other type have no pages.
                    m_PageCount = 0;
                    break;
            }

            // With zero or one page both paging arrows are hidden. With two or more both are
            // shown, even on the first or last page, where NextPage and PreviousPage just log and
            // return.
            if (m_PageCount <= 1)
            {
                m_PreviouPageBtn.SetActive(false);
                m_NextPageBtn.SetActive(false);
            }
            else
            {
                m_PreviouPageBtn.SetActive(true);
                m_NextPageBtn.SetActive(true);
            }
           
        }
        /// <summary>
        /// Advances one page unless already on the last. For play mode it swaps the panel halves;
        /// otherwise it refills the buttons from the current list. Callers refresh the highlight
        /// afterwards.
        /// </summary>
        public void NextPage()
        {
            if (m_PageCurrent+1 >= m_PageCount)
            {
                Debug.Log("PlaySetPageControl ,no next page");
                return;
            }
            m_PageCurrent++;
            if(m_ControlType == PLAY_SETTING_TYPE.PLAY_SETTING_PLAYMODE)
            {
                if(m_PageCurrent==0)
                {
                    m_PlayModePanelPage1.SetActive(true);
                    m_PlayModePanelPage2.SetActive(false);
                }
                else
                {
                    m_PlayModePanelPage1.SetActive(false);
                    m_PlayModePanelPage2.SetActive(true);
                }
                
            }
            else
            {
                SetPageInfoButton();
            }
           
        }

        /// <summary>
        /// Mirror of NextPage that stops at page 0.
        /// </summary>
        public void PreviousPage()
        {
            if (m_PageCurrent <= 0)
            {
                Debug.Log("PlaySetPageControl ,no previous page");
                return;
            }
            m_PageCurrent--;
            if (m_ControlType == PLAY_SETTING_TYPE.PLAY_SETTING_PLAYMODE)
            {
                if (m_PageCurrent == 0)
                {
                    m_PlayModePanelPage1.SetActive(true);
                    m_PlayModePanelPage2.SetActive(false);
                }
                else
                {
                    m_PlayModePanelPage1.SetActive(false);
                    m_PlayModePanelPage2.SetActive(true);
                }
            }
            else
            {
                SetPageInfoButton();
            }
        }

        /// <summary>
        /// Resets to the first page and the first play-mode panel half, then fills the buttons. For
        /// play mode, light switch and position reset, SetPageInfoButton returns without touching
        /// the buttons.
        /// </summary>
        public void ShowPage()
        {
            if (!m_IsInit)
            {
                Init();
            }
            m_PageCurrent = 0;
            m_PlayModePanelPage1.SetActive(true);
            m_PlayModePanelPage2.SetActive(false);
            SetPageInfoButton();
        }

        /// <summary>
        /// Fills the button pool with the slice of the active list for m_PageCurrent: j runs from
        /// Length * page to Length * (page + 1) while buttonIndex counts from 0. With 3 buttons, 7
        /// entries and page 2, j = 6 fills button 0, and j = 7 and 8 hide buttons 1 and 2.
        /// </summary>
        private void SetPageInfoButton()
        {
            int buttonIndex = 0;
            if(m_ControlType == PLAY_SETTING_TYPE.PLAY_SETTING_SUBTITLE)
            {
                Debug.Log("osd: set sutitle page info");
                for (int j = m_StreamInfoBtns.Length * m_PageCurrent; j < m_StreamInfoBtns.Length * (m_PageCurrent + 1); j++)
                {
                    if (j < m_SubtitleList.Count)
                    {
                        m_StreamInfoBtns[buttonIndex].SetActive(true);
                        // Copies the entry's type, index and name into the button's own
                        // VDStreamInfo, which PlaySettingInfoBtnSelected reads on click to know
                        // which stream to apply.
                        m_StreamInfo = m_SubtitleList[j] as VDStreamInfo;
                        m_StreamInfoBtns[buttonIndex].GetComponent<VDStreamInfo>().streamType = m_StreamInfo.streamType;
                        m_StreamInfoBtns[buttonIndex].GetComponent<VDStreamInfo>().index = m_StreamInfo.index;
                        m_StreamInfoBtns[buttonIndex].GetComponent<VDStreamInfo>().streamName = m_StreamInfo.streamName;
                        Text text = m_StreamInfoBtns[buttonIndex].GetComponentInChildren<Text>();
                        text.text = "  " + m_StreamInfo.streamName;
                    }
                    else
                    {
                        m_StreamInfoBtns[buttonIndex].SetActive(false);
                    }
                    buttonIndex++;
                }
                Debug.Log("osd: set sutitle page info success");
            }
            else if(m_ControlType == PLAY_SETTING_TYPE.PLAY_SETTING_AUDIO)
            {
                // Same slicing as the subtitle branch, over the audio list.
                for (int j = m_StreamInfoBtns.Length * m_PageCurrent; j < m_StreamInfoBtns.Length * (m_PageCurrent + 1); j++)
                {
                    if (j < m_AudioList.Count)
                    {
                        m_StreamInfoBtns[buttonIndex].SetActive(true);
                        m_StreamInfo = m_AudioList[j] as VDStreamInfo;
                        m_StreamInfoBtns[buttonIndex].GetComponent<VDStreamInfo>().streamType = m_StreamInfo.streamType;
                        m_StreamInfoBtns[buttonIndex].GetComponent<VDStreamInfo>().index = m_StreamInfo.index;
                        m_StreamInfoBtns[buttonIndex].GetComponent<VDStreamInfo>().streamName = m_StreamInfo.streamName;
                        Text text = m_StreamInfoBtns[buttonIndex].GetComponentInChildren<Text>();
                        text.text = "  " + m_StreamInfo.streamName;
                    }
                    else
                    {
                        m_StreamInfoBtns[buttonIndex].SetActive(false);
                    }
                    buttonIndex++;
                }
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Builds one VDStreamInfo per subtitle and audio stream, with its zero-based index and the
        /// player's name for it; that index is what SetSubtitle or SetAudioStream later receives.
        /// Subtitle counting passes true to GetSubtitleCount, as SetSelectedInfoShow does.
        /// </summary>
        private void Init()
        {
            //subtitle
            int subTitleCount = m_VDPLayer.GetSubtitleCount(true);
            Debug.Log("osd: sutitle count is " + subTitleCount);
            for (int i = 0; i < subTitleCount; i++)
            {
                m_StreamInfo = new VDStreamInfo();
                m_StreamInfo.streamType = PLAY_SETTING_TYPE.PLAY_SETTING_SUBTITLE;
                m_StreamInfo.index = i;
                m_StreamInfo.streamName = m_VDPLayer.GetSubtitleName(i);
                m_SubtitleList.Add(m_StreamInfo);
            }

            //audio
            int audioCount = m_VDPLayer.GetAudioStreamCount();
            Debug.Log("sod:audio count is " + audioCount);
            for (int i = 0; i < audioCount; i++)
            {
                m_StreamInfo = new VDStreamInfo();
                m_StreamInfo.streamType = PLAY_SETTING_TYPE.PLAY_SETTING_AUDIO;
                m_StreamInfo.index = i;
                m_StreamInfo.streamName = m_VDPLayer.GetAudioStreamName(i);
                m_AudioList.Add(m_StreamInfo);
            }

            m_IsInit = true;
        }

        /// <summary>
        /// Moves the highlight onto the entry in effect for the current tab and hides it when that
        /// entry is not on the visible page. It must run after any page change or selection, since
        /// nothing else here updates the highlight.
        /// </summary>
        public void SetSelectedInfoShow()
        {
            switch (m_ControlType)
            {
                case PLAY_SETTING_TYPE.PLAY_SETTING_SUBTITLE:
                    bool enabledOnly = true;
                    int subTitleCount = m_VDPLayer.GetSubtitleCount(enabledOnly);
                    // With no subtitles the highlight is hidden and nothing else is read.
                    if (subTitleCount == 0)
                    {
                        m_SelectedImage.gameObject.SetActive(false);
                        return;
                    }
                    int curSubTitle = 0;
                    int defaultSubTitle = -1;
                    // A non-negative VDGlobals.SelectedInfoIndex, set by a click, takes priority;
                    // -1 falls back to the index the player reports.
                    if(VDGlobals.SelectedInfoIndex>=0)
                    {
                        defaultSubTitle = VDGlobals.SelectedInfoIndex;
                    }
                    else
                    {
                        defaultSubTitle = m_VDPLayer.GetCurrentSubtitle(curSubTitle);// get default sub title index
                    }
                    Debug.Log("sod:SetSelectedInfoShow sub is " + defaultSubTitle);
                    // The highlight shows only when the index lies in the visible page's window.
                    // With 3 buttons on page 1, index 4 lands on button 4 - 3 = 1, while index 2
                    // hides the image.
                    if (defaultSubTitle>= m_StreamInfoBtns.Length * m_PageCurrent  && defaultSubTitle < m_StreamInfoBtns.Length * (m_PageCurrent + 1))// show selected image
                    {
                        m_SelectedImage.transform.position = m_StreamInfoBtns[defaultSubTitle - m_StreamInfoBtns.Length * m_PageCurrent].transform.position;
                        m_SelectedImage.gameObject.SetActive(true);
                    }
                    else
                    {
                        m_SelectedImage.gameObject.SetActive(false);
                    }
                    break;
                case PLAY_SETTING_TYPE.PLAY_SETTING_AUDIO:
                    // Same selection and window rule as subtitles, applied to the audio streams.
                    int audioCount = m_VDPLayer.GetAudioStreamCount();
                    if (audioCount == 0)
                    {
                        m_SelectedImage.gameObject.SetActive(false);
                        return;
                    }
                    int curAudio = 0;
                    int defaultAudio = -1;
                    if (VDGlobals.SelectedInfoIndex >= 0)
                    {
                        defaultAudio = VDGlobals.SelectedInfoIndex;
                    }
                    else
                    {
                        defaultAudio = m_VDPLayer.GetCurrentAudioStream(curAudio);// get default audio index
                    }
                    Debug.Log("sod:SetSelectedInfoShow audio is " + defaultAudio);
                    if (defaultAudio >=  m_StreamInfoBtns.Length * m_PageCurrent   && defaultAudio < m_StreamInfoBtns.Length * (m_PageCurrent + 1))// show selected image
                    {
                        m_SelectedImage.transform.position = m_StreamInfoBtns[defaultAudio - m_StreamInfoBtns.Length * m_PageCurrent].transform.position;
                        m_SelectedImage.gameObject.SetActive(true);
                    }
                    else
                    {
                        m_SelectedImage.gameObject.SetActive(false);
                    }
                    break;
                case PLAY_SETTING_TYPE.PLAY_SETTING_PLAYMODE:
                    // Maps the mode number in SceneParameter.CurPlayer to its button. Any other
                    // value, such as 10 or 11, logs an error and returns, leaving the highlight
                    // where it was.
                    if (SceneParameter.CurPlayer == 0)
                    {
                        m_SelectedImage.transform.position = m_2DModeBtn.transform.position;
                    }
                    else if (SceneParameter.CurPlayer == 3)
                    {
                        m_SelectedImage.transform.position = m_OverallViewModeBtn.transform.position;
                    }
                    else if (SceneParameter.CurPlayer == 4)
                    {
                        m_SelectedImage.transform.position = m_360SBSModeBtn.transform.position;
                    }
                    else if (SceneParameter.CurPlayer == 5)
                    {
                        m_SelectedImage.transform.position = m_360TBModeBtn.transform.position;
                    }
                    else if(SceneParameter.CurPlayer == 6)
                    {
                        m_SelectedImage.transform.position = m_HalfViewModeBtn.transform.position;
                    }
                    else if (SceneParameter.CurPlayer == 7)
                    {
                        m_SelectedImage.transform.position = m_HalfSBSModeBtn.transform.position;
                    }
                    else if (SceneParameter.CurPlayer == 8)
                    {
                        m_SelectedImage.transform.position = m_HalfTBModeBtn.transform.position;
                    }
                    else if (SceneParameter.CurPlayer == 9)
                    {
                        m_SelectedImage.transform.position = m_CurvedScreenModeBtn.transform.position;
                    }
                    else if (SceneParameter.CurPlayer == 1)
                    {
                        m_SelectedImage.transform.position = m_SBSModeBtn.transform.position;
                    }
                    else if (SceneParameter.CurPlayer == 2)
                    {
                        m_SelectedImage.transform.position = m_TBModeBtn.transform.position;
                    }
                    else
                    {
                        Debug.LogError("sod:SetSelectedInfoShow play mode errror");
                        return;
                    }
                    // Modes 1 and 2 are treated as second-page buttons and all others as
                    // first-page ones, so the highlight is shown only when the chosen mode's
                    // button is on the page being viewed.
                    if (m_PageCurrent == 0)
                    {
                        if (SceneParameter.CurPlayer == 1 || SceneParameter.CurPlayer == 2)
                        {
                            m_SelectedImage.gameObject.SetActive(false);
                        }
                        else
                        {
                            m_SelectedImage.gameObject.SetActive(true);
                        }
                    }
                    else//on page two
                    {
                        if (SceneParameter.CurPlayer == 1 || SceneParameter.CurPlayer == 2)
                        {
                            m_SelectedImage.gameObject.SetActive(true);
                        }
                        else
                        {
                            m_SelectedImage.gameObject.SetActive(false);
                        }
                    }
                    break;
                // These tabs each have one fixed target and always show the highlight.
                case PLAY_SETTING_TYPE.PLAY_SETTING_LIGHTSSWITCH:
                    m_SelectedImage.transform.position = m_LightSwitchShowBtn.transform.position;
                     m_SelectedImage.gameObject.SetActive(true);
                    break;
                case PLAY_SETTING_TYPE.PLAY_SETTING_POSITIONRESET:
                    m_SelectedImage.transform.position = m_PositonResetShowBtn.transform.position;
                    m_SelectedImage.gameObject.SetActive(true);
                    break;
                // Unknown types hide the highlight.
                default:
                    m_SelectedImage.gameObject.SetActive(false);
                    break;
            }
        }
    }
}
