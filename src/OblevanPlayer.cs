/*
 * Plays video inside a VR scene by linking a Java-side player object, a native media-surface
 * plugin and Unity screen objects. Awake reads a device XML file to choose a viewer profile, field
 * of view, backdrop scene and play mode number. Start launches DelayedStartVideo, which reads the
 * connection settings, asks the Java object for the source size and creates a texture whose native
 * pointer the plugin turns into the surface the Java player draws into. updatePlayerMode picks,
 * builds and shades the per-eye screen objects and binds that texture. The control methods then
 * forward to the Java object, guarded by mCurrentState, which they and the Accept methods update.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;
using System;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;
using VRStandardAssets.Utils;
using Debug = UnityEngine.Debug;

/// <summary>
/// A MonoBehaviour whose public GameObject, Shader, Material and Image fields must be set on the
/// component, because the code dereferences them without null checks. The Java object is created
/// lazily and shared, and the state field gates almost every call into it.
/// </summary>
public class OblevanPlayer : MonoBehaviour
{
    /// <summary>
    /// Set only when the XML names the custom viewer. DelayedStartVideo then builds a ten-value
    /// lens profile from the string fields below instead of applying m_viewerType.
    /// </summary>
    bool                    m_isCustomViewer                    = false;
    /// <summary>
    /// The lens values are kept as strings because GetValueFromXml writes through a string ref. The
    /// four field-of-view values go into the custom profile unscaled, after an invariant-culture
    /// parse.
    /// </summary>
    string                  m_maxFOV_outer                      = "60";   //左眼向內凸視野
    string                  m_maxFOV_upper                      = "60";   //左眼向下凸視野
    string                  m_maxFOV_inner                      = "60";   //右眼向內凸視野
    string                  m_maxFOV_lower                      = "60";  //右眼向下凸視野
    /// <summary>
    /// Separation, offset and screen distance are multiplied by 0.001 when the profile is built, so
    /// the defaults 64, 35 and 39 become 0.064, 0.035 and 0.039.
    /// </summary>
    string                  m_lenses_separation                 = "64";  //兩顆透鏡的距離
    string                  m_lenses_offset                     = "35"; //透鏡的高度（手機底部到透鏡中心）
    string                  m_lenses_screenDistance             = "39"; //螢幕到透鏡的距離
    /// <summary>
    /// No XML element is read into this field, so the custom profile always receives 1.0 in its
    /// eighth slot.
    /// </summary>
    string                  m_lenses_alignment                  = "1.0"; //透鏡視野中心偏移量
    /// <summary>
    /// Both coefficients are overwritten from DistortionK1 and DistortionK2 when the custom viewer
    /// is chosen.
    /// </summary>
    string                  m_distortion_Coef1                  = "0.34"; //內外凸變化係數
    string                  m_distortion_Coef2                  = "0.55"; //內外凸變化係數
    /// <summary>
    /// Kept when the XML viewer name matches none of the named branches in SetDeviceFromXml, or
    /// matches the branch that sets nothing.
    /// </summary>
    GvrProfile.ViewerTypes  m_viewerType                        = GvrProfile.ViewerTypes.CardboardMay2015;

    /// <summary>
    /// Taken from mSysView2D in DelayedStartVideo and used only for a logged check that its
    /// material has a texture.
    /// </summary>
    Renderer                mediaRenderer;

    private int             mVideoWidth;
    private int             mVideoHeight;

    private System.Uri      mUri;

    /// <summary>
    /// These two have no initialiser and therefore hold 0. ChangeVideoSize treats a size of 0 as
    /// full screen and sends view mode 0 for it.
    /// </summary>
    public  static int      SURFACE_FULL_SCREEN;
    public  static int      VIEW_MODE_NORMAL;

    /// <summary>
    /// ChangeVideoSize translates these SURFACE_ inputs into the VIEW_MODE_ codes sent to the Java
    /// SetViewMode: original gives 5, 16:9 gives 4, 4:3 gives 2, and full screen gives 0.
    /// </summary>
    public static int       SURFACE_ORIGINAL                    = 1;
    public static int       SURFACE_16_9                        = 2;
    public static int       SURFACE_4_3                         = 3;
    public static int       VIEW_MODE_STRETCH_4x3               = 2;
    public static int       VIEW_MODE_STRETCH_16x9              = 4;
    public static int       VIEW_MODE_ORIGINAL                  = 5;

    /// <summary>
    /// The codes are not in lifecycle order, since PREPARED is 5 and PLAYING is 2. The guards only
    /// exclude PREPARING, ERROR and IDLE, so calls pass through in PREPARED, PLAYING or PAUSED.
    /// </summary>
    public static int       STATE_ERROR                         = -1;
    public static int       STATE_IDLE                          = 0;
    public static int       STATE_PREPARING                     = 1;
    public static int       STATE_PREPARED                      = 5;
    public static int       STATE_PLAYING                       = 2;
    public static int       STATE_PAUSED                        = 3;

    public static int       HIDE_CONTROLER                      = 1;
    public static int       HIDE_TIME                           = 3600;
    public static int       SHOW_PERCENTAGE                     = 2;

    /// <summary>
    /// currentDecode starts at HARDWARESOLUTION, but the mode actually handed to the Java player is
    /// decodeMode, read from the XML.
    /// </summary>
    public static int       SOFTSOLUTION                        = 0;
    public static int       HARDWARESOLUTION                    = 1;
    public static int       HARDWARESOLUTION_PLUS               = 2;

    /// <summary>
    /// displayMode only records what SetDisplayMode is given. Nothing in this class reads it back.
    /// </summary>
    public static int       DISPLAY_MODE_AUTO                   = 0;
    public static int       DISPLAY_MODE_2D                     = 2;
    public static int       DISPLAY_MODE_3D                     = 1;
    public static string    PLAYMODE_AUTO                       = "AUTO";
    public static string    PLAYMODE_3D                         = "3D";
    public static string    PLAYMODE_2D                         = "2D";

    private string          movieName                           = "oblevanSlash.mp4";
    private int             mCurrentSize                        = OblevanPlayer.SURFACE_FULL_SCREEN;//initial mCurrentSize = SURFACE_FULL_SCREEN
    private int             mCurrentState                       = OblevanPlayer.STATE_IDLE; // initial mCurrentState = STATE_IDLE
    /// <summary>
    /// updatePlayerMode sets this to 0 for flat and curved screens and to 4 for most dome and
    /// half-sphere modes. It reaches the Java player through SetViewMode, either there or in
    /// OpenVideoPlay.
    /// </summary>
    private int             mViewMode;
    private string          subtitle_char                       = "utf-8";

    /// <summary>
    /// Each value is added to eventBase to form the id sent to the plugin. With eventBase 11,
    /// Initialize is 11, Shutdown is 12 and Update is 13.
    /// </summary>
    enum MediaSurfaceEventType
    {
        Initialize = 0,
        Shutdown,
        Update,
        Max_EventType
    };

    /// <summary>
    /// Chosen in Awake from the XML scene name. updatePlayerMode applies it again, but only for the
    /// flat and curved screen modes.
    /// </summary>
    enum PLAY_SCENE_TYPE
    {
        PLAY_SCENE_NONE = 0,
        PLAY_SCENE_DEFAULT,
        PLAY_SCENE_THEATER,
        PLAY_SCNE_GRASS,
    }

    /// <summary>
    /// GL.IssuePluginEvent queues the id for the native plugin on the render thread. Until
    /// DelayedStartVideo sets eventBase, _eventBase is 0, so the per-frame Update event goes out as
    /// id 2.
    /// </summary>
    private static void IssuePluginEvent(MediaSurfaceEventType eventType)
    {
        GL.IssuePluginEvent((int)eventType + eventBase);
    }

	/// <summary>
	/// The plugin is sized with OVR_Media_Surface_Init. OVR_Media_Surface then takes the texture's
	/// native pointer plus the surface size and returns a pointer that OpenVideoPlay passes as the
	/// Surface argument of the Java setSurface.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("OculusMediaSurface")]
	private static extern void		OVR_Media_Surface_Init(int width, int height);
    [System.Runtime.InteropServices.DllImport("OculusMediaSurface")]
    private static extern System.IntPtr OVR_Media_Surface(System.IntPtr surfaceTexId, int surfaceWidth, int surfaceHeight);
    [System.Runtime.InteropServices.DllImport("OculusMediaSurface")]
    private static extern void OVR_Media_Surface_SetEventBase(int eventBase);

    /// <summary>
    /// The setter pushes the offset straight to the plugin, so the plugin and IssuePluginEvent
    /// agree on event ids. It must be set before any event after Initialize is meaningful.
    /// </summary>
    public static int eventBase
    {
        get
        {
            return _eventBase;
        }
        set
        {
            _eventBase = value;

			OVR_Media_Surface_SetEventBase(_eventBase);
		}
    }
    private static int _eventBase;

    private string          mediaFullPath                       = string.Empty;
    private int             currentDecode                       = HARDWARESOLUTION;
    private int             displayMode                         = DISPLAY_MODE_AUTO;
    /// <summary>
    /// Located by name in Awake. When its SceneMsg carries a non-empty fileUrl, that value replaces
    /// the XML fileUrl in DelayedStartVideo.
    /// </summary>
    private GameObject      PersistantObject;
    public  Material        m_GrassSkybox                       = null;
    public  Material        m_DefaultSkybox                     = null;


    private int             mSceneMode                          = 1;
    private LocalPosterWall.SceneMsg
        PersisScript;                                                               //持久的腳本，使用裡面的數據
    private bool            startedVideo                        = false;
    private bool            videoPaused                         = false;
    /// <summary>
    /// Null until DelayedStartVideo creates it. The plugin renders into it through its native
    /// pointer, and updatePlayerMode assigns it as mainTexture to both eye screens.
    /// </summary>
    private Texture2D       m_VideoTexture                      = null;
    private int             m_SurfaceWidth                      = 0;
    private int             m_SurfaceHeight                     = 0;
    /// <summary>
    /// Null until OpenVideoPlay assigns the shared Java object. The guarded methods check it, but
    /// the subtitle style, speed, cache, chapter and info methods near the end call it directly, so
    /// they need OpenVideoPlay to have run.
    /// </summary>
    private AndroidJavaObject
                            mOblevanPlayer;
    /// <summary>
    /// Refreshed by every successful GetCurrentPosition, so GetCurrentSeekPosition returns the last
    /// position read, or 0 if none was read yet.
    /// </summary>
    private long            mSeekWhenPrepared;
    private long            mTotalSeekPrepared;
    private float           mSutitleSys;
    private int             screenSizeHeight;
    private int             screenSizeWidth;
    private string          gpu;
    private string          ftpChar;
    private string          fileUrl;
    private string          playMode;
    private string          qualityType;
    private string          deviceRes;
    private string          netMode;
    private string          deviceName;
    private string          deviceVersion;
    private string          clientName;
    private string          deviceType;
    private string          serverIp;
    private string          subtitleCharset;
    private int             quilityCode;
    private int             tcpPort;
    private int             vtxPort;
    private int             decodeMode;
    private bool            ad;
    /// <summary>
    /// Screen objects for each play mode. updatePlayerMode activates only the objects that the
    /// chosen mode uses and deactivates the rest of the toggled set.
    /// </summary>
    public GameObject      mSysView2D;
    public GameObject      mSysView3DA;
    public GameObject      mSysView3DB;
    public GameObject      mSysView360VR;
    public GameObject      mSysView360VRA;
    public GameObject      mSysView360VRB;
    public GameObject      mSysView180VR;
    public GameObject      mSysView180VRA;
    public GameObject      mSysView180VRB;
    public GameObject      mCurveView2D;
    public GameObject      mCurveView2DA;
    public GameObject      mCurveView2DB;
    /// <summary>
    /// The left and right pair is applied in side-by-side modes (1, 4, 7, 10 and custom
    /// side-by-side). The bottom and top pair is applied in top-bottom modes (2, 5, 8, 11 and
    /// custom top-bottom). The mapping follows Awake, which turns the XML type3d value into those
    /// mode numbers.
    /// </summary>
    public Shader          mLeftShader;
    public Shader          mRightShader;
    public Shader          mTopShader;
    public Shader          mBottomShader;
    /// <summary>
    /// Per-eye targets chosen by updatePlayerMode. In single-screen modes both refer to the same
    /// object, so each later assignment hits it twice.
    /// </summary>
    GameObject              mLeftScreen;
    GameObject              mRightScreen;
    public int              mPlayerMode;
    public GameObject      mHomeTheater;
    /// <summary>
    /// Switched on only in modes 1 and 2 when no GvrMain object exists, and switched off only in
    /// mode 0.
    /// </summary>
    public GameObject      mStereoCamera;
    public Image           m_SceenSwitchImage;
    /// <summary>
    /// Modes 7 and 8 reuse an existing instance. Modes 3 to 5 and the dome branch of mode 12 always
    /// build a new one.
    /// </summary>
    private DomeProjection  mDomeProj;
    /// <summary>
    /// Fetched in Awake from the OSD canvas. OpenVideoPlay calls InitDistance on it as its final
    /// step.
    /// </summary>
    private PlayerOSD.PlayingHandler
                            m_playingHandler;
    PLAY_SCENE_TYPE         m_PlaySceneType;

    /// <summary>
    /// Public entry point for changing the layout. It stores the mode and rebuilds all screen,
    /// scene and texture bindings at once.
    /// </summary>
    public void             setPlayerMode(int nMode)
    {
        mPlayerMode = nMode;
        updatePlayerMode();
    }

    /// <summary>
    /// Mode numbers: 0, 1 and 2 are flat 2D, side-by-side and top-bottom. 3, 4 and 5 are the same
    /// three on a dome mesh. 6 to 8 are half-sphere variants. 9, 10 and 11 are curved 2D,
    /// side-by-side and top-bottom. 12 is custom from SceneParameter. Awake and DelayedStartVideo
    /// only produce 0 to 5 and 9 to 12.
    /// </summary>
    void                    updatePlayerMode()
    {
        // These defaults stand for any mode number outside 0 to 12, where no case matches.
        mLeftScreen = mSysView2D;
        mRightScreen = mSysView2D;

        Debug.Log("player mode is " + mPlayerMode);
        switch (mPlayerMode)
        {
            case 0:
                mLeftScreen = mSysView2D;
                mRightScreen = mSysView2D;
                mStereoCamera.SetActive(false);
                mViewMode = 0;
                break;
            case 1:
                mLeftScreen = mSysView3DA;
                mRightScreen = mSysView3DB;
                // Without GvrMain a separate stereo rig is used. Each eye camera culls to its own
                // eye layer plus UI and clears only depth. Both cameras are found by name, so
                // objects named LeftEye and RightEye must exist.
                if (!PlayerOSD.VDGlobals.IsCardbordDevice)
                {
                    mStereoCamera.SetActive(true);
                    Camera c1 = GameObject.Find("LeftEye").GetComponent<Camera>();
                    // Each layer index becomes one bit. If LeftEyeLayer were layer 8, with UI at
                    // its default layer 5, the mask would be 256 | 32 = 288.
                    c1.cullingMask = (1 << LayerMask.NameToLayer("LeftEyeLayer") | 1 << LayerMask.NameToLayer("UI"));
                    c1.clearFlags = CameraClearFlags.Depth;
                    Camera c2 = GameObject.Find("RightEye").GetComponent<Camera>();
                    c2.cullingMask = (1 << LayerMask.NameToLayer("RightEyeLayer") | 1 << LayerMask.NameToLayer("UI"));
                    c2.clearFlags = CameraClearFlags.Depth;
                }
                mLeftScreen.GetComponent<Renderer>().material.shader = mLeftShader;
                mRightScreen.GetComponent<Renderer>().material.shader = mRightShader;
                mViewMode = 0;
                break;
            case 2:
                mLeftScreen = mSysView3DA;
                mRightScreen = mSysView3DB;
                if (!PlayerOSD.VDGlobals.IsCardbordDevice)
                {
                    mStereoCamera.SetActive(true);
                    Camera c1 = GameObject.Find("LeftEye").GetComponent<Camera>();
                    c1.cullingMask = (1 << LayerMask.NameToLayer("LeftEyeLayer") | 1 << LayerMask.NameToLayer("UI"));
                    c1.clearFlags = CameraClearFlags.Depth;
                    Camera c2 = GameObject.Find("RightEye").GetComponent<Camera>();
                    c2.cullingMask = (1 << LayerMask.NameToLayer("RightEyeLayer") | 1 << LayerMask.NameToLayer("UI"));
                    c2.clearFlags = CameraClearFlags.Depth;
                }
                mLeftScreen.GetComponent<Renderer>().material.shader = mBottomShader;
                mRightScreen.GetComponent<Renderer>().material.shader = mTopShader;
                mViewMode = 0;
                break;
            case 3:
                Debug.Log("PlayerVR");
                // The third argument uses the scale that mode 12 computes as degree/360, so 1.0
                // here matches a 360 degree value there. Mode 8 passes 0.5, which matches 180.
                mDomeProj = new DomeProjection(32, 32, 1.0f, 1);
                Mesh Domemesh = new Mesh();
                Domemesh.name = "dome";
                // The projection's lists are untyped collections, so ToArray(Type) plus a cast
                // yields the typed arrays Mesh needs. Vertices are assigned before triangles
                // because Unity rejects triangle indices beyond the current vertex count.
                Domemesh.vertices = (Vector3[])mDomeProj.mVertices.ToArray(typeof(Vector3));
                Domemesh.triangles = (int[])mDomeProj.mTriangles.ToArray(typeof(int));
                Domemesh.uv = (Vector2[])mDomeProj.mUV.ToArray(typeof(Vector2));

                mLeftScreen = mSysView180VRA;
                mRightScreen = mSysView180VRB;

                // One mesh instance is shared by both eye objects, and the shader pair alone tells
                // the eyes apart.
                mLeftScreen.GetComponent<MeshFilter>().mesh = Domemesh;
                mRightScreen.GetComponent<MeshFilter>().mesh = Domemesh;
                break;
            case 4:
                mDomeProj = new DomeProjection(32, 32, 1.0f, 1);
                Mesh Domemesh1 = new Mesh();
                Domemesh1.name = "dome";
                Domemesh1.vertices = (Vector3[])mDomeProj.mVertices.ToArray(typeof(Vector3));
                Domemesh1.triangles = (int[])mDomeProj.mTriangles.ToArray(typeof(int));
                Domemesh1.uv = (Vector2[])mDomeProj.mUV.ToArray(typeof(Vector2));
                mLeftScreen = mSysView180VRA;
                mRightScreen = mSysView180VRB;

                mLeftScreen.GetComponent<MeshFilter>().mesh = Domemesh1;
                mRightScreen.GetComponent<MeshFilter>().mesh = Domemesh1;
                mLeftScreen.GetComponent<Renderer>().material.shader = mLeftShader;
                mRightScreen.GetComponent<Renderer>().material.shader = mRightShader;
                mViewMode = 4;
                break;
            case 5:
                mDomeProj = new DomeProjection(32, 32, 1.0f, 1);
                Mesh Domemesh2 = new Mesh();
                Domemesh2.name = "dome";
                Domemesh2.vertices = (Vector3[])mDomeProj.mVertices.ToArray(typeof(Vector3));
                Domemesh2.triangles = (int[])mDomeProj.mTriangles.ToArray(typeof(int));
                Domemesh2.uv = (Vector2[])mDomeProj.mUV.ToArray(typeof(Vector2));
                mLeftScreen = mSysView180VRA;
                mRightScreen = mSysView180VRB;

                mLeftScreen.GetComponent<MeshFilter>().mesh = Domemesh2;
                mRightScreen.GetComponent<MeshFilter>().mesh = Domemesh2;
                mLeftScreen.GetComponent<Renderer>().material.shader = mBottomShader;
                mRightScreen.GetComponent<Renderer>().material.shader = mTopShader;
                mViewMode = 4;
                break;
            case 6:
                Debug.Log("PlayerHalfVR xxxx");
                mLeftScreen = mSysView360VR;
                mRightScreen = mSysView360VR;
                // Renderer.material gives each renderer its own material instance. A scale of
                // (2,1) makes u run from 0 to 2, which repeats the picture horizontally because
                // the texture's wrap mode is Repeat.
                mLeftScreen.GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(2, 1));
                mRightScreen.GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(2, 1));
                // Transform.Rotate adds to the current rotation, so entering this mode twice
                // leaves the object turned 180 degrees in total.
                mLeftScreen.transform.Rotate(new Vector3(0, 90, 0));
                mViewMode = 4;
                break;
            case 7:
                Debug.Log("halfedlrvr");
                // Modes 7 and 8 keep whatever dome was built last. After a mode 3 to 5 call, mode
                // 8 therefore uses the 1.0 dome rather than building its own 0.5 one.
                if(mDomeProj == null)
                {
                    mDomeProj = new DomeProjection(32, 32, 1.0f, 1);
                }
                Mesh Domemesh3 = new Mesh();
                Domemesh3.name = "dome";
                Domemesh3.vertices = (Vector3[])mDomeProj.mVertices.ToArray(typeof(Vector3));
                Domemesh3.triangles = (int[])mDomeProj.mTriangles.ToArray(typeof(int));
                Domemesh3.uv = (Vector2[])mDomeProj.mUV.ToArray(typeof(Vector2));
                mLeftScreen = mSysView180VRA;
                mRightScreen = mSysView180VRB;
                mLeftScreen.GetComponent<MeshFilter>().mesh = Domemesh3;
                mRightScreen.GetComponent<MeshFilter>().mesh = Domemesh3;
                mLeftScreen.GetComponent<Renderer>().material.shader = mLeftShader;
                mRightScreen.GetComponent<Renderer>().material.shader = mRightShader;
                mLeftScreen.GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(2, 1));
                mRightScreen.GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(2, 1));
                mLeftScreen.transform.Rotate(new Vector3(0, 90, 0));
                mRightScreen.transform.Rotate(new Vector3(0, 90, 0));
                mViewMode = 4;
                break;
            case 8:
                Debug.Log("halfedlrvr DUDVR");
                if(mDomeProj==null)
                {
                    mDomeProj = new DomeProjection(32, 32, 0.5f, 1);
                }
                // This dereferences m_VideoTexture, so mode 8 relies on DelayedStartVideo having
                // created the texture.
                m_VideoTexture.wrapMode = TextureWrapMode.Repeat;
                Mesh Domemesh4 = new Mesh();
                Domemesh4.name = "dome";
                Domemesh4.vertices = (Vector3[])mDomeProj.mVertices.ToArray(typeof(Vector3));
                Domemesh4.triangles = (int[])mDomeProj.mTriangles.ToArray(typeof(int));
                Domemesh4.uv = (Vector2[])mDomeProj.mUV.ToArray(typeof(Vector2));
                mLeftScreen = mSysView180VRA;
                mRightScreen = mSysView180VRB;

                mLeftScreen.GetComponent<MeshFilter>().mesh = Domemesh4;
                mRightScreen.GetComponent<MeshFilter>().mesh = Domemesh4;
                mLeftScreen.GetComponent<Renderer>().material.shader = mBottomShader;
                mRightScreen.GetComponent<Renderer>().material.shader = mTopShader;
                // Both domes are turned half a turn about Y. Like the other Rotate calls, the turn
                // accumulates across repeated calls.
                mLeftScreen.transform.Rotate(new Vector3(0, 180, 0));
                mRightScreen.transform.Rotate(new Vector3(0, 180, 0));
                mViewMode = 4;
                break;
            case 9:
                Debug.Log("Player_CurvedScreen2D");
                mLeftScreen = mCurveView2D;
                mRightScreen = mCurveView2D;
                mViewMode = 0;
                break;
            case 10:
                Debug.Log("Player_CurvedScreen2D");
                mLeftScreen = mCurveView2DA;
                mRightScreen = mCurveView2DB;
                mLeftScreen.GetComponent<Renderer>().material.shader = mLeftShader;
                mRightScreen.GetComponent<Renderer>().material.shader = mRightShader;
                mViewMode = 0;
                break;
            case 11:
                Debug.Log("Player_CurvedScreen2D");
                mLeftScreen = mCurveView2DA;
                mRightScreen = mCurveView2DB;
                mLeftScreen.GetComponent<Renderer>().material.shader = mBottomShader;
                mRightScreen.GetComponent<Renderer>().material.shader = mTopShader;
                mViewMode = 0;
                break;
            case 12:
                // The dome branch derives the mesh span from the degree text: "180" gives 0.5 and
                // "270" gives 0.75. float.Parse uses the current culture and throws on text that
                // is not a number.
                if (SceneParameter.m_projection_type == SceneParameter.eProjectionType.dome)
                {
                    Debug.Log("PlayerCustomDegree"+SceneParameter.m_video_degree);
                    // The 2D dome branch leaves mViewMode at its previous value, which is 0 on the
                    // first call.
                    if (SceneParameter.m_video_3d_type == SceneParameter.e3dType.non3d)
                    {
                        float domeAngle = float.Parse(SceneParameter.m_video_degree)/360;
                        Debug.Log("custom non " + domeAngle);
                        mDomeProj = new DomeProjection(32, 32, domeAngle, 1);
                        Mesh Domemesh5 = new Mesh();
                        Domemesh5.name = "dome";
                        Domemesh5.vertices = (Vector3[])mDomeProj.mVertices.ToArray(typeof(Vector3));
                        Domemesh5.triangles = (int[])mDomeProj.mTriangles.ToArray(typeof(int));
                        Domemesh5.uv = (Vector2[])mDomeProj.mUV.ToArray(typeof(Vector2));
                        mLeftScreen = mSysView180VRA;
                        mRightScreen = mSysView180VRB;

                        mLeftScreen.GetComponent<MeshFilter>().mesh = Domemesh5;
                        mRightScreen.GetComponent<MeshFilter>().mesh = Domemesh5;
                    }
                    else if (SceneParameter.m_video_3d_type == SceneParameter.e3dType.sbs)
                    {
                        float domeAngle = float.Parse(SceneParameter.m_video_degree)/360;
                        Debug.Log("custom sbs " + domeAngle);
                        mDomeProj = new DomeProjection(32, 32, domeAngle, 1);
                        Mesh Domemesh5 = new Mesh();
                        Domemesh5.name = "dome";
                        Domemesh5.vertices = (Vector3[])mDomeProj.mVertices.ToArray(typeof(Vector3));
                        Domemesh5.triangles = (int[])mDomeProj.mTriangles.ToArray(typeof(int));
                        Domemesh5.uv = (Vector2[])mDomeProj.mUV.ToArray(typeof(Vector2));
                        mLeftScreen = mSysView180VRA;
                        mRightScreen = mSysView180VRB;

                        mLeftScreen.GetComponent<MeshFilter>().mesh = Domemesh5;
                        mRightScreen.GetComponent<MeshFilter>().mesh = Domemesh5;
                        mLeftScreen.GetComponent<Renderer>().material.shader = mLeftShader;
                        mRightScreen.GetComponent<Renderer>().material.shader = mRightShader;
                        mViewMode = 4;
                    }
                    else if (SceneParameter.m_video_3d_type == SceneParameter.e3dType.tb)
                    {
                        float domeAngle = float.Parse(SceneParameter.m_video_degree)/360;
                        Debug.Log("custom tb " + domeAngle);
                        mDomeProj = new DomeProjection(32, 32, domeAngle, 1);
                        Mesh Domemesh5 = new Mesh();
                        Domemesh5.name = "dome";
                        Domemesh5.vertices = (Vector3[])mDomeProj.mVertices.ToArray(typeof(Vector3));
                        Domemesh5.triangles = (int[])mDomeProj.mTriangles.ToArray(typeof(int));
                        Domemesh5.uv = (Vector2[])mDomeProj.mUV.ToArray(typeof(Vector2));
                        mLeftScreen = mSysView180VRA;
                        mRightScreen = mSysView180VRB;

                        mLeftScreen.GetComponent<MeshFilter>().mesh = Domemesh5;
                        mRightScreen.GetComponent<MeshFilter>().mesh = Domemesh5;
                        mLeftScreen.GetComponent<Renderer>().material.shader = mBottomShader;
                        mRightScreen.GetComponent<Renderer>().material.shader = mTopShader;
                        mViewMode = 4;
                    }
                    else
                    {
                        Debug.Log("non select");
                    }
                }
                else
                {
                    // The full-dome branches always build a 64×64 mesh with a fixed 180 argument.
                    // domeAngle only reaches the log here. Both objects are tilted 90 degrees
                    // about X.
                    Debug.Log("PlayerCustomDegree"+SceneParameter.m_video_degree);
                    if (SceneParameter.m_video_3d_type == SceneParameter.e3dType.non3d)
                    {
                        float domeAngle = float.Parse(SceneParameter.m_video_degree)/360;
                        Debug.Log("custom non " + domeAngle);
                        FullDomeProjection fulldomeproj = new FullDomeProjection(64, 64, 180);
                        Mesh Domemesh5 = new Mesh();
                        Domemesh5.name = "dome";
                        Domemesh5.vertices = (Vector3[])fulldomeproj.mVertices.ToArray(typeof(Vector3));
                        Domemesh5.triangles = (int[])fulldomeproj.mTriangles.ToArray(typeof(int));
                        Domemesh5.uv = (Vector2[])fulldomeproj.mUV.ToArray(typeof(Vector2));
                        mLeftScreen = mSysView180VRA;
                        mRightScreen = mSysView180VRB;

                        mLeftScreen.GetComponent<MeshFilter>().mesh = Domemesh5;
                        mRightScreen.GetComponent<MeshFilter>().mesh = Domemesh5;
                        mLeftScreen.transform.Rotate(new Vector3(90, 0, 0));
                        mRightScreen.transform.Rotate(new Vector3(90, 0, 0));
                    }
                    else if (SceneParameter.m_video_3d_type == SceneParameter.e3dType.sbs)
                    {
                        float domeAngle = float.Parse(SceneParameter.m_video_degree)/360;
                        Debug.Log("custom sbs " + domeAngle);
                        FullDomeProjection fulldomeproj = new FullDomeProjection(64, 64, 180);
                        Mesh Domemesh5 = new Mesh();
                        Domemesh5.name = "dome";
                        Domemesh5.vertices = (Vector3[])fulldomeproj.mVertices.ToArray(typeof(Vector3));
                        Domemesh5.triangles = (int[])fulldomeproj.mTriangles.ToArray(typeof(int));
                        Domemesh5.uv = (Vector2[])fulldomeproj.mUV.ToArray(typeof(Vector2));
                        mLeftScreen = mSysView180VRA;
                        mRightScreen = mSysView180VRB;

                        mLeftScreen.GetComponent<MeshFilter>().mesh = Domemesh5;
                        mRightScreen.GetComponent<MeshFilter>().mesh = Domemesh5;
                        mLeftScreen.GetComponent<Renderer>().material.shader = mLeftShader;
                        mRightScreen.GetComponent<Renderer>().material.shader = mRightShader;
                        mLeftScreen.transform.Rotate(new Vector3(90, 0, 0));
                        mRightScreen.transform.Rotate(new Vector3(90, 0, 0));
                        mViewMode = 4;
                    }
                    else if (SceneParameter.m_video_3d_type == SceneParameter.e3dType.tb)
                    {
                        float domeAngle = float.Parse(SceneParameter.m_video_degree)/360;
                        Debug.Log("custom tb " + domeAngle);
                        FullDomeProjection fulldomeproj = new FullDomeProjection(64, 64, 180);
                        Mesh Domemesh5 = new Mesh();
                        Domemesh5.name = "dome";
                        Domemesh5.vertices = (Vector3[])fulldomeproj.mVertices.ToArray(typeof(Vector3));
                        Domemesh5.triangles = (int[])fulldomeproj.mTriangles.ToArray(typeof(int));
                        Domemesh5.uv = (Vector2[])fulldomeproj.mUV.ToArray(typeof(Vector2));
                        mLeftScreen = mSysView180VRA;
                        mRightScreen = mSysView180VRB;

                        mLeftScreen.GetComponent<MeshFilter>().mesh = Domemesh5;
                        mRightScreen.GetComponent<MeshFilter>().mesh = Domemesh5;
                        mLeftScreen.GetComponent<Renderer>().material.shader = mBottomShader;
                        mRightScreen.GetComponent<Renderer>().material.shader = mTopShader;
                        mLeftScreen.transform.Rotate(new Vector3(90, 0, 0));
                        mRightScreen.transform.Rotate(new Vector3(90, 0, 0));
                        mViewMode = 4;
                    }
                    else
                    {
                        Debug.Log("non select");
                    }
                }
                
                break;

        }

        // Toggled after the switch, so objects from a previous mode are hidden. Modes 3, 4, 5, 7,
        // 8 and 12 share the 180VRA and 180VRB pair.
        mSysView2D.SetActive((mPlayerMode == 0));
        mSysView3DA.SetActive((mPlayerMode == 1) || (mPlayerMode == 2));
        mSysView3DB.SetActive((mPlayerMode == 1) || (mPlayerMode == 2));
        mSysView360VR.SetActive((mPlayerMode == 6));
        mCurveView2D.SetActive((mPlayerMode == 9));
        mCurveView2DA.SetActive((mPlayerMode == 10)||(mPlayerMode == 11));
        mCurveView2DB.SetActive((mPlayerMode == 10)||(mPlayerMode == 11));
        mSysView180VRA.SetActive((mPlayerMode == 7)||(mPlayerMode == 8)|| (mPlayerMode == 12)||(mPlayerMode == 4)|| (mPlayerMode == 5)|| (mPlayerMode == 3));
        mSysView180VRB.SetActive((mPlayerMode == 7)||(mPlayerMode == 8)|| (mPlayerMode == 12)||(mPlayerMode == 4)|| (mPlayerMode == 5)|| (mPlayerMode == 3));

        // Only flat and curved screen modes (0, 1, 2, 9, 10, 11) show the backdrop chosen in
        // Awake. Every other mode forces the theater off and the default skybox.
        bool bscreenSelect = (mPlayerMode == 0) || (mPlayerMode == 1) || (mPlayerMode == 2) ||
        (mPlayerMode == 9) || (mPlayerMode == 10) || (mPlayerMode == 11);

        if (bscreenSelect)
        { 
            switch (m_PlaySceneType)
            {
                case PLAY_SCENE_TYPE.PLAY_SCENE_NONE:
                    mHomeTheater.SetActive(false);
                    RenderSettings.skybox = m_DefaultSkybox;
                    break;
                case PLAY_SCENE_TYPE.PLAY_SCENE_DEFAULT:
                    mHomeTheater.SetActive(false);
                    RenderSettings.skybox = m_DefaultSkybox;
                    break;
                case PLAY_SCENE_TYPE.PLAY_SCENE_THEATER:
                    mHomeTheater.SetActive(true);
                    RenderSettings.skybox = null;
                    break;
                case PLAY_SCENE_TYPE.PLAY_SCNE_GRASS:
                    mHomeTheater.SetActive(false);
                    RenderSettings.skybox = m_GrassSkybox;
                    break;
                default:
                    mHomeTheater.SetActive(false);
                    RenderSettings.skybox = m_DefaultSkybox;
                    break;
            }
        }
        else
        {
            mHomeTheater.SetActive(false);
            RenderSettings.skybox = m_DefaultSkybox;
        }

        // Before OpenVideoPlay the Java object is still null, so the view mode is sent later by
        // OpenVideoPlay itself.
        if (mOblevanPlayer != null)
        {
            mOblevanPlayer.Call("SetViewMode", mViewMode);
        }

        // The texture is bound last, after every shader swap. When both references point to one
        // object, the same assignment is made twice.
        mLeftScreen.GetComponent<Renderer>().material.mainTexture = m_VideoTexture;
        mRightScreen.GetComponent<Renderer>().material.mainTexture = m_VideoTexture;
		Debug.Log("Player2D6");
    }


    /// <summary>
    /// Reads the first element with that tag anywhere in the document. If it is missing, the
    /// caller's value stays as it was and an error is logged, so a missing Fov leaves "75" in
    /// place.
    /// </summary>
    void GetValueFromXml(XmlDocument doc,string eleName, ref string value)
    {
        XmlNode node = doc.GetElementsByTagName(eleName).Item(0);
        if (node == null)
        {
            Debug.LogError(eleName + " is null");
        }
        else
        {
            value = node.InnerText;
        }

        Debug.Log(eleName + ":" + value);
    }

    /// <summary>
    /// Maps the XML viewer name to a GvrViewer type and a camera field of view. Most names give a
    /// narrower view for non-360 video, for example 60 instead of 75, and a few use one value for
    /// both. An unknown name keeps 75 and the default viewer type.
    /// </summary>
    void SetDeviceFromXml(XmlDocument doc)
    {
        string vrdevice = "BaoFengMoJing4s";
        float fieldview = 75;
        string type360 = "vr_non_360_video";
        GetValueFromXml(doc, "type360", ref type360);
        bool bNon360Video = false;

        if (type360 == "vr_non_360_video")
        {
            bNon360Video = true;
        }
        GetValueFromXml(doc, "vrdevice",ref vrdevice);
        if (vrdevice == "BaoFengMoJing4s")
        {
            if (bNon360Video)
            {
                fieldview = 60;
            }
            else
            {
                fieldview = 75;
            }
            m_viewerType = GvrProfile.ViewerTypes.BaofengMojing4s;
        }
        else if (vrdevice == "BaoFengMoJing4")
        {
            if (bNon360Video)
            {
                fieldview = 96;
            }
            else
            {
                fieldview = 102;
            }
            m_viewerType = GvrProfile.ViewerTypes.BaofengMojing4;
        }
        else if (vrdevice == "BaoFengMoJing3PA")
        {
            if (bNon360Video)
            {
                fieldview = 96;
            }
            else
            {
                fieldview = 102;
            }
            m_viewerType = GvrProfile.ViewerTypes.BaoFengMoJing3PA; 
        }
        else if (vrdevice == "BaoFengMoJing3PB")
        {
            if (bNon360Video)
            {
                fieldview = 60;
            }
            else
            {
                fieldview = 75;
            }
            m_viewerType = GvrProfile.ViewerTypes.BaoFengMoJing3PB; 
        }
        else if (vrdevice == "QianHuan2")
        {
            if (bNon360Video)
            {
                fieldview = 60;
            }
            else
            {
                fieldview = 75;
            }
            m_viewerType = GvrProfile.ViewerTypes.Shinecon2; 
        }
        else if (vrdevice == "XiaoZai4")
        {
            if (bNon360Video)
            {
                fieldview = 85;
            }
            else
            {
                fieldview = 90;
            }
            m_viewerType = GvrProfile.ViewerTypes.XiaozhaiZ4;
        }
        else if (vrdevice == "DaPengKanKan3")
        {
            if (bNon360Video)
            {
                fieldview = 96;
            }
            else
            {
                fieldview = 102;
            }
            m_viewerType = GvrProfile.ViewerTypes.DapengKankan; 
        }
        else if (vrdevice == "VrBox")
        {
        }
        else if (vrdevice == "YiShi")
        {
            if (bNon360Video)
            {
                fieldview = 96;
            }
            else
            {
                fieldview = 102;
            }
            m_viewerType = GvrProfile.ViewerTypes.AntVR;
        }
        else if(vrdevice == "CardboardJun2014") 
        {
            fieldview = 80;
            m_viewerType = GvrProfile.ViewerTypes.CardboardJun2014;
        }
        else if (vrdevice == "CardboardMay2015")
        {
            fieldview = 102;
            m_viewerType = GvrProfile.ViewerTypes.CardboardMay2015;
        }
        else if (vrdevice == "GoggleTechC1Glass")
        {
            fieldview = 80;
            m_viewerType = GvrProfile.ViewerTypes.GoggleTechC1Glass;
        }
        else if (vrdevice == "LingVR")
        {
            if (bNon360Video)
            {
                fieldview = 65;
            }
            else
            {
                fieldview = 80;
            }
            m_viewerType = GvrProfile.ViewerTypes.LingVR;
        }
        else if(vrdevice == "Custom")
        {
            m_isCustomViewer = true;
            GetValueFromXml(doc, "ViewportLeft",ref m_maxFOV_outer);

            GetValueFromXml(doc, "ViewportUp",ref m_maxFOV_upper);

            GetValueFromXml(doc, "ViewportRight" ,ref m_maxFOV_inner);

            GetValueFromXml(doc, "ViewportDown",ref m_maxFOV_lower);

            GetValueFromXml(doc, "GlassToGlass",ref m_lenses_separation);

            GetValueFromXml(doc, "GlassHeight",ref m_lenses_offset);

            GetValueFromXml(doc, "ScreenToGlass" ,ref m_lenses_screenDistance);

            GetValueFromXml(doc, "DistortionK1",ref m_distortion_Coef1);

            GetValueFromXml(doc, "DistortionK2",ref m_distortion_Coef2);
            string str_fov = "75";
            GetValueFromXml(doc, "Fov",ref str_fov);

            fieldview =Convert.ToSingle(str_fov, CultureInfo.InvariantCulture);
        }

        //set fieldview to camera
        Camera.main.fieldOfView = fieldview;
    }

    /// <summary>
    /// Runs before Start. It finds the OSD handler and the persistent scene object, resets the
    /// connection fields and detects GvrMain. Unless the editor test flag is set, it reads the XML
    /// to fix the device, play mode number and backdrop scene for DelayedStartVideo.
    /// </summary>
    private void Awake()
    {
        Debug.Log("awake!!!!");

        
        // The OSD canvas is looked up by name, and its PlayingHandler is needed later by
        // OpenVideoPlay.
        GameObject OSDControlObj = GameObject.Find("osdControlCanvas");
        if(OSDControlObj == null)
        {
            Debug.LogError("osdControlCanvas obj null");
        }

        PlayerOSD.OSDControlHandler OSDCtrlHdl = OSDControlObj.GetComponent<PlayerOSD.OSDControlHandler>();
        m_playingHandler = OSDCtrlHdl.m_PlayingCanvas.GetComponent<PlayerOSD.PlayingHandler>();

        // Optional object. When it is absent, PersisScript stays null and DelayedStartVideo keeps
        // the XML fileUrl.
        PersistantObject = GameObject.Find("PosterWallSceneMsg");
        if (PersistantObject != null)
        {
            PersisScript = PersistantObject.GetComponent<LocalPosterWall.SceneMsg>();
        }

        // Strings are cleared to empty and numbers set to -1, so real values come only from the
        // XML read in DelayedStartVideo or from the setters.
        fileUrl = playMode = qualityType = deviceRes = netMode = deviceName = deviceVersion =
                  clientName = deviceType = serverIp = subtitleCharset = string.Empty;
        quilityCode = tcpPort = vtxPort = decodeMode = -1;

        // The result goes into a global flag that updatePlayerMode checks to decide whether to
        // enable the separate stereo camera rig.
        GameObject obj = GameObject.Find("GvrMain");
        if (obj)
        {
            PlayerOSD.VDGlobals.IsCardbordDevice = true;
        }
        else
        {
            PlayerOSD.VDGlobals.IsCardbordDevice = false;
        }

        Debug.Log("VideoPlayer Awake");
        // In the editor test path this stays 0, which DelayedStartVideo turns into 9 when the
        // stored screen mode is 1.
        SceneParameter.CurPlayer = 0;
        string type360 = "vr_non_360_video";
        string scene = "vr_scene_theatre";

        // With the test flag set, the XML is skipped, so type360 and scene keep their defaults and
        // the theater backdrop is used.
        if (!LocalPosterWall.Globals.m_TestInEditor)
        {
            string type3d = "vr_2d";
            string vrprojection = "vr_projection_dome";
            string degree = "180";
            string NeedDistortionCorrection = "1";

            XmlDocument doc = new XmlDocument();
            // XmlDocument.Load throws if the file is absent or malformed, which stops Awake at
            // this point.
            doc.Load("/data/data/oblevan.me.phone.vr/files/OblevanVr.xml");

            // Besides the viewer type, this also sets the main camera's field of view.
            SetDeviceFromXml(doc);

            //close distortion correct
            GameObject gvrObj = GameObject.Find("GvrMain");
            if(gvrObj == null)
            {
                Debug.LogError("GvrMain obj is null");
            }
            else
            {
                // Only the exact text "0" turns distortion correction off. A missing element or
                // any other value leaves GvrViewer's setting unchanged.
                GetValueFromXml(doc, "needDistortionCorrection", ref NeedDistortionCorrection);
                if (NeedDistortionCorrection == "0")
                {
                    gvrObj.GetComponent<GvrViewer>().DistortionCorrection = GvrViewer.DistortionCorrectionMethod.None;
                }
            }            

            // type360 is read again here because SetDeviceFromXml kept its copy in a local.
            GetValueFromXml(doc, "type360", ref type360);

            GetValueFromXml(doc, "type3d", ref type3d);

            GetValueFromXml(doc, "vrprojection", ref vrprojection);

            GetValueFromXml(doc, "degree", ref degree);

            // GameObject.Find returns only active objects, so both CanvasReset and resetButton
            // must be active at this point for SetActive to be reachable.
            if (type360 != "vr_non_360_video")
            {
                GameObject obj1 = GameObject.Find("CanvasReset");
                obj1.SetActive(false);
            }
            else
            {
                GameObject obj1 = GameObject.Find("resetButton");
                obj1.SetActive(false);
            }

            // Any other projection text leaves SceneParameter.m_projection_type at whatever value
            // it already held.
            if(vrprojection == "vr_projection_dome")
            {
                SceneParameter.m_projection_type = SceneParameter.eProjectionType.dome;
            }
            else if(vrprojection == "vr_projection_fulldome")
            {
                SceneParameter.m_projection_type = SceneParameter.eProjectionType.fulldome;
            }

            // non_360 with 2d, sbs or tb gives 0, 1 or 2. 360 gives 3, 4 or 5. Custom gives 12 and
            // copies the degree and 3D type. Any other combination keeps 0. DelayedStartVideo may
            // later turn 0, 1 or 2 into 9, 10 or 11.
            if (type360 == "vr_non_360_video" && type3d == "vr_2d")
            {
                SceneParameter.CurPlayer = 0;
            }
            else if (type360 == "vr_non_360_video" && type3d == "vr_sbs_3d")
            {
                SceneParameter.CurPlayer = 1;
            }
            else if (type360 == "vr_non_360_video" && type3d == "vr_tb_3d")
            {
                SceneParameter.CurPlayer = 2;
            }
            else if (type360 == "vr_360_video" && type3d == "vr_2d")
            {
                SceneParameter.CurPlayer = 3;
            }
            else if (type360 == "vr_360_video" && type3d == "vr_sbs_3d")
            {
                SceneParameter.CurPlayer = 4;
            }
            else if (type360 == "vr_360_video" && type3d == "vr_tb_3d")
            {
                SceneParameter.CurPlayer = 5;
            }
            else if (type360 == "vr_custom_video")
            {
                SceneParameter.CurPlayer = 12;
                SceneParameter.m_video_degree = degree;
                //type3d 2d,sbs3d,tb3d
                if (type3d == "vr_2d")
                {
                    SceneParameter.m_video_3d_type = SceneParameter.e3dType.non3d;
                }
                else if (type3d == "vr_sbs_3d")
                {
                    SceneParameter.m_video_3d_type = SceneParameter.e3dType.sbs;
                }
                else if (type3d == "vr_tb_3d")
                {
                    SceneParameter.m_video_3d_type = SceneParameter.e3dType.tb;
                }
            }
            


            // The scene element is read directly through Item(0), without GetValueFromXml's
            // fallback, and only for non-360 content.
            if (type360 == "vr_non_360_video")
            {
                scene = doc.GetElementsByTagName("scene").Item(0).InnerText;
                Debug.Log(scene);
            }

        }//!LocalPosterWall.Globals.m_TestInEditor


        // An unrecognised scene name changes nothing here and leaves m_PlaySceneType at its zero
        // value, NONE, which updatePlayerMode treats as the default skybox.
        if (type360 == "vr_non_360_video")
        {
            if (scene == "vr_scene_theatre")
            {
                mHomeTheater.SetActive(true);
                RenderSettings.skybox = null;
                m_PlaySceneType = PLAY_SCENE_TYPE.PLAY_SCENE_THEATER;
            }
            else if (scene == "vr_scene_sky")
            {
                mHomeTheater.SetActive(false);
                RenderSettings.skybox = m_GrassSkybox;
                m_PlaySceneType = PLAY_SCENE_TYPE.PLAY_SCNE_GRASS;
            }
            else if (scene == "vr_scene_void")
            {
                mHomeTheater.SetActive(false);
                RenderSettings.skybox = m_DefaultSkybox;
                m_PlaySceneType = PLAY_SCENE_TYPE.PLAY_SCENE_DEFAULT;
            }
        }
        else
        {
            mHomeTheater.SetActive(false);
            RenderSettings.skybox = m_DefaultSkybox;
            m_PlaySceneType = PLAY_SCENE_TYPE.PLAY_SCENE_NONE;
        }

        Debug.Log("awake end !!!!");

    }

    //Delay video start 1 frame
    IEnumerator DelayedStartVideo()
    {
        // Yielding null resumes the coroutine in the next frame, after every object's Awake and
        // Start have run.
        yield return null;
        Debug.Log("IEnumerator DelayedStartVideo Mediasurface DelayedStartVideo");
        if (!LocalPosterWall.Globals.m_TestInEditor)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load("/data/data/oblevan.me.phone.vr/files/OblevanVr.xml");
            // The XML fileUrl is the base value, and a non-empty fileUrl on the persistent
            // SceneMsg replaces it.
            fileUrl = doc.GetElementsByTagName("fileUrl").Item(0).InnerText;
            if (PersisScript != null && !string.IsNullOrEmpty(PersisScript.fileUrl))
            {
                fileUrl = PersisScript.fileUrl;
            }
            // Every element below is read by direct index and must exist. The ports, quality code
            // and decode mode must also be integer text, or Convert.ToInt32 throws.
            playMode = doc.GetElementsByTagName("playMode").Item(0).InnerText;
            subtitleCharset = doc.GetElementsByTagName("subTitleCharset").Item(0).InnerText;
            serverIp = doc.GetElementsByTagName("serverIp").Item(0).InnerText;
            tcpPort = Convert.ToInt32(doc.GetElementsByTagName("tcpPort").Item(0).InnerText);
            vtxPort = Convert.ToInt32(doc.GetElementsByTagName("vtxPort").Item(0).InnerText);
            qualityType = doc.GetElementsByTagName("qualityType").Item(0).InnerText;
            quilityCode = Convert.ToInt32(doc.GetElementsByTagName("qualityCode").Item(0).InnerText);
            deviceRes = doc.GetElementsByTagName("deviceRes").Item(0).InnerText;
            netMode = doc.GetElementsByTagName("netMode").Item(0).InnerText;
            deviceName = doc.GetElementsByTagName("deviceName").Item(0).InnerText;
            deviceVersion = doc.GetElementsByTagName("deviceVersion").Item(0).InnerText;
            clientName = doc.GetElementsByTagName("clientName").Item(0).InnerText;
            deviceType = doc.GetElementsByTagName("deviceType").Item(0).InnerText;
            decodeMode = Convert.ToInt32(doc.GetElementsByTagName("decodeMode").Item(0).InnerText);

            string fontFileName = doc.GetElementsByTagName("fontFileName").Item(0).InnerText;
            string fontFilePath = doc.GetElementsByTagName("fontFilePath").Item(0).InnerText;
            string logFilePath = doc.GetElementsByTagName("logFilePath").Item(0).InnerText;
            string PlcoreRuntimePath = doc.GetElementsByTagName("PlcoreRuntimePath").Item(0).InnerText;
            string bdLibPath = doc.GetElementsByTagName("bdLibPath").Item(0).InnerText;

            AndroidJavaClass jc1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = jc1.GetStatic<AndroidJavaObject>("currentActivity");
            Debug.Log(fileUrl);
            Debug.Log(playMode);
            Debug.Log(qualityType);
            Debug.Log(deviceRes);
            Debug.Log(netMode);
            Debug.Log(deviceName);
            Debug.Log(deviceVersion);
            Debug.Log(clientName);
            Debug.Log(deviceType);
            Debug.Log(serverIp);
            Debug.Log(subtitleCharset);
            Debug.Log(quilityCode);
            Debug.Log(tcpPort);
            Debug.Log(vtxPort);
            Debug.Log(decodeMode);
            Debug.Log(fontFileName);
            Debug.Log(fontFilePath);
            Debug.Log(logFilePath);
            Debug.Log(PlcoreRuntimePath);
            Debug.Log(bdLibPath);

            string persistentPath = Application.persistentDataPath;
            Debug.Log(persistentPath);
            AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");
            AndroidJavaClass jcOblevanPlayer = new AndroidJavaClass("org/selvetia/player/OblevanPlayer");
            // runOnUiThread queues the core initialisation on the Android UI thread and returns at
            // once. The one-second wait further down is the only delay between this and the first
            // media query.
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                Debug.Log("call ntInitPlayerCoreEx start");
                jcOblevanPlayer.CallStatic("ntInitPlayerCoreEx",
                    context,
                    fontFileName,
                    fontFilePath,
                    logFilePath,
                    PlcoreRuntimePath,
                    bdLibPath);
                Debug.Log("call ntInitPlayerCoreEx end");
            }));
			Debug.Log ("view set!!!!");

            //init ViewerProfile
            if (m_isCustomViewer)
            {
                // The three lens distances are scaled by 0.001, so with the defaults the profile
                // holds 0.064, 0.035 and 0.039. The alignment slot always gets 1.0.
                Debug.Log("Is custom viewer");
                //for custom the order must be outer, upper, inner, lower, lens_separation, lens_offset, lens_screenDistance,lens_alignment, distortion_Coef1, distortion_Coef2
                float[] profile = { System.Convert.ToSingle(m_maxFOV_outer, CultureInfo.InvariantCulture),
                                    System.Convert.ToSingle(m_maxFOV_upper, CultureInfo.InvariantCulture),
                                    System.Convert.ToSingle(m_maxFOV_inner, CultureInfo.InvariantCulture),
                                    System.Convert.ToSingle(m_maxFOV_lower, CultureInfo.InvariantCulture),
                                    System.Convert.ToSingle(m_lenses_separation, CultureInfo.InvariantCulture) * 0.001f,
                                    System.Convert.ToSingle(m_lenses_offset, CultureInfo.InvariantCulture) * 0.001f,
                                    System.Convert.ToSingle(m_lenses_screenDistance, CultureInfo.InvariantCulture) * 0.001f,
                                    System.Convert.ToSingle(m_lenses_alignment, CultureInfo.InvariantCulture),
                                    System.Convert.ToSingle(m_distortion_Coef1, CultureInfo.InvariantCulture),
                                    System.Convert.ToSingle(m_distortion_Coef2, CultureInfo.InvariantCulture)
                };

                
                GvrViewer.Instance.SetCustomDevices(profile);
            }
            else
            {
                // Named viewers get only their type here. Their field of view was already set on
                // the main camera in Awake.
                GvrViewer.Instance.ViewerType = m_viewerType;
            }

        }// !LocalPosterWall.Globals.m_TestInEditor

        // WaitForSeconds uses scaled game time, so this pause stretches if Time.timeScale is
        // lowered.
        yield return new WaitForSeconds(1.0f);


        // This first call creates the shared Java object that OpenVideoPlay reuses. The reply is
        // split on commas and its first two fields are taken as width and height, so "3840,1920"
        // gives 3840 and 1920. Fewer than two fields, or text that is not a number, throws.
        string strMedia = GetOblevanPlayerObject().Call<string>("GetMeidaInfo", fileUrl);
        string[] strArray = strMedia.Split(',');

        int videoWidth = Convert.ToInt32(strArray[0]);
        int videoHeight = Convert.ToInt32(strArray[1]);
        Debug.Log("GetMeidaInfo:video width" + videoWidth);
        Debug.Log("GetMeidaInfo:video height" + videoHeight);
        
        Debug.Log("curplayer "+SceneParameter.CurPlayer);
        int SurfaceW;
        int SurfaceH;
        int TextureW;
        int TextureH;
        // Flat 2D (0) and any mode number not listed use a fixed 1280×720 surface. Every other
        // listed mode matches the source video size. The curved modes 9 to 11 do not occur yet,
        // because that conversion happens below.
        switch (SceneParameter.CurPlayer)
        {
            case 0:
                SurfaceW = 1280;
                SurfaceH = 720;
                TextureW = 1280;
                TextureH = 720;
                break;
            case 1:
                SurfaceW = videoWidth;
                SurfaceH = videoHeight;
                TextureW = videoWidth;
                TextureH = videoHeight;
                break;
            case 2:
                SurfaceW = videoWidth;
                SurfaceH = videoHeight;
                TextureW = videoWidth;
                TextureH = videoHeight;
                break;
            case 12:
                Debug.Log("custom Degree!!!");
                SurfaceW = videoWidth;
                SurfaceH = videoHeight;
                TextureW = videoWidth;
                TextureH = videoHeight;
                break;
            case 4:
                SurfaceW = videoWidth;
                SurfaceH = videoHeight;
                TextureW = videoWidth;
                TextureH = videoHeight;
                break;
            case 5:
                SurfaceW = videoWidth;
                SurfaceH = videoHeight;
                TextureW = videoWidth;
                TextureH = videoHeight;
                break;
            case 3:
                SurfaceW = videoWidth;
                SurfaceH = videoHeight;
                TextureW = videoWidth;
                TextureH = videoHeight;
                break;
            default:
                SurfaceW = 1280;
                SurfaceH = 720;
                TextureW = 1280;
                TextureH = 720;
                break;
        }
        // The surface is sized before eventBase is set, and the Initialize event is sent only
        // after setPlayerMode has bound the texture.
        OVR_Media_Surface_Init(SurfaceW, SurfaceH);
        eventBase = 11;

        mediaRenderer = mSysView2D.GetComponent<Renderer>();
        if (mediaRenderer.material == null || mediaRenderer.material.mainTexture == null)
            UnityEngine.Debug.LogError("Can't GetNativeTexturePtr() for movie surface");
        m_SurfaceWidth = TextureW;
        m_SurfaceHeight = TextureH;
        // A single-level RGBA32 texture is used. Repeat wrapping lets the (2,1) texture scale in
        // modes 6 and 7 wrap around instead of clamping at the edge.
        m_VideoTexture = new Texture2D(m_SurfaceWidth, m_SurfaceHeight, TextureFormat.RGBA32, false);
        m_VideoTexture.filterMode = FilterMode.Bilinear;
        m_VideoTexture.wrapMode = TextureWrapMode.Repeat;

        Debug.Log("TEST xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx");

        // The key defaults to 1. A stored 1 shows the plane sprite and converts flat modes to
        // curved ones below, while 0 shows the curved sprite. Writing the value back ensures the
        // key exists.
        int screenMode = PlayerPrefs.GetInt("screenmodecurve", 1);
        Debug.Log("screen mode is " + screenMode);

        if(screenMode == 0)
        {
            m_SceenSwitchImage.overrideSprite = Resources.Load<Sprite>("OSDDynamic/curverd_scene");
        }
        else
        {
            m_SceenSwitchImage.overrideSprite = Resources.Load<Sprite>("OSDDynamic/plane_scene");
        }

        PlayerPrefs.SetInt("screenmodecurve", screenMode);

        // With screen mode 1, 0 becomes 9, 1 becomes 10 and 2 becomes 11. Dome and custom modes
        // are left unchanged.
        switch (SceneParameter.CurPlayer)
        {
            case 0:
                if (screenMode == 1)
                {
                    SceneParameter.CurPlayer = 9;
                }
                break;
            case 1:
                if (screenMode == 1)
                {
                    SceneParameter.CurPlayer = 10;
                }
                break;
            case 2:
                if (screenMode == 1)
                {
                    SceneParameter.CurPlayer = 11;
                }
                break;
            default:
                break;
        }
        // This must follow texture creation because updatePlayerMode binds m_VideoTexture.
        // mOblevanPlayer is still null here, so the view mode is sent from OpenVideoPlay instead.
        setPlayerMode(SceneParameter.CurPlayer);

        IssuePluginEvent(MediaSurfaceEventType.Initialize);

        OpenVideoPlay();

    }

    void OpenVideoPlay()
    {
        // The plugin receives the texture's native pointer and returns the surface pointer that
        // the Java player will render into.
        IntPtr nativeTex = OVR_Media_Surface(m_VideoTexture.GetNativeTexturePtr(), m_SurfaceWidth, m_SurfaceHeight);

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        mOblevanPlayer = GetOblevanPlayerObject();         //initial player object
        mOblevanPlayer.Call("setObjectName", "VideoPlayer");
        mOblevanPlayer.Call("setPlayConfig", playMode, fileUrl, qualityType, deviceRes, quilityCode, netMode,
                deviceName, deviceVersion, clientName, deviceType);  //set play config
        mOblevanPlayer.Call("setServerInfo", serverIp, tcpPort, vtxPort);//set server information
        string subtitle = "Chinese(Simple)";
        mOblevanPlayer.Call("setPlayCoreTrackInfo", subtitle, subtitle, subtitleCharset);
        mOblevanPlayer.Call("setConfig", activity);        //set OpenVideoPlay config

        // The surface pointer is passed as an object reference through a jvalue, with a JNI
        // signature that declares an android.view.Surface argument and a void return.
        IntPtr setSurfaceID = AndroidJNI.GetMethodID(mOblevanPlayer.GetRawClass(), "setSurface", "(Landroid/view/Surface;)V");
        jvalue[] surfaceParams = new jvalue[1];
        surfaceParams[0] = new jvalue();
        surfaceParams[0].l = nativeTex;
        AndroidJNI.CallVoidMethod(mOblevanPlayer.GetRawObject(), setSurfaceID, surfaceParams);

        // The config and surface calls come first, then init, decoding method, data source, view
        // mode and prepareAsync. mCurrentState stays IDLE until AcceptVideoPrepared sets PREPARED,
        // so until then the guarded methods return defaults and Play does nothing.
        mOblevanPlayer.Call("init");             //player init
        mOblevanPlayer.Call("setDecodingMethod", decodeMode);

        mOblevanPlayer.Call("setDataSource", fileUrl);
        mOblevanPlayer.Call("SetViewMode", mViewMode);
        mOblevanPlayer.Call("prepareAsync");         //play
        m_playingHandler.InitDistance();
    }

    /// <summary>
    /// Waits one second on the Timing scheduler and then kills the app's own process.
    /// </summary>
    IEnumerator<float> coQuit()
    {
        yield return Timing.WaitForSeconds(1.0f);
        Process proc = Process.GetCurrentProcess();
        proc.Kill();
    }

    /// <summary>
    /// The state is set to IDLE first, so guarded calls made during teardown return defaults. The
    /// Java player is then stopped, released and unbound from the surface, the plugin gets its
    /// Shutdown event, and the process is killed one second later.
    /// </summary>
    public void StopPlayBack()
    {
        mCurrentState = STATE_IDLE;

        if (mOblevanPlayer != null)
        {
            mOblevanPlayer.Call("stop");

            mOblevanPlayer.Call("release");
            mOblevanPlayer.Call("ntUnSetVideoSurface");
        }
		IssuePluginEvent(MediaSurfaceEventType.Shutdown);

        Timing.StartUpdateCoroutine(coQuit());
    }

    void Start()
    {

        // Playback setup runs as a coroutine so it can wait a frame and then a second without
        // blocking Start.
        StartCoroutine(DelayedStartVideo());

    }

    //unity update cycle
    void Update()
    {
        // The Update plugin event is sent every frame, including frames before initialisation.
        IssuePluginEvent(MediaSurfaceEventType.Update);
        bool bKeyBackPress = false;
        // GvrMain is looked up by name every frame. If it is absent, only Escape or Home can
        // trigger StopPlayBack.
        GameObject obj = GameObject.Find("GvrMain");
        if(obj!=null)
        {
            if (obj.GetComponent<GvrViewer>().BackButtonPressed)
                bKeyBackPress = true;
        }

        if (Input.GetKeyDown(KeyCode.Escape) ||
             Input.GetKeyDown(KeyCode.Home)||bKeyBackPress)
        {
            PlayerPrefs.Save();
            StopPlayBack();
        }

        // CanvasReset can only be found while it is active, which in device mode is the case for
        // 360 content. It is placed one unit along the camera's forward axis and then dropped to
        // one unit below camera height, so a camera at (0,1.6,0) facing +Z puts it at (0,0.6,1).
        GameObject resetObj = GameObject.Find("CanvasReset");
        if(resetObj!=null)
        {
            GameObject cameraObj = GameObject.Find("MainCamera");
            resetObj.transform.position = cameraObj.transform.position;
            resetObj.transform.rotation = cameraObj.transform.rotation;
            resetObj.transform.Translate(0, 0, 1);
            resetObj.transform.position = new Vector3(resetObj.transform.position.x, cameraObj.transform.position.y-1, resetObj.transform.position.z);
        }

    }

    private AndroidJavaObject OblevanPlayerObj;

    /// <summary>
    /// Creates the Java player instance on first use and returns that same instance on every later
    /// call.
    /// </summary>
    AndroidJavaObject GetOblevanPlayerObject()
    {
        if (OblevanPlayerObj == null)
        {
            OblevanPlayerObj = new AndroidJavaObject("org.selvetia.player.OblevanPlayer");
        }
        return OblevanPlayerObj;
    }

    /// <summary>
    /// Starts playback only in PREPARED, PLAYING or PAUSED, when the Java player exists and reports
    /// that it is not playing.
    /// </summary>
    public void Play()
    {
        if (mCurrentState != STATE_PREPARING && mCurrentState != STATE_ERROR && mCurrentState != STATE_IDLE)
        {
            if (mOblevanPlayer != null && !IsPlaying())
            {
                mOblevanPlayer.Call("start");
                mCurrentState = STATE_PLAYING;
            }
        }
    }

    /// <summary>
    /// bPlaying only feeds the log. The guard queries the Java object again through IsPlaying.
    /// </summary>
    public void Pause()
    {
        bool bPlaying = IsPlaying();
        UnityEngine.Debug.Log("playing is " + bPlaying + "curr state is " + mCurrentState);

        if (mCurrentState != STATE_PREPARING && mCurrentState != STATE_ERROR && mCurrentState != STATE_IDLE)
        {
            if (mOblevanPlayer != null && IsPlaying())
            {
                mOblevanPlayer.Call("pause");
                mCurrentState = STATE_PAUSED;
            }
        }
    }

    /// <summary>
    /// Same gate as Play, but calls the Java resume method instead of start.
    /// </summary>
    public void Resume()
    {
        bool bPlaying = IsPlaying();
        UnityEngine.Debug.Log("playing is " + bPlaying + "curr state is " + mCurrentState);

        if (mCurrentState != STATE_PREPARING && mCurrentState != STATE_ERROR && mCurrentState != STATE_IDLE)
        {
            if (mOblevanPlayer != null && !IsPlaying())
            {
                mOblevanPlayer.Call("resume");
                mCurrentState = STATE_PLAYING;
            }
        }
    }

    /// <summary>
    /// Returns 0 whenever the Java object is missing or the state is PREPARING, ERROR or IDLE.
    /// </summary>
    public long GetDuration()
    {
        if (mOblevanPlayer != null && mCurrentState != STATE_PREPARING && mCurrentState != STATE_ERROR && mCurrentState != STATE_IDLE)
        {
            return mOblevanPlayer.Call<long>("getDuration");
        }

        return 0;
    }

    /// <summary>
    /// Each value read here is also cached for GetCurrentSeekPosition.
    /// </summary>
    public long GetCurrentPosition()
    {
        if (mOblevanPlayer != null && mCurrentState != STATE_PREPARING && mCurrentState != STATE_ERROR && mCurrentState != STATE_IDLE)
        {
            long ret = mOblevanPlayer.Call<long>("getCurrentPosition");
            mSeekWhenPrepared = ret;
            return ret;
        }

        return 0;
    }

    public long GetCurrentSeekPosition()
    {
        return mSeekWhenPrepared;
    }

    public long GetTotoalSeekDuration()
    {
        return mTotalSeekPrepared;
    }

    /// <summary>
    /// Reports false without asking Java whenever the state gate is closed.
    /// </summary>
    public bool IsPlaying()
    {
        if (mOblevanPlayer != null && mCurrentState != STATE_PREPARING && mCurrentState != STATE_ERROR && mCurrentState != STATE_IDLE)
        {
            return mOblevanPlayer.Call<bool>("isPlaying");
        }

        return false;
    }

    /// <summary>
    /// The long is narrowed to int without a check, so 2147483648 arrives as -2147483648.
    /// </summary>
    public void SeekTo(long Pos)
    {
        if (mOblevanPlayer != null && mCurrentState != STATE_PREPARING && mCurrentState != STATE_ERROR && mCurrentState != STATE_IDLE)
        {
            mOblevanPlayer.Call("seekTo", (int)Pos);
        }
    }

    void AcceptVideoSizeChange(string msg)
    {

    }

    void AcceptCompletion(string msg)
    {

    }

    void AcceptVideoStop(string msg)
    {

    }

    /// <summary>
    /// Receives a message string it ignores. This and the other non-empty Accept methods set
    /// mCurrentState. AcceptVideoPrepared's change from IDLE to PREPARED is what opens the guards,
    /// and AcceptError closes them again.
    /// </summary>
    void AcceptVideoStart(string msg)
    {
        UnityEngine.Debug.Log("call back start");

        mCurrentState = STATE_PLAYING;
    }

    void AcceptVideoPrepared(string msg)
    {
        UnityEngine.Debug.Log("call back prepard");
        mCurrentState = STATE_PREPARED;
    }

    void AcceptVideoResume(string msg)
    {
        UnityEngine.Debug.Log("call back resume");

        mCurrentState = STATE_PLAYING;
    }

    void AcceptVideoPause(string msg)
    {
        UnityEngine.Debug.Log("call back pause");

        mCurrentState = STATE_PAUSED;
    }

    void AcceptError(string msg)
    {
        mCurrentState = STATE_ERROR;
    }

    void AcceptInfo(string msg)
    {

    }

    void AcceptBufferingUpdate(string msg)
    {

    }

    void AcceptSeekState(string msg)
    {

    }

    void AcceptOmx(string msg)
    {

    }

    /// <summary>
    /// Maps a SURFACE_ size to a VIEW_MODE_ code for the Java player. A size matching none of the
    /// four codes is ignored, and mCurrentSize is left unchanged in every case.
    /// </summary>
    public void ChangeVideoSize(int CurrentSize)
    {
        if (CurrentSize == SURFACE_ORIGINAL)
        {
            if (mOblevanPlayer != null)
            {
                mOblevanPlayer.Call("SetViewMode", VIEW_MODE_ORIGINAL);
            }
        }
        else if (CurrentSize == SURFACE_FULL_SCREEN && mOblevanPlayer != null)
        {
            mOblevanPlayer.Call("SetViewMode", VIEW_MODE_NORMAL);
        }
        else if (CurrentSize == SURFACE_16_9 && mOblevanPlayer != null)
        {
            mOblevanPlayer.Call("SetViewMode", VIEW_MODE_STRETCH_16x9);
        }
        else if (CurrentSize == SURFACE_4_3 && mOblevanPlayer != null)
        {
            mOblevanPlayer.Call("SetViewMode", VIEW_MODE_STRETCH_4x3);
        }
    }

    public void ChangeLocalVideoSize(int currentSize)
    {

    }

    public int GetScreenSize()
    {
        return mCurrentSize;
    }

    /// <summary>
    /// Returns 0 while the state gate is closed.
    /// </summary>
    public int GetAudioStreamCount()
    {
        if (mOblevanPlayer != null && mCurrentState != STATE_PREPARING && mCurrentState != STATE_ERROR && mCurrentState != STATE_IDLE)
        {
            return mOblevanPlayer.Call<int>("getAudioStreamCount");
        }

        return 0;
    }

    /// <summary>
    /// The argument is not used. The method returns -1 while the state gate is closed.
    /// </summary>
    public int GetCurrentAudioStream(int Audio)
    {
        if (mOblevanPlayer != null && mCurrentState != STATE_PREPARING && mCurrentState != STATE_ERROR && mCurrentState != STATE_IDLE)
        {
            return mOblevanPlayer.Call<int>("getAudioStream");
        }

        return -1;
    }

    public void SetAudioStream(int AudioStream)
    {
        if (mOblevanPlayer != null && mCurrentState != STATE_PREPARING && mCurrentState != STATE_ERROR && mCurrentState != STATE_IDLE)
        {
            mOblevanPlayer.Call("setAudioStream", AudioStream);
        }
    }

    public string GetAudioStreamName(int AudioStream)
    {
        if (mOblevanPlayer != null && mCurrentState != STATE_PREPARING && mCurrentState != STATE_ERROR && mCurrentState != STATE_IDLE)
        {
            return mOblevanPlayer.Call<string>("getAudioInfo", AudioStream);
        }

        return null;
    }

    /// <summary>
    /// The Update flag is passed straight to the Java getSubtitleCount.
    /// </summary>
    public int GetSubtitleCount(bool Update)
    {
        if (mOblevanPlayer != null && mCurrentState != STATE_PREPARING && mCurrentState != STATE_ERROR && mCurrentState != STATE_IDLE)
        {
            return mOblevanPlayer.Call<int>("getSubtitleCount", Update);
        }

        return 0;
    }

    /// <summary>
    /// While the state gate is closed, the argument is returned unchanged.
    /// </summary>
    public int GetCurrentSubtitle(int sub)
    {
        if (mOblevanPlayer != null && mCurrentState != STATE_PREPARING && mCurrentState != STATE_ERROR && mCurrentState != STATE_IDLE)
        {
            return mOblevanPlayer.Call<int>("getSubtitle");
        }

        return sub;
    }

    public void SetSubtitle(int Subtitle)
    {
        if (mOblevanPlayer != null && mCurrentState != STATE_PREPARING && mCurrentState != STATE_ERROR && mCurrentState != STATE_IDLE)
        {
            mOblevanPlayer.Call("setSubtitle", Subtitle);
        }
    }

    public string GetSubtitleName(int Subtitle)
    {
        if (mOblevanPlayer != null && mCurrentState != STATE_PREPARING && mCurrentState != STATE_ERROR && mCurrentState != STATE_IDLE)
        {
            return mOblevanPlayer.Call<string>("getSubtitleInfo", Subtitle);
        }

        return null;
    }

    /// <summary>
    /// While the gate is closed, the int argument is returned as a float, so 3 becomes 3.0.
    /// </summary>
    public float GetSubTitleDelay(int sub)
    {
        if (mOblevanPlayer != null && mCurrentState != STATE_PREPARING && mCurrentState != STATE_ERROR && mCurrentState != STATE_IDLE)
        {
            return mOblevanPlayer.Call<float>("getSubTitleDelay");
        }

        return sub;
    }

    public void SetSubTitleDelay(float Value)
    {
        if (mOblevanPlayer != null && mCurrentState != STATE_PREPARING && mCurrentState != STATE_ERROR && mCurrentState != STATE_IDLE)
        {
            mOblevanPlayer.Call("setSubTitleDelay", Value);
        }
    }

    public bool GetSubtitleVisible()
    {
        if (mOblevanPlayer != null && mCurrentState != STATE_PREPARING && mCurrentState != STATE_ERROR && mCurrentState != STATE_IDLE)
        {
            return mOblevanPlayer.Call<bool>("getSubtitleVisible");
        }

        return false;
    }

    public void SetSubtitleVisible(bool Visible)
    {
        if (mOblevanPlayer != null && mCurrentState != STATE_PREPARING && mCurrentState != STATE_ERROR && mCurrentState != STATE_IDLE)
        {
            mOblevanPlayer.Call("setSubtitleVisible", Visible);
        }
    }

    public void SetSubChar(string SubChar)
    {
        subtitle_char = SubChar;
    }

    public int GetCurrentState()
    {
        return mCurrentState;
    }

    public int GetVideoWidth()
    {
        return mVideoWidth;
    }

    public int GetVideoHeight()
    {
        return mVideoHeight;
    }

    /// <summary>
    /// currentDecode is only stored and returned here. OpenVideoPlay sends decodeMode from the XML
    /// instead.
    /// </summary>
    public int GetDecoderMode()
    {
        return currentDecode;
    }
    public void SwitchDecoderMode(int Mode)
    {
        currentDecode = Mode;
    }

    public void ResetVideoSize(int Width, int Height)
    {
        screenSizeHeight = Height;
        screenSizeWidth = Width;
    }

    public void ResetData()
    {

    }

    /// <summary>
    /// From here on, several methods call the Java object with no null or state check, so they
    /// require OpenVideoPlay to have run.
    /// </summary>
    public void SetSubtitleSize(int Size)
    {
        mOblevanPlayer.Call("setSubtitleSize", Size);
    }
    public void SetSubtitleColor(int Color)
    {
        mOblevanPlayer.Call("setSubtitleColor", Color);
    }
    public void SetSubtitleStyle(int Style)
    {
        mOblevanPlayer.Call("setSubtitleStyle", Style);
    }
    public void SetSubtitleBottom(int align, float pos)
    {
        mOblevanPlayer.Call("setSubtitleBottom", align, pos);
    }
    public void SetPlaySpeed(float Speed)
    {
        mOblevanPlayer.Call("setPlaySpeed", Speed);
    }
    public float GetPlaySpeed()
    {
        return mOblevanPlayer.Call<float>("getPlaySpeed");
    }

    public void SetDisplayMode(int Mode)
    {
        displayMode = Mode;
    }

    public int GetPercentage()
    {
        return mOblevanPlayer.Call<int>("getCacheLevel");
    }

    public int GetCurrentChapter()
    {
        return mOblevanPlayer.Call<int>("getCurrentChapter");
    }

    public int GetChapterCount()
    {
        return mOblevanPlayer.Call<int>("getChapterCount");
    }

    public bool IsMenu()
    {
        return false;
    }

    public void SetAction(int id, float x, float y)
    {

    }
    public void Replay()
    {

    }

    /// <summary>
    /// Differs from setPlayerMode(int) only by letter case. The stored playMode reaches the Java
    /// player only through setPlayConfig in OpenVideoPlay.
    /// </summary>
    public void SetPlayerMode(string Mode)
    {
        playMode = Mode;
    }

    public void SetTitle(string title)
    {

    }


    public void setMode(string Mode)
    {
        playMode = Mode;
    }

    /**
	 * 设定影片流畅度
	 *
	 @param quality 流畅度
	 */
    public void SetQuality(string quality)
    {
        // In device mode DelayedStartVideo overwrites this and the neighbouring fields from the
        // XML just before OpenVideoPlay, so values set earlier are replaced.
        qualityType = quality;
    }

    /**
	 * 设定设备分辨率
	 *
	 @param deviceResolution 設備分辨率
	 */
    public void SetDeviceResolution(string deviceResolution)
    {
        deviceRes = deviceResolution;
    }

    /**
	 * 设定影片质量清晰度
	 *
	 @param bitrate 质量清晰度
	 */
    public void SetBitRate(int bitrate)
    {
        quilityCode = bitrate;
    }

    /**
	 * 设置网络传输模式
	 *
	 @param mode 网络传输模式
	 */
    public void SetNetWorkMode(string mode)
    {
        netMode = mode;
    }

    /**
	 * 设置client版本
	 *
	 @param clientVersion client版本
	 */
    public void SetClientVersion(string clientVersion)
    {
        deviceVersion = clientVersion;
    }

    /**
	 * 设置设备名称
	 *
	 @param name 设備名称
	 */
    public void SetDeviceName(string name)
    {
        deviceName = name;
    }

    /**
	 * 设置客户端名称
	 *
	 @param name 客戶端名稱
	 */
    public void SetClientName(string name)
    {
        clientName = name;
    }

    /**
	 * 设定设备类型
	 *
	 @param type 設備類型
	 */
    public void SetDeviceType(string type)
    {
        deviceType = type;
    }

    /// <summary>
    /// The this. qualifier is needed because the parameters share the field names tcpPort and
    /// vtxPort.
    /// </summary>
    public void SetServerInfo(string host, int tcpPort, int vtxPort)
    {
        serverIp = host;
        this.tcpPort = tcpPort;
        this.vtxPort = vtxPort;
    }

    /// <summary>
    /// Unguarded, like the getters that follow, so it needs the Java object to exist.
    /// </summary>
    public string GetResolution()
    {
        return mOblevanPlayer.Call<string>("getResolution");
    }

    public int GetBitrate()
    {
        return mOblevanPlayer.Call<int>("getBitrate");
    }

    public int GetOpenTime()
    {
        return mOblevanPlayer.Call<int>("getOpenTime");
    }

    /* 直接播放/ 远程转码/ 本地转码 */
    public string GetOutType()
    {
        return mOblevanPlayer.Call<string>("getOutType");
    }

    /* 缓存 */
    public bool IsCaching()
    {
        return mOblevanPlayer.Call<bool>("isCaching");
    }

    public int GetOutQuality()
    {
        return mOblevanPlayer.Call<int>("getOutQuality");
    }

    public int GetSubtitleColor()
    {
        return mOblevanPlayer.Call<int>("getSubtitleColor");
    }

    public int GetSubtitleStyle()
    {
        return mOblevanPlayer.Call<int>("getSubtitleStyle");
    }

    public float GetSubtitlePos()
    {
        return mOblevanPlayer.Call<float>("GetSubtitlePos");
    }

    /// <summary>
    /// All five values are forwarded in the order given: color, size, position, style and delay.
    /// </summary>
    public void SetDefaultSubtitleProperty(int subColor, int size, float pos, int style, float delay)
    {
        mOblevanPlayer.Call("setDefaultSubtitleProperty", subColor, size, pos, style, delay);
    }

    /// <summary>
    /// Only stores the flag. Nothing in this class passes it to the Java player.
    /// </summary>
    public void SetAdd(bool Ad)
    {
        ad = Ad;
    }
}
