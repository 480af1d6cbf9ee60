// The jobs of the poster wall scene (JOBS.md 15-22), driven as the example drives them, on a local
// storage folder of the tests' own and the Samba share that .ci/run starts, and the rules and
// error paths they rest on.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using Example;
using LocalPosterWall;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

namespace Tests
{
    public class PosterWallJobTests
    {
        static readonly string Files = Application.persistentDataPath;
        static readonly string Storage = Path.Combine(JobHost.Dir, "posterwall-storage");
        static readonly string Many = Path.Combine(Storage, "many");
        static readonly string One = Path.Combine(Storage, "one");
        static readonly string Share = "/tmp/oblevan-samba/share/00-posterwall";
        static readonly string Servers = Path.Combine(Files, "vms_servers.json");

        // 127.0.0.1 and oblevan on the keyboard's lower-case layout.
        static readonly int[] Loopback = { 1, 2, 7, 38, 10, 38, 10, 38, 1 };
        static readonly int[] Oblevan = { 19, 35, 29, 13, 34, 21, 36 };

        // Local storage: "many" with nine short videos (two poster pages), "one" with a 62 s film;
        // the last scan found both unless `scanned` is false. Then the poster wall scene.
        static void Start(bool scanned = true)
        {
            for (int i = 1; i <= 9; i++)
            {
                JobHost.Video(Path.Combine(Many, "clip" + i + ".mp4"), 1);
            }
            JobHost.Video(Path.Combine(One, "film.mp4"), 62);
            Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", Storage);
            Directory.CreateDirectory(Files);
            string folders = Path.Combine(Files, "local_video_folders.txt");
            File.Delete(folders);
            if (scanned)
            {
                File.WriteAllLines(folders, new[] { Many, One });
            }
            JobHost.Start("PosterWallScene", JobHost.Settings());
            JobHost.Run("wait 1");
        }

        // The share's test folder: "inner" (one clip), seven short videos and a 62 s film (two pages).
        static void MakeShare()
        {
            JobHost.Video(Path.Combine(Share, "inner", "clip.mp4"), 1);
            for (int i = 1; i <= 7; i++)
            {
                JobHost.Video(Path.Combine(Share, "p" + i + ".mp4"), 1);
            }
            JobHost.Video(Path.Combine(Share, "z-film.mp4"), 62);
        }

        // The saved servers as the server manager keeps them: none, or 127.0.0.1 with this password
        // (then the other addresses, with the same login).
        static void SaveServer(string password, params string[] others)
        {
            File.Delete(Servers);
            if (password != null)
            {
                Directory.CreateDirectory(Files);
                File.WriteAllText(Servers, "[" + string.Join(",", new[] { "127.0.0.1" }.Concat(others).Select((ip, i) =>
                    "{\"Ip\":\"" + ip + "\",\"Domain\":\"\",\"UserName\":\"oblevan\",\"Password\":\"" + password
                    + "\",\"Type\":\"smb\",\"Path\":\"/\",\"Port\":-1,\"Sid\":" + (i + 1) + "}")) + "]");
            }
        }

        static JsonElement[] Saved()
        {
            return File.Exists(Servers) ? JsonDocument.Parse(File.ReadAllText(Servers)).RootElement.EnumerateArray().ToArray() : new JsonElement[0];
        }

        static void Select(params string[] names)
        {
            foreach (string name in names)
            {
                JobHost.Run("gaze " + name, "select");
            }
        }

        static void Type(string editor, params int[] keys)
        {
            Select(editor);
            Select(keys.Select(k => "Key" + k).ToArray());
        }

        static string Text(string name)
        {
            return Host.Find(name).GetComponent<Text>().text;
        }

        static bool Shown(string name)
        {
            return Host.Find(name).activeSelf;
        }

        static void WaitFor(Func<bool> done, double seconds = 20)
        {
            for (double t = 0; !done() && t < seconds; t += 0.1)
            {
                Engine.Run(0.1);
            }
            Assert.True(done());
        }

        // The poster page has its thumbnails and its swipe effect has ended.
        static void WaitThumbnails()
        {
            JobHost.Run("wait 0.3");
            WaitFor(() => Host.Find("PanelPosterWall").GetComponent<PosterWallController>().m_needLoadImagesCount == 0);
            JobHost.Run("wait 0.3");
        }

        // The SMB wall has loaded a folder whose first tile is `first`.
        static void WaitSmb(string first)
        {
            WaitFor(() => Shown("ButtonSmbFile0") && Text("ButtonSmbFile0/TextName") == first);
        }

        // Opens 127.0.0.1 (listed first), the share and the test folder.
        static void OpenTestFolder()
        {
            Select("ButtonSmb");
            JobHost.Run("wait 1");
            Select("ButtonSmbServer0");
            WaitSmb("videos");
            Assert.False(Shown("ButtonBackToFolder"));
            EnterTestFolder();
        }

