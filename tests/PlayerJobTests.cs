// The jobs of the splash and player scenes (JOBS.md 1-14), driven as the example drives them, and
// the rules and error paths they rest on.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LocalPosterWall;
using PlayerOSD;
using UnityEngine;
using UnityStandIn;
using VRStandardAssets.Utils;
using Xunit;

namespace Tests
{
    public class PlayerJobTests
    {
        /// <summary>
        /// Built once, on first use of this class. Video skips ffmpeg when the file exists, so runs
        /// reuse it; MendTests reads it as well.
        /// </summary>
        internal static readonly string Movie = JobHost.Video(Path.Combine(JobHost.Dir, "movie120.mp4"), 120);

        // The player scene on the two-minute movie with these settings, until it plays.
        static void Play(params string[] settings)
        {
            // fileUrl comes first and the test's own tag/value pairs follow. Settings applies the
            // pairs in order, so a later pair for the same tag wins; an odd count makes Settings
            // read past the end of its array.
            JobHost.Start("OblevanPlayerScene", JobHost.Settings(new[] { "fileUrl", Movie }.Concat(settings).ToArray()));
            UntilPlaying();
        }

        // Frames until the condition holds (at most 10 s).
        internal static void Until(Func<bool> condition)
        {
            // At most 100 checks 0.1 s apart (about 10 s). When time runs out the loop just stops,
            // so callers assert the state themselves afterward.
            for (int i = 0; i < 100 && !condition(); i++)
            {
                JobHost.Run("wait 0.1");
            }
        }

        // Until the video plays (about 1.5 s after the scene starts), and a frame more.
        internal static void UntilPlaying()
        {
            Until(() => Call("IsPlaying") == "True");
            // One more frame, so work done in the frame after playback starts has run before the
            // test reads anything.
            JobHost.Run("wait 0.1");
        }

        // One value of what `show OBJECT` prints: active, text, sprite, value, max, position.
        internal static string Show(string name, string field)
        {
            // Matches " field=" followed by either a double-quoted value, which may hold spaces
            // such as "  ON", or a run of non-space characters. The leading space stops "max" from
            // matching the end of a longer key. For example, text="00:01:30" yields 00:01:30 once
            // the quotes are trimmed.
            Match m = Regex.Match(JobHost.Run("show " + name), " " + field + "=(\"[^\"]*\"|[^ \n]+)");
            // A missing field fails here with the object and field named, rather than later on an
            // empty string.
            Assert.True(m.Success, name + " has no " + field);
            return m.Groups[1].Value.Trim('"');
        }