        // From the share list: the share, then the test folder.
        static void EnterTestFolder()
        {
            Select("ButtonSmbFile0");
            WaitFor(() => Shown("ButtonSmbFile0") && Text("ButtonSmbFile0/TextName") != "videos");
            Select(Enumerable.Range(0, 8).Select(i => "ButtonSmbFile" + i).First(t => Shown(t) && Text(t + "/TextName") == "00-posterwall"));
            WaitSmb("inner");
        }

        // The player scene plays the chosen file: it shows the file's length and its time moves on.
        static void AssertPlays(string file, string duration)
        {
            WaitFor(() => Engine.ActiveSceneName == "OblevanPlayerScene", 5);
            Assert.Equal(file, GameObject.Find("PosterWallSceneMsg").GetComponent<SceneMsg>().fileUrl);
            WaitFor(() => Text("TextDuration").Contains(duration), 10);
            Assert.NotNull(GameObject.Find("VideoPlayer"));
            string time = Text("TextPlayTime");
            JobHost.Run("wait 1.2");
            Assert.NotEqual(time, Text("TextPlayTime"));
        }

        [Fact]
        public void Job15_FolderWallOpensAPagedPosterWallWithThumbnailsAndBack()
        {
            Start();
            Assert.Equal("many", Text("ButtonFolder0/TextName"));
            Assert.Equal("one", Text("ButtonFolder1/TextName"));
            Assert.False(Shown("ButtonFolder2"));
            Assert.Equal("1/1", Text("TextPage"));

            Select("ButtonFolder0");
            WaitThumbnails();
            Assert.False(Shown("PanelFolderWall"));
            Assert.True(Shown("ButtonBackToFolder"));
            Assert.Equal("1/2", Text("TextPage"));
            Assert.Equal("clip1.mp4", Text("ButtonPoster0/TextName"));
            Assert.Equal("clip8.mp4", Text("ButtonPoster7/TextName"));
            Assert.All(Enumerable.Range(0, 8), i => Assert.NotNull(Host.Find("ButtonPoster" + i).GetComponent<Image>().sprite));
            Assert.True(Shown("SwipeBar"));

            // The last page holds the one video left, and there is no page after it.
            JobHost.Run("swipe down");
            WaitThumbnails();
            Assert.Equal("2/2", Text("TextPage"));
            Assert.Equal("clip9.mp4", Text("ButtonPoster0/TextName"));
            Assert.False(Shown("ButtonPoster1"));
            Assert.Equal(-200, Host.Find("SwipeBarHandle").transform.localPosition.y, 3);
            JobHost.Run("swipe down", "wait 0.5");
            Assert.Equal("2/2", Text("TextPage"));

            JobHost.Run("swipe up");
            WaitThumbnails();
            Assert.Equal("1/2", Text("TextPage"));
            Assert.Equal("clip1.mp4", Text("ButtonPoster0/TextName"));

            Select("ButtonBackToFolder");
            Assert.True(Shown("PanelFolderWall"));
            Assert.False(Shown("PanelPosterWall"));
            Assert.False(Shown("ButtonBackToFolder"));
            Assert.Equal("1/1", Text("TextPage"));

            // Back at once and into the folder of one video: the thumbnails of the first folder
            // that come late show none of its posters.
            Select("ButtonFolder0");
            JobHost.Run("back");
            Select("ButtonFolder1");
            WaitThumbnails();
            JobHost.Run("wait 1");
            Assert.Equal("film.mp4", Text("ButtonPoster0/TextName"));
            Assert.False(Shown("ButtonPoster1"));
        }

        [Fact]
        public void Job16_ScanShowsTheBarThenReloadsTheFolderWall()
        {
            Start(scanned: false);
            Assert.False(Shown("ButtonFolder0"));

            // The scan's end comes through the UI-thread queue, at the next frame at the soonest.
            JobHost.Run("gaze ButtonScan");
            Host.Execute("select");
            Assert.True(Shown("ImageLoadingBase"));
            Assert.False(Shown("ButtonScan"));
            Assert.False(Shown("PanelFolderWall"));
            WaitFor(() => !Shown("ImageLoadingBase"));
            Assert.True(Shown("ButtonScan"));
            Assert.True(Shown("PanelFolderWall"));
            Assert.Equal("many", Text("ButtonFolder0/TextName"));
            Assert.Equal("one", Text("ButtonFolder1/TextName"));
            Assert.Equal("1/1", Text("TextPage"));
        }