        static float Value(string name)
        {
            // Invariant culture, so "9.5" parses the same whatever the machine's decimal
            // separator.
            return float.Parse(Show(name, "value"), System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static string Call(string call)
        {
            // The method call goes to the VideoPlayer object; Trim drops the newline Run appends
            // after each command.
            return JobHost.Run("call VideoPlayer OblevanPlayer." + call).Trim();
        }

        /// <summary>
        /// Each name is gazed at and then selected, two commands and so two frames per name.
        /// </summary>
        static void Select(params string[] names)
        {
            foreach (string name in names)
            {
                JobHost.Run("gaze " + name, "select");
            }
        }

        // What the project's code logs (standard output and error) while the commands run.
        internal static string Logged(Action run)
        {
            // Standard output and standard error are sent into one writer, so the captured log
            // keeps their interleaving; both are restored in finally even if run throws.
            TextWriter output = Console.Out, error = Console.Error;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            Console.SetError(log);
            try
            {
                run();
            }
            finally
            {
                Console.SetOut(output);
                Console.SetError(error);
            }
            return log.ToString();
        }

        [Fact]
        public void Job1SplashFillsTheSceneMessageInitsTheCoreAndSwitchesToThePlayer()
        {
            // tcpPort 7 is a value the test can recognise in the scene message after the splash
            // has read the settings.
            JobHost.Start("SlashScreenScene", JobHost.Settings("fileUrl", Movie, "tcpPort", "7"));
            string log = Logged(() => JobHost.Run("wait 3.5"));
            SceneMsg msg = GameObject.Find("PosterWallSceneMsg").GetComponent<SceneMsg>();
            Assert.Equal(Movie, msg.fileUrl);
            Assert.Equal(7, msg.tcpPort);
            // The core's start-up call is expected in the log, with this font path as its
            // argument.
            Assert.Contains("ntInitPlayerCoreEx /data/data/oblevan.me.phone/files/media/Fonts/arial.ttf", log);
            // At 3.5 s the camera has faded but the splash is still the active scene.
            Assert.True(Camera.main.GetComponent<VRCameraFade>().IsFaded);
            Assert.Equal("SlashScreenScene", Engine.ActiveSceneName);

            // One more second is enough for the switch to the player scene.
            JobHost.Run("wait 1");
            Assert.Equal("OblevanPlayerScene", Engine.ActiveSceneName);
            UntilPlaying();
            // After another 1.1 s the play time text is expected to have moved off zero.
            JobHost.Run("wait 1.1");
            Assert.Equal("00:02:00", Show("TextDuration", "text"));
            Assert.NotEqual("00:00:00", Show("TextPlayTime", "text"));

            // Without the splash's copy of the settings the player still opens, on its own copy.
            JobHost.Start("SlashScreenScene", JobHost.Settings("fileUrl", Movie));
            // The copy at this path is deleted after Start; the player is still expected to open,
            // so the test waits longer this time.
            File.Delete("/data/data/oblevan.me.phone/files/OblevanVr.xml");
            JobHost.Run("wait 4.5");
            Assert.Equal("OblevanPlayerScene", Engine.ActiveSceneName);
            UntilPlaying();
            Assert.Equal("True", Call("IsPlaying"));
        }

        // A named viewer (XiaoZai4: 85 degrees for flat videos, not narrow enough to move the screen).
        [Fact]
        public void Job2OpensAndPlaysTheSettingsFileOnTheCurvedScreenInTheTheatre()
        {
            Play("vrdevice", "XiaoZai4");
            Assert.Equal("True", Call("IsPlaying"));
            Assert.Equal("00:02:00", Show("TextDuration", "text"));
            Assert.Equal("True", Show("CurvedScreen2D", "active"));
            Assert.Equal("False", Show("Screen2D", "active"));
            Assert.Equal("True", Show("HomeTheater", "active"));
            Assert.Null(RenderSettings.skybox);
            // The curved screen's texture is 1280 wide, not the video's own 320 that the dome
            // screens use.
            Assert.Equal(1280, GameObject.Find("CurvedScreen2D").GetComponent<Renderer>().material.mainTexture.width);
            GvrViewer viewer = GameObject.Find("GvrMain").GetComponent<GvrViewer>();
            Assert.Equal(GvrProfile.ViewerTypes.XiaozhaiZ4, viewer.ViewerType);
            Assert.Equal(GvrViewer.DistortionCorrectionMethod.Native, viewer.DistortionCorrection);
            Assert.Equal(85, Camera.main.fieldOfView);
            // 8 m is the starting distance that the placement tests step from.
            Assert.Equal("8m", Show("TextDistance", "text"));
        }

        // A custom viewer takes its field of view from the settings; under 85 degrees the screen
        // starts 5 m farther, 1 m higher and 1 m to the left.
        [Fact]
        public void Job2CustomViewerWithoutDistortionCorrectionAndANarrowView()
        {
            Play("vrdevice", "Custom", "Fov", "70", "needDistortionCorrection", "0");
            Assert.Equal(70, Camera.main.fieldOfView);
            Assert.Equal(GvrViewer.DistortionCorrectionMethod.None, GameObject.Find("GvrMain").GetComponent<GvrViewer>().DistortionCorrection);
            // 13 m is the usual 8 m plus the 5 m the comment above describes.
            Assert.Equal("13m", Show("TextDistance", "text"));
            // GvrMain sits at x -1, y 1, z -5 (left, up, back).
            Assert.Equal("-1,1,-5", Show("GvrMain", "position"));
            Assert.Equal("True", Call("IsPlaying"));
        }

        [Fact]
        public void Job2SkyAndVoidScenesReplaceTheTheatre()
        {
            Play("scene", "vr_scene_sky");
            Assert.Equal("False", Show("HomeTheater", "active"));
            // Each scene setting picks its own skybox and hides the theatre.
            Assert.Equal("GrassSkybox", RenderSettings.skybox.name);
            Play("scene", "vr_scene_void");
            Assert.Equal("False", Show("HomeTheater", "active"));
            Assert.Equal("DefaultSkybox", RenderSettings.skybox.name);
        }

        // 360 and custom-degree videos play on the dome screens at the video's own size, with the
        // 360 control canvas and the recentre button instead of the reset canvas.
        [Fact]
        public void Job2PanoramaAndCustomDegreeModesComeFromTheSettings()
        {
            Play("type360", "vr_360_video", "type3d", "vr_sbs_3d");
            GameObject left = GameObject.Find("Screen180A");
            Assert.Equal("True", Show("Screen180B", "active"));
            Assert.Equal("dome", left.GetComponent<MeshFilter>().mesh.name);
            Assert.Equal("Custom/StereoLeft", left.GetComponent<Renderer>().material.shader.name);
            // The Video helper makes 320x240 files, so the dome texture is the video's own width.
            Assert.Equal(320, left.GetComponent<Renderer>().material.mainTexture.width);
            Assert.Equal("False", Show("HomeTheater", "active"));
            Assert.Equal("False", Show("CanvasReset", "active"));
            Assert.Equal("True", Show("resetButton", "active"));
            Assert.Equal("True", Show("osd360ControlCanvas", "active"));
            Assert.Equal("False", Show("osdControlCanvas", "active"));

            // A second Play restarts the scene with the fulldome projection and a 200-degree cap.
            Play("type360", "vr_custom_video", "type3d", "vr_tb_3d", "vrprojection", "vr_projection_fulldome", "degree", "200");
            left = GameObject.Find("Screen180A");
            Assert.Equal("True", Show("Screen180B", "active"));
            Assert.Equal("Custom/StereoBottom", left.GetComponent<Renderer>().material.shader.name);
            // The fulldome must be turned 90° about X. The test compares where each rotation sends
            // local +Z, which does not depend on the quaternion's sign.
            Vector3 up = left.transform.localRotation * new Vector3(0, 0, 1), want = Quaternion.Euler(90, 0, 0) * new Vector3(0, 0, 1);
            Assert.True(Math.Abs(up.x - want.x) + Math.Abs(up.y - want.y) + Math.Abs(up.z - want.z) < 1e-4, "the fulldome is not turned up");
            // 240 is the video's own height.
            Assert.Equal(240, left.GetComponent<Renderer>().material.mainTexture.height);
            Assert.Equal("True", Call("IsPlaying"));
        }

        // A file the core cannot probe: the core reports an error, the scene runs on with empty
        // times, and the controls do not reach the core.
        [Fact]
        public void Job2AFileTheCoreCannotProbeLeavesThePlayerInItsErrorState()
        {
            // missing.mp4 is never created, so the core cannot probe it.
            JobHost.Start("OblevanPlayerScene", JobHost.Settings("fileUrl", Path.Combine(JobHost.Dir, "missing.mp4")));
            string log = Logged(() =>
            {
                // Both the wait and the button presses run inside Logged, so anything logged on
                // the error path is captured.
                Until(() => Call("GetCurrentState") == OblevanPlayer.STATE_ERROR.ToString());
                JobHost.Run("gaze ButtonOSDControl", "select", "gaze ButtonPlay", "select", "gaze ButtonPlayFast", "select", "wait 0.5");
            });
            Assert.Equal(OblevanPlayer.STATE_ERROR.ToString(), Call("GetCurrentState"));
            Assert.Equal("False", Call("IsPlaying"));
            Assert.Equal("00:00:00", Show("TextDuration", "text"));
            Assert.Equal("00:00:00", Show("TextPlayTime", "text"));
            // No log line mentions an exception: the presses in the error state are handled
            // without throwing.
            Assert.DoesNotContain("Exception", log);
            Assert.Equal("OblevanPlayerScene", Engine.ActiveSceneName);
        }

        [Fact]
        public void Job3TimeTextsAndSliderFollowThePlayer()
        {
            Play();
            JobHost.Run("wait 1.1");
            float start = Value("SliderPlayTime");
            // The slider's max is the length in seconds (120 for the two-minute movie).
            Assert.Equal("120", Show("SliderPlayTime", "max"));
            JobHost.Run("wait 1.2");
            float now = Value("SliderPlayTime");
            // 1.2 s of frames must advance the slider by 1 to 2 s.
            Assert.InRange(now, start + 1, start + 2);
            // The text is the slider value as hh:mm:ss; for example, 75.3 s gives "00:01:15".
            Assert.Equal(TimeSpan.FromSeconds(now).ToString(@"hh\:mm\:ss"), Show("TextPlayTime", "text"));
        }

        [Fact]
        public void Job4PlayPauseSwapsTheSpriteAndTheLight()
        {
            Play();
            Select("ButtonOSDControl", "ButtonPlay");
            // Pausing is expected to show the play sprite and to switch the light ON.
            Assert.Equal("osd_button_play", Show("ButtonPlay", "sprite"));
            Assert.Equal("  ON", Show("TextSwitchShow", "text"));
            Assert.Equal("False", Call("IsPlaying"));
            float paused = Value("SliderPlayTime");
            JobHost.Run("wait 1.2");
            // While paused, 1.2 s of frames leave the slider exactly where it was.
            Assert.Equal(paused, Value("SliderPlayTime"));

            // The gaze is still on ButtonPlay, so a bare select toggles playback back on.
            JobHost.Run("select", "wait 1.2");
            Assert.Equal("osd_button_pause", Show("ButtonPlay", "sprite"));
            Assert.Equal("  OFF", Show("TextSwitchShow", "text"));
            Assert.Equal("True", Call("IsPlaying"));
            Assert.True(Value("SliderPlayTime") > paused);

            // A light switched on by hand stays on at the pause; one switched off stays off at play.
            Select("ButtonPlaySetting", "ButtonLightSwitch", "ButtonLightSwitchShow", "ButtonClosePlaySetting", "ButtonPlay");
            Assert.Equal("  ON", Show("TextSwitchShow", "text"));
            Select("ButtonPlaySetting", "ButtonLightSwitch", "ButtonLightSwitchShow", "ButtonClosePlaySetting", "ButtonPlay");
            Assert.Equal("  OFF", Show("TextSwitchShow", "text"));
            Assert.Equal("True", Call("IsPlaying"));
        }

        [Fact]
        public void Job5SeeksByTheButtonsAndByGazeOnTheTimeSlider()
        {
            Play();
            JobHost.Run("wait 1.1");
            Select("ButtonOSDControl");
            // The gaze is set first so the position is read just before the fast-forward select.
            JobHost.Run("gaze ButtonPlayFast");
            float before = Value("SliderPlayTime");
            JobHost.Run("select", "wait 0.2");
            // A fast-forward and 0.2 s of frames must land 6 to 7 s further on.
            Assert.InRange(Value("SliderPlayTime"), before + 6, before + 7);
            Select("ButtonPlayBack");
            JobHost.Run("wait 0.2");
            // The back button undoes the jump, ending within a second of the starting point.
            Assert.InRange(Value("SliderPlayTime"), before, before + 1);

            // Gazing at a point on the slider shows a time preview; here it reads 90 s of the 120
            // s movie.
            JobHost.Run("gaze SliderPlayTime 100 0", "wait 0.2");
            Assert.Equal("True", Show("ButtonShowTime", "active"));
            Assert.Equal("00:01:30", Show("ButtonShowTime/TextShowTime", "text"));
            JobHost.Run("select", "wait 0.2");
            // Selecting at that point seeks to the previewed time.
            Assert.InRange(Value("SliderPlayTime"), 90, 91);
            // A bare gaze moves the gaze off the slider, and the preview hides.
            JobHost.Run("gaze", "wait 0.1");
            Assert.Equal("False", Show("ButtonShowTime", "active"));
        }

        // Each way of stopping ends the app about a second later (killed: exit code 137), before
        // the end of its input.
        [Fact]
        public void Job6StopButtonBackButtonEscapeHomeAndTheEndOfTheVideoEndTheApp()
        {
            string settings = JobHost.Settings("fileUrl", Movie);
            // Each entry is a set of input lines fed to a fresh child process: an OSD stop, back,
            // Escape and Home.
            string[] stops = { "gaze ButtonOSDControl\nselect\ngaze ButtonStop\nselect", "back", "key Escape", "key Home" };
            foreach (string stop in stops)
            {
                // The trailing "show TextPlayTime" prints the object only if the app is still
                // running; 30 s bounds the child before the test fails.
                string output = JobHost.RunExample("--settings " + settings + " OblevanPlayerScene",
                                                   "wait 2.5\n" + stop + "\nwait 3\nshow TextPlayTime\n", 30, out int exitCode);
                Assert.True(exitCode == 137, stop + ": exit code " + exitCode);
                Assert.DoesNotContain("TextPlayTime active", output);
            }

            // The end of the video with the controls hidden, as they are at the start on Cardboard.
            string shortMovie = JobHost.Video(Path.Combine(JobHost.Dir, "movie3.mp4"), 3);
            // A 3 s movie with 7 s of input: the end of the video must end the app before the show
            // command is read.
            string end = JobHost.RunExample("--settings " + JobHost.Settings("fileUrl", shortMovie) + " OblevanPlayerScene",
                                            "wait 7\nshow TextPlayTime\n", 30, out int endCode);
            Assert.Equal(137, endCode);
            Assert.DoesNotContain("TextPlayTime active", end);
        }

        [Fact]
        public void Job7VolumeStepsMuteAndGazeOnTheVolumeSlider()
        {
            com.unity3d.player.AudioManager audio = (com.unity3d.player.AudioManager)com.unity3d.player.UnityPlayer.currentActivity.getSystemService("audio");
            // Stream 3 is set to 8 before the scene starts, so the slider opens at that level.
            audio.setStreamVolume(3, 8, 0);
            Play();
            Assert.Equal("8", Show("SliderVolume", "value"));
            Assert.Equal("15", Show("SliderVolume", "max"));
            Select("ButtonOSDControl", "ButtonVolumeAdd");
            // The slider reads 9.5 after one step up while the stream holds 9. The asserted pairs
            // here (9.5 → 9, 11.25 → 11) show the stream taking the whole-number part.
            Assert.Equal("9.5", Show("SliderVolume", "value"));
            Assert.Equal(9, audio.getStreamVolume(3));
            Select("ButtonVolumeSign");
            // Mute sets the slider and the stream to 0 and swaps the sprite.
            Assert.Equal("0", Show("SliderVolume", "value"));
            Assert.Equal("osd_button_voiceOff", Show("ButtonVolumeSign", "sprite"));
            Assert.Equal(0, audio.getStreamVolume(3));
            Select("ButtonVolumeSubtract");
            // A step down from mute lands on 8 and unmutes, with the sprite swapped back.
            Assert.Equal("8", Show("SliderVolume", "value"));
            Assert.Equal("osd_button_voiceOn", Show("ButtonVolumeSign", "sprite"));
            // Selecting a point on the slider sets the value directly (11.25 here), and the stream
            // follows.
            JobHost.Run("gaze SliderVolume 0 50", "select");
            Assert.Equal("11.25", Show("SliderVolume", "value"));
            Assert.Equal(11, audio.getStreamVolume(3));
        }

        [Fact]
        public void Job8PlacementMovesTheHeadAndCanvasesIsSavedAndReset()
        {
            Play();
            Select("ButtonOSDControl", "ButtonDistanceAdd");
            // The gaze is still on ButtonDistanceAdd, so this select is a second step: 8 → 10 m.
            JobHost.Run("select");
            Select("ButtonHeightAdd", "ButtonLeftSubtract");
            Assert.Equal("10m", Show("TextDistance", "text"));
            // GvrMain's z is 8 minus the distance: 10 m gives -2. The height and left buttons move
            // y and x by 1.
            Assert.Equal("-1,1,-2", Show("GvrMain", "position"));
            // The controls canvas moves sideways with the head.
            Assert.Equal("-1,0,4", Show("PlayingCanvas", "position"));

            // Reloading the scene keeps the placement, so it is saved between starts.
            Engine.LoadScene("OblevanPlayerScene");
            UntilPlaying();
            Assert.Equal("10m", Show("TextDistance", "text"));
            Assert.Equal("-1,1,-2", Show("GvrMain", "position"));

            // The reset returns to 8 m at the origin, and the reset is saved too.
            Select("CanvasReset/ButtonMainCameraReset");
            Assert.Equal("8m", Show("TextDistance", "text"));
            Assert.Equal("0,0,0", Show("GvrMain", "position"));
            Engine.LoadScene("OblevanPlayerScene");
            UntilPlaying();
            Assert.Equal("0,0,0", Show("GvrMain", "position"));
        }

        [Fact]
        public void Job8DistanceStaysWithin5To20()
        {
            Play();
            Select("ButtonOSDControl", "ButtonDistanceSubtract");
            // Five steps down from 8 m would reach 3 m; the distance stops at 5 m, and z = 8 - 5 =
            // 3.
            JobHost.Run(Enumerable.Repeat("select", 4).ToArray());
            Assert.Equal("5m", Show("TextDistance", "text"));
            Assert.Equal("0,0,3", Show("GvrMain", "position"));
            Select("ButtonDistanceAdd");
            // Sixteen steps up from 5 m would reach 21 m; it stops at 20 m, and z = 8 - 20 = -12.
            JobHost.Run(Enumerable.Repeat("select", 15).ToArray());
            Assert.Equal("20m", Show("TextDistance", "text"));
            Assert.Equal("0,0,-12", Show("GvrMain", "position"));
        }

        [Fact]
        public void Job9SettingsListTheTracksInPagesAndSwitchThem()
        {
            JobHost.Start("OblevanPlayerScene", JobHost.Settings("fileUrl", JobHost.TracksVideo()));
            UntilPlaying();
            Select("ButtonOSDControl", "ButtonPlaySetting");
            Assert.Equal("True", Show("PlaySettingCanvas", "active"));
            Assert.Equal("False", Show("PlayingCanvas", "active"));

            Select("ButtonAudio");
            Assert.Equal("  eng", Show("ButtonStreamInfo0/Text", "text"));
            Assert.Equal("  Commentary", Show("ButtonStreamInfo1/Text", "text"));
            // Only two audio tracks, so the third button is hidden and there is no next page.
            Assert.Equal("False", Show("ButtonStreamInfo2", "active"));
            Assert.Equal("False", Show("ButtonNextPage", "active"));
            // The marker sits on the current track, which starts as the first.
            Assert.Equal(Show("ButtonStreamInfo0", "position"), Show("ImageSelected", "position"));
            Select("ButtonStreamInfo1");
            // The current audio stream is the index of the chosen button (zero-based).
            Assert.Equal("1", Call("GetCurrentAudioStream 0"));
            Assert.Equal(Show("ButtonStreamInfo1", "position"), Show("ImageSelected", "position"));

            Select("ButtonSubtitle", "ButtonNextPage");
            // Five subtitle tracks on four buttons: page 2 holds only the fifth, "ita".
            Assert.Equal("  ita", Show("ButtonStreamInfo0/Text", "text"));
            Assert.Equal("False", Show("ButtonStreamInfo1", "active"));
            Select("ButtonStreamInfo0");
            // The fifth subtitle is index 4.
            Assert.Equal("4", Call("GetCurrentSubtitle 0"));
            Assert.Equal("True", Show("ImageSelected", "active"));
            Select("ButtonPreviousPage");
            Assert.Equal("  eng", Show("ButtonStreamInfo0/Text", "text"));
            // Back on page 1 the selected track is not shown, so the marker hides.
            Assert.Equal("False", Show("ImageSelected", "active"));

            Select("ButtonClosePlaySetting");
            Assert.Equal("False", Show("PlaySettingCanvas", "active"));
            Assert.Equal("True", Show("PlayingCanvas", "active"));
        }

        // Each mode button shows its screens and puts the marker on itself; dome modes get a dome.
        [Fact]
        public void Job10PlayModesSetUpTheirScreensAndTheMarker()
        {
            Play();
            Select("ButtonOSDControl", "ButtonPlaySetting", "ButtonPlayMode");
            // Before any press the marker is on ButtonCurved, the curved screen the player starts
            // on.
            Assert.Equal(Show("ButtonCurved", "position"), Show("ImageSelected", "position"));
            // Expected active screens are listed in the order of the screens array below, which is
            // how the shown string is built.
            var modes = new (string Button, string Screens, bool Dome)[]
            {
                ("Button360", "Screen180A Screen180B", true), ("Button360SBS", "Screen180A Screen180B", true),
                ("Button360TB", "Screen180A Screen180B", true),
                ("Button180SBS", "Screen180A Screen180B", true), ("Button180TB", "Screen180A Screen180B", true),
                ("ButtonCurved", "CurvedScreen2D", false), ("Button2D", "Screen2D", false),
                ("ButtonNextPage", "Screen2D", false), ("ButtonSBS", "Screen3DA Screen3DB", false), ("ButtonTB", "Screen3DA Screen3DB", false),
            };
            string[] screens = { "Screen2D", "Screen3DA", "Screen3DB", "Screen180A", "Screen180B", "CurvedScreen2D", "CurvedScreen2DA", "CurvedScreen2DB" };
            foreach (var mode in modes)
            {
                // The dome mesh is cleared before each press, so the check below shows whether
                // this press built one.
                Example.Host.Find("Screen180A").GetComponent<MeshFilter>().mesh = null;
                Select(mode.Button);
                string shown = string.Join(" ", screens.Where(s => Show(s, "active") == "True"));
                Assert.True(mode.Screens == shown, mode.Button + " shows " + shown);
                Assert.Equal(mode.Dome, Example.Host.Find("Screen180A").GetComponent<MeshFilter>().mesh?.name == "dome");
                // ButtonNextPage only turns the page: the screens stay those of Button2D and the
                // marker is not checked.
                if (mode.Button != "ButtonNextPage")
                {
                    Assert.Equal(Show(mode.Button, "position"), Show("ImageSelected", "position"));
                    Assert.Equal("True", Show("ImageSelected", "active"));
                }
            }
            // After the table the second mode page is the one showing.
            Assert.Equal("True", Show("PanelPlayModePage2", "active"));

            // 180 2D maps the video at twice its width onto Screen360, and shows it alone.
            Select("ButtonPreviousPage", "Button180");
            Assert.Equal("Screen360", string.Join(" ", screens.Append("Screen360").Where(s => Show(s, "active") == "True")));
            Material sphere = Example.Host.Find("Screen360").GetComponent<Renderer>().material;
            // The sphere shares the flat screen's texture instead of a copy.
            Assert.Same(Example.Host.Find("Screen2D").GetComponent<Renderer>().material.mainTexture, sphere.mainTexture);
            // A texture scale of 2 across maps the video at twice its width.
            Assert.Equal(2, sphere.GetTextureScale("_MainTex").x);
            Assert.Equal(Show("Button180", "position"), Show("ImageSelected", "position"));
        }

        // The curved/flat switch changes the screen and the sprite and is saved for the next start.
        [Fact]
        public void Job10CurvedFlatSwitchIsSavedAsAPreference()
        {
            Play();
            Select("ButtonOSDControl", "ButtonCurvedScreenSwitch");
            Assert.Equal("curverd_scene", Show("ButtonCurvedScreenSwitch", "sprite"));
            Assert.Equal("True", Show("Screen2D", "active"));
            Assert.Equal("False", Show("CurvedScreen2D", "active"));

            // Reloading the scene keeps the flat choice, so it is saved as a preference.
            Engine.LoadScene("OblevanPlayerScene");
            UntilPlaying();
            Assert.Equal("curverd_scene", Show("ButtonCurvedScreenSwitch", "sprite"));
            Assert.Equal("True", Show("Screen2D", "active"));
            Select("ButtonOSDControl", "ButtonCurvedScreenSwitch");
            Assert.Equal("plane_scene", Show("ButtonCurvedScreenSwitch", "sprite"));
            Assert.Equal("True", Show("CurvedScreen2D", "active"));
            Assert.Equal("False", Show("Screen2D", "active"));
        }

        [Fact]
        public void Job11LightSwitchAndRecentre()
        {
            Play("type360", "vr_360_video");
            // The light switch is reached from the settings page here, starting from the 360
            // controls.
            Select("ButtonOSD360Control", "ButtonPlaySetting", "ButtonAudio", "ButtonLightSwitch");
            Assert.Equal("True", Show("PanelLightSwitch", "active"));
            Assert.Equal(Show("ButtonLightSwitchShow", "position"), Show("ImageSelected", "position"));
            Assert.Equal("  OFF", Show("TextSwitchShow", "text"));
            Select("ButtonLightSwitchShow");
            Assert.Equal("  ON", Show("TextSwitchShow", "text"));
            // Selecting again with the gaze unchanged switches the light back off.
            JobHost.Run("select");
            Assert.Equal("  OFF", Show("TextSwitchShow", "text"));

            // The camera is turned by hand, and the recentre must bring it back to identity.
            Camera.main.transform.localRotation = Quaternion.Euler(10, 70, 0);
            Select("resetButton", "ButtonPositionResetShow");
            Assert.Equal(Quaternion.identity, Camera.main.transform.localRotation);
        }

        [Fact]
        public void Job12VisualChartOpensAndCloses()
        {
            Play();
            Select("ButtonOSDControl", "ButtonVisualChart");
            Assert.Equal("True", Show("VisualChartCanvas", "active"));
            Assert.Equal("False", Show("PlayingCanvas", "active"));
            Select("ButtonCloseVisualChart");
            Assert.Equal("False", Show("VisualChartCanvas", "active"));
            Assert.Equal("True", Show("PlayingCanvas", "active"));
        }

        // Cardboard: the control canvas shows the controls, gazing at a control restarts the idle
        // time (300 frames), and they hide after it.
        [Fact]
        public void Job13CardboardControlsHideWhenIdleAndComeBack()
        {
            Play();
            // On Cardboard the controls start hidden.
            Assert.Equal("False", Show("PlayingCanvas", "active"));
            Select("ButtonOSDControl");
            Assert.Equal("True", Show("PlayingCanvas", "active"));
            Assert.True(Camera.main.GetComponent<Reticle>().Shown);
            // Gazing at a control, even after a second gazing at nothing, sets the idle time back
            // to its default.
            JobHost.Run("gaze", "wait 1", "gaze ButtonPlay", "wait 0.1");
            Assert.Equal(VDGlobals.OSDShowDefaultTime, VDGlobals.OSDShowTime);
            // 5.5 s gazing at nothing is past the idle time; the controls and the reticle hide,
            // and the control canvas stays to bring them back.
            JobHost.Run("gaze", "wait 5.5");
            Assert.Equal("False", Show("PlayingCanvas", "active"));
            Assert.Equal("True", Show("osdControlCanvas", "active"));
            Assert.False(Camera.main.GetComponent<Reticle>().Shown);
            Select("ButtonOSDControl");
            Assert.Equal("True", Show("PlayingCanvas", "active"));
        }

        // Oculus: a click toggles the controls and closes the settings; the click that completes a
        // gaze selection is not a toggle.
        [Fact]
        public void Job13OculusClickTogglesTheControlsUnlessItCompletedASelection()
        {
            // The static flag outlives scenes and tests, so it is cleared before the start, or a
            // stale completed selection would swallow the first click.
            VRGazeHandler.s_IsSelectionComplete = false;
            JobHost.Start("OblevanPlayerScene", JobHost.Settings("fileUrl", Movie), "Oculus");
            UntilPlaying();
            JobHost.Run("click");
            Assert.Equal("True", Show("PlayingCanvas", "active"));
            Assert.Equal("False", Show("ButtonClosePlaySetting", "active"));
            JobHost.Run("click");
            Assert.Equal("False", Show("PlayingCanvas", "active"));
            // The last click of this line completes the gaze selection of ButtonPlaySetting, so it
            // opens the settings instead of toggling the controls.
            JobHost.Run("click", "gaze ButtonPlaySetting", "select", "click");
            Assert.Equal("True", Show("PlaySettingCanvas", "active"));
            // A click with the settings open closes them and leaves the controls showing.
            JobHost.Run("click");
            Assert.Equal("False", Show("PlaySettingCanvas", "active"));
            Assert.Equal("True", Show("PlayingCanvas", "active"));
        }

        // 360: the controls come up before the camera, wherever it looks.
        [Fact]
        public void Job13In360ModesTheCanvasesArePlacedBeforeTheCamera()
        {
            Play("type360", "vr_360_video");
            // Turned 90° about Y, the camera looks along +x.
            Camera.main.transform.localRotation = Quaternion.Euler(0, 90, 0);
            Select("ButtonOSD360Control");
            JobHost.Run("wait 0.1");
            // So the canvas comes up 6 m along +x and 2 m up, and shares the camera's rotation.
            Assert.Equal("6,2,0", Show("PlayingCanvas", "position"));
            Assert.Equal(Camera.main.transform.rotation, GameObject.Find("PlayingCanvas").transform.rotation);
        }

        [Fact]
        public void Job14PublicCallsReachTheCore()
        {
            // qualityCode 3 comes back later from GetOutQuality.
            Play("qualityCode", "3");
            // An info message from the core (a buffering notice) leaves the player working, and
            // Play resumes it from a pause.
            com.unity3d.player.UnityPlayer.UnitySendMessage("VideoPlayer", "AcceptInfo", "701");
            JobHost.Run("wait 0.1");
            Call("Pause");
            Assert.Equal("False", Call("IsPlaying"));
            Call("Play");
            Assert.Equal("True", Call("IsPlaying"));
            Call("SetPlaySpeed 2");
            Assert.Equal("2", Call("GetPlaySpeed"));
            Call("SetSubTitleDelay 1.5");
            Assert.Equal("1.5", Call("GetSubTitleDelay 0"));
            Call("SetSubtitleVisible False");
            Assert.Equal("False", Call("GetSubtitleVisible"));
            Call("SetSubtitleColor 255");
            Call("SetSubtitleStyle 2");
            Call("SetSubtitleBottom 1 0.75");
            Assert.Equal("255 2 0.75", Call("GetSubtitleColor") + " " + Call("GetSubtitleStyle") + " " + Call("GetSubtitlePos"));
            // The getters show the argument order: color 7, position 0.25, style 3, delay 0.5. The
            // second argument (2) is not read back by any of these getters.
            Call("SetDefaultSubtitleProperty 7 2 0.25 3 0.5");
            Assert.Equal("7 3 0.25 0.5", Call("GetSubtitleColor") + " " + Call("GetSubtitleStyle") + " " + Call("GetSubtitlePos") + " " + Call("GetSubTitleDelay 0"));
            // The Video helper's 320x240 size comes back from the core.
            Assert.Equal("320x240", Call("GetResolution"));
            Assert.True(int.Parse(Call("GetBitrate")) > 0);
            Assert.Equal("100 False direct 3", Call("GetPercentage") + " " + Call("IsCaching") + " " + Call("GetOutType") + " " + Call("GetOutQuality"));
            // The test video has no chapters: a count of 0 and a current chapter of -1.
            Assert.Equal("0 -1", Call("GetChapterCount") + " " + Call("GetCurrentChapter"));
            // The open time is only expected within 1 to 3000.
            Assert.InRange(int.Parse(Call("GetOpenTime")), 1, 3000);
        }
    }
}