        [Fact]
        public void Job17_APosterFadesOutAndThePlayerPlaysItsFile()
        {
            Start();
            Select("ButtonFolder1");
            WaitThumbnails();
            Assert.Equal("film.mp4", Text("ButtonPoster0/TextName"));

            Select("ButtonPoster0");
            Assert.True(Camera.main.GetComponent<VRStandardAssets.Utils.VRCameraFade>().IsFaded);
            AssertPlays(Path.Combine(One, "film.mp4"), "00:01:02");
        }

        [Fact]
        public void Job18_SmbSourceListsDeletesAndScansServers()
        {
            SaveServer("oblevan", "localhost");
            Start();
            Select("ButtonSmb");
            JobHost.Run("wait 1");
            Assert.True(Shown("PanelRemoteList"));
            Assert.False(Shown("PanelFolderWall"));
            Assert.Equal("127.0.0.1", Text("ButtonSmbServer0/TextName"));
            Assert.Equal("localhost", Text("ButtonSmbServer1/TextName"));
            Assert.False(Shown("ButtonSmbServer2"));

            Select("ButtonSmbServer0/ButtonDelete");
            Assert.False(Shown("ButtonSmbServer0"));
            Assert.Equal("localhost", Assert.Single(Saved()).GetProperty("Ip").GetString());

            // Listed again, the server left is listed once.
            Select("ButtonLocal", "ButtonSmb");
            JobHost.Run("wait 1");
            Assert.Equal("localhost", Text("ButtonSmbServer0/TextName"));
            Assert.False(Shown("ButtonSmbServer1"));

            Select("ButtonScanSmb");
            WaitFor(() => Shown("ButtonSmbServer1"), 5);
            Assert.Equal("127.0.0.1", Text("ButtonSmbServer1/TextName"));

            Select("ButtonLocal");
            Assert.False(Shown("PanelRemoteList"));
            Assert.True(Shown("PanelFolderWall"));

            // More saved servers than buttons: the buttons list the first ones.
            SaveServer("oblevan", Enumerable.Range(1, 6).Select(i => "host" + i).ToArray());
            Start();
            string log = PlayerJobTests.Logged(() =>
            {
                Select("ButtonSmb");
                JobHost.Run("wait 1");
            });
            Assert.Equal("host5", Text("ButtonSmbServer5/TextName"));
            Assert.DoesNotContain("Exception", log);
        }

        [Fact]
        public void Job19_KeyboardAddsAServerThatLogsIn()
        {
            SaveServer(null);
            Start();
            Select("ButtonSmb");
            JobHost.Run("wait 1");
            Select("ButtonAddSmb");
            Assert.True(Shown("CanvasRemoteInfoInput"));
            Assert.False(Shown("CanvasMovieBrowser"));
            Select("ButtonCancel");
            Assert.False(Shown("CanvasRemoteInfoInput"));
            Assert.True(Shown("CanvasMovieBrowser"));

            Select("ButtonAddSmb");
            Select("EditorDomain", "KeyCaps");
            Assert.Equal("Q", Text("Key11/Text"));
            Select("KeySymbol");
            Assert.Equal("[", Text("Key11/Text"));
            Assert.False(Shown("Key33"));
            Select("Key11", "KeySpace");
            Assert.Equal("[ ", Text("EditorDomain/Text"));
            Select("KeyDelete", "KeyDelete", "KeyDelete", "KeySymbol");
            Assert.Equal("", Text("EditorDomain/Text"));
            Assert.True(Shown("Key33"));
            Assert.Equal("Q", Text("Key11/Text"));
            Select("KeyCaps");
            Assert.Equal("q", Text("Key11/Text"));
            Type("EditorUsername", Oblevan);
            Type("EditorPassword", Oblevan);

            // Without an address the login fails.
            Select("ButtonOk");
            WaitFor(() => Shown("CanvasRemoteInfoInput/ShowMessage"), 10);
            Assert.Equal("Connect Wrong", Text("CanvasRemoteInfoInput/ShowMessage/Message"));
            Assert.Empty(Saved());

            Type("EditorAddr", Loopback);
            Assert.Equal("127.0.0.1", Text("EditorAddr/Text"));
            Select("ButtonOk");
            WaitFor(() => !Shown("CanvasRemoteInfoInput"), 10);
            JobHost.Run("wait 0.5");
            Assert.True(Shown("CanvasMovieBrowser"));
            Assert.Equal("127.0.0.1", Text("ButtonSmbServer0/TextName"));
            JsonElement saved = Assert.Single(Saved());
            Assert.Equal("oblevan", saved.GetProperty("UserName").GetString());
            Assert.Equal("oblevan", saved.GetProperty("Password").GetString());
        }

        // A wrong login shows "Connect Wrong" and saves nothing; the right one for a server already
        // saved updates it rather than adding a second.
        [Fact]
        public void WrongLoginSavesNothingAndTheSameServerIsUpdated()
        {
            SaveServer("old");
            Start();
            Select("ButtonSmb");
            JobHost.Run("wait 1");
            Select("ButtonAddSmb");
            Type("EditorAddr", Loopback);
            Type("EditorUsername", Oblevan);
            Type("EditorPassword", Oblevan);
            Select("KeyDelete", "Key32");
            Select("ButtonOk");
            WaitFor(() => Shown("CanvasRemoteInfoInput/ShowMessage"), 10);
            Assert.Equal("Connect Wrong", Text("CanvasRemoteInfoInput/ShowMessage/Message"));
            Assert.True(Shown("CanvasRemoteInfoInput"));
            Assert.Equal("old", Assert.Single(Saved()).GetProperty("Password").GetString());

            Select("EditorPassword", "KeyDelete", "Key36", "ButtonOk");
            WaitFor(() => !Shown("CanvasRemoteInfoInput"), 10);
            JobHost.Run("wait 0.5");
            JsonElement saved = Assert.Single(Saved());
            Assert.Equal("oblevan", saved.GetProperty("Password").GetString());
            Assert.Equal(1, saved.GetProperty("Sid").GetInt32());
            Assert.Equal("127.0.0.1", Text("ButtonSmbServer0/TextName"));
            Assert.False(Shown("ButtonSmbServer1"));
        }

        [Fact]
        public void Job20_BrowsesTheShareByPagesAndPlaysAFile()
        {
            MakeShare();
            SaveServer("oblevan");
            Start();
            OpenTestFolder();
            Assert.True(GameObject.Find("PosterWallSceneMsg").GetComponent<SceneMsg>().m_IsInSmbFilePanel);
            Assert.True(Shown("ButtonBackToFolder"));
            Assert.Equal("1/2", Text("TextPage"));
            Assert.Equal("p7.mp4", Text("ButtonSmbFile7/TextName"));

            JobHost.Run("swipe down", "wait 0.5");
            Assert.Equal("2/2", Text("TextPage"));
            Assert.Equal("z-film.mp4", Text("ButtonSmbFile0/TextName"));
            Assert.False(Shown("ButtonSmbFile1"));

            Select("ButtonSmbFile0");
            AssertPlays("smb://oblevan:oblevan@127.0.0.1/videos/00-posterwall/z-film.mp4", "00:01:02");
        }

        // Back and the back-to-folder button both go up one level, down to the share list, where the
        // button hides and back falls to the menu's default (the app ends).
        [Fact]
        public void SmbGoesUpFromASubFolderToTheShareListThenBackQuits()
        {
            MakeShare();
            SaveServer("oblevan");
            Start();
            OpenTestFolder();

            // The server opened again from the list starts at its shares, with the button hidden;
            // back from its share goes to the shares.
            Select("ButtonSmbServer0");
            WaitSmb("videos");
            Assert.False(Shown("ButtonBackToFolder"));
            Select("ButtonSmbFile0");
            WaitFor(() => Shown("ButtonSmbFile0") && Text("ButtonSmbFile0/TextName") != "videos");
            JobHost.Run("back");
            WaitSmb("videos");

            EnterTestFolder();
            Select("ButtonSmbFile0");
            WaitSmb("clip.mp4");

            JobHost.Run("back");
            WaitSmb("inner");
            Assert.False(Engine.QuitRequested);
            Select("ButtonBackToFolder");
            WaitFor(() => Enumerable.Range(0, 8).Any(i => Shown("ButtonSmbFile" + i) && Text("ButtonSmbFile" + i + "/TextName") == "00-posterwall"));
            Assert.True(Shown("ButtonBackToFolder"));
            Select("ButtonBackToFolder");
            WaitSmb("videos");
            Assert.False(Shown("ButtonSmbFile1"));
            Assert.False(Shown("ButtonBackToFolder"));

            JobHost.Run("back");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void Job21_BackTakesThePostersToTheFoldersThenEndsTheApp()
        {
            Start();
            Select("ButtonFolder0");
            WaitThumbnails();

            JobHost.Run("back");
            Assert.True(Shown("PanelFolderWall"));
            Assert.False(Shown("PanelPosterWall"));
            Assert.False(Shown("ButtonBackToFolder"));
            Assert.Equal("1/1", Text("TextPage"));
            Assert.False(Engine.QuitRequested);

            JobHost.Run("back");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void Job22_EscapeOrHomeEndsTheApp()
        {
            foreach (string key in new[] { "Escape", "Home" })
            {
                Start();
                JobHost.Run("key " + key);
                Assert.True(Engine.QuitRequested, key);
            }
        }
    }
}
