// The host's part: what the poster wall scene file holds (PosterWallScene): the shared scene
// message (unless an earlier scene kept one), the camera rig, the movie browser canvas with the
// folder, poster and SMB file walls and the server list, the SMB server input canvas with its
// keyboard, and the back-button menu, with their wiring.
using LocalPosterWall;
using UnityEngine;
using UnityEngine.UI;
using static Example.SceneKit;

namespace Example
{
    /// <summary>
    /// Builds the poster wall scene; Host.Setup registers Build under PosterWallScene.
    /// </summary>
    static class PosterWallScene
    {
        // UpdateKeyText's lower-case layout, keys 1 to 40.
        const string Keys = "1234567890qwertyuiopasdfghjkl:zxcvbnm./@";

        public static void Build()
        {
            // Clearing first keeps the previous scene's gaze actions from firing on this scene's
            // objects.
            Host.ClearWiring();
            if (GameObject.Find("PosterWallSceneMsg") == null)
            {
                Obj("PosterWallSceneMsg", null, typeof(SceneMsg));
            }
            Rig();

            // The handler goes on the canvas last, so that the walls and the server list start
            // before it hides them.
            GameObject browser = Ui("CanvasMovieBrowser", null, 0, 0, 1000, 700);
            browser.transform.localPosition = new Vector3(0, 0, 6);
            // mb is assigned only near the end, so the browser's buttons are wired with lambdas
            // that read mb when they fire; method groups would need the instance now.
            MovieBroswerHandler mb = null;
            // Made with no action and wired right after, so each source button passes itself to
            // SourceTypeBtnSelected.
            GameObject btnLocal = Button("ButtonLocal", browser, -400, 300, null);
            GameObject btnSmb = Button("ButtonSmb", browser, -300, 300, null);
            Host.Wire(btnLocal, () => mb.SourceTypeBtnSelected(btnLocal));
            Host.Wire(btnSmb, () => mb.SourceTypeBtnSelected(btnSmb));
            GameObject btnScan = Button("ButtonScan", browser, 400, 300, () => mb.ScanBtnSelected());
            GameObject btnBack = Button("ButtonBackToFolder", browser, -450, 0, () => mb.BackToFolderBtnSelected());
            GameObject btnPre = Button("ButtonPrePage", browser, 450, 100, () => mb.PrePageBtnSelected());
            GameObject btnNext = Button("ButtonNextPage", browser, 450, -100, () => mb.NextPageBtnSelected());
            Text textPage = Label("TextPage", browser, 0, -300, string.Empty);
            // The loading bar with its flare, and the swipe bar with its full-height handle, start
            // hidden.
            GameObject loadingBase = Ui("ImageLoadingBase", browser, -150, 0, 300, 10, typeof(Image));
            GameObject loadingFlare = Ui("ImageLoadingFlare", browser, -150, 0, 20, 10, typeof(Image));
            loadingBase.SetActive(false);
            loadingFlare.SetActive(false);
            GameObject swipeBar = Ui("SwipeBar", browser, 480, 0, 10, 400, typeof(Image));
            GameObject swipeHandle = Ui("SwipeBarHandle", swipeBar, 0, 0, 10, 400, typeof(Image));
            swipeBar.SetActive(false);

            GameObject folderPanel = Ui("PanelFolderWall", browser, 0, 0, 800, 400);
            // Eight tiles, each selecting through mb.FolderBtnSelected with itself; Wall then
            // hands their buttons, images and TextName texts to the folder controller.
            GameObject[] folders = Tiles("ButtonFolder", folderPanel, typeof(ButtonFolderAttribute), t => mb.FolderBtnSelected(t));
            // All three walls share one page text, swipe bar and handle.
            Wall(folderPanel.AddComponent<FolderWallController>(), folders, textPage, swipeBar, swipeHandle);

            GameObject posterPanel = Ui("PanelPosterWall", browser, 0, 0, 800, 400);
            GameObject[] posters = Tiles("ButtonPoster", posterPanel, typeof(ButtonPosterAttribute), t => mb.PosterBtnSelected(t));
            Text loading = Label("TextLoading", posterPanel, 0, 0, string.Empty);
            PosterWallController poster = posterPanel.AddComponent<PosterWallController>();
            Wall(poster, posters, textPage, swipeBar, swipeHandle);
            // The poster wall alone also receives the loading text.
            Set(poster, "m_TextLoaing", loading);

            GameObject smbPanel = Ui("PanelSmbFileWall", browser, 0, 0, 800, 400);
            GameObject[] smbFiles = Tiles("ButtonSmbFile", smbPanel, typeof(ButtonSmbFileAttribute), t => mb.SmbFileBtnSelected(t));
            SmbFileWallController smbWall = smbPanel.AddComponent<SmbFileWallController>();
            Wall(smbWall, smbFiles, textPage, swipeBar, swipeHandle);

            GameObject remotePanel = Ui("PanelRemoteList", browser, -400, 0, 200, 600);
            PanelRemoteListCtroller remote = remotePanel.AddComponent<PanelRemoteListCtroller>();
            // Six rows at y 200, 130, 60, -10, -80 and -150, hidden at first; server is declared
            // inside the loop, so each select and delete lambda gets its own row.
            GameObject[] servers = new GameObject[6];
            for (int i = 0; i < servers.Length; i++)
            {
                GameObject server = Ui("ButtonSmbServer" + i, remotePanel, 0, 200 - 70 * i, 180, 60, typeof(Image), typeof(Button),
                                       typeof(ButtonSmbAttribute), typeof(VRStandardAssets.Utils.VRGazeHandler));
                Label("TextName", server, 0, 0, string.Empty);
                Host.Wire(server, () => mb.SmbBtnSelected(server));
                // Delete calls the list controller, which already exists, while selecting the row
                // goes through mb.
                Button("ButtonDelete", server, 80, 0, () => remote.OnDelete(server));
                server.SetActive(false);
                servers[i] = server;
            }
            Button("ButtonAddSmb", remotePanel, -50, -260, () => mb.AddSmbBtnSelected());
            Button("ButtonScanSmb", remotePanel, 50, -260, remote.ScanSmbItem);
            // Each row needs a TextName child, since its Text is looked up by that name here.
            Set(remote, "m_ButtonArray", Components<Button>(servers), "m_ImageArray", Components<Image>(servers),
                "m_TextArray", System.Array.ConvertAll(servers, s => s.transform.Find("TextName").GetComponent<Text>()));

            GameObject input = Ui("CanvasRemoteInfoInput", null, 0, 0, 1000, 700, typeof(RemoteInfoInputHandler));
            input.transform.localPosition = new Vector3(0, 0, 6);
            RemoteInfoInputHandler rh = input.GetComponent<RemoteInfoInputHandler>();
            // Four fields at y 300, 240, 180 and 120; each lambda passes its own field to
            // EditorSelected.
            string[] editorNames = { "EditorAddr", "EditorDomain", "EditorUsername", "EditorPassword" };
            GameObject[] editors = new GameObject[4];
            for (int i = 0; i < editors.Length; i++)
            {
                GameObject editor = Ui(editorNames[i], input, 0, 300 - 60 * i, 400, 50, typeof(Image), typeof(VRStandardAssets.Utils.VRGazeHandler));
                Label("Text", editor, 0, 0, string.Empty);
                Host.Wire(editor, () => rh.EditorSelected(editor));
                editors[i] = editor;
            }
            // Forty name and value pairs for one Set call: entry 2i is the field name
            // m_Key(i+1)OfText and entry 2i+1 that key's Text.
            object[] fields = new object[2 * 40];
            for (int i = 0; i < 40; i++)
            {
                // Ten keys a row: key i sits in column i % 10 and row i / 10, so i = 13 gives x
                // -150, y -50, field m_Key14OfText and label r.
                GameObject key = Button("Key" + (i + 1), input, -450 + 100 * (i % 10), 20 - 70 * (i / 10), null);
                Text keyText = Label("Text", key, 0, 0, Keys[i].ToString());
                // KeySelected receives the label's object, not the key button.
                Host.Wire(key, () => rh.KeySelected(keyText.gameObject));
                fields[2 * i] = "m_Key" + (i + 1) + "OfText";
                fields[2 * i + 1] = keyText;
            }
            Set(rh, fields);
            // Each special key is made inline: Button builds the key with its handler, Label adds
            // the caption, and that Text is what the field gets.
            Set(rh, "m_KeyCapsOfText", Label("Text", Button("KeyCaps", input, -300, -270, rh.KeyCapsSelected), 0, 0, "Caps"),
                "m_KeyDeleteOfText", Label("Text", Button("KeyDelete", input, -100, -270, rh.KeyDeleteSelected), 0, 0, "Del"),
                "m_KeySymbolOfText", Label("Text", Button("KeySymbol", input, 100, -270, rh.KeySymbolSelected), 0, 0, "#+="),
                "m_KeySpaceOfText", Label("Text", Button("KeySpace", input, 300, -270, rh.KeySpaceSelected), 0, 0, "Space"));
            // OK and Cancel are wired afterwards so each passes its own object.
            GameObject ok = Button("ButtonOk", input, -100, -340, null);
            GameObject cancel = Button("ButtonCancel", input, 100, -340, null);
            Host.Wire(ok, () => rh.OkBtnSelected(ok));
            Host.Wire(cancel, () => rh.OkCancelBtnSelected(cancel));
            GameObject message = Ui("ShowMessage", input, 0, 0, 400, 100, typeof(Image));
            Label("Message", message, 0, 0, string.Empty);
            message.SetActive(false);
            Set(rh, "m_AddrOfEditor", editors[0], "m_DomainOfEditor", editors[1], "m_UsernameOfEditor", editors[2],
                "m_PasswordOfEditor", editors[3], "m_MovieBrowserCanvas", browser, "m_RemoteListCtroller", remote,
                "m_OkBtn", ok, "m_CancelBtn", cancel, "mRemoteList", remotePanel, "mShowMessage", message);
            // Hidden only after all of its references have been set.
            input.SetActive(false);

            mb = browser.AddComponent<MovieBroswerHandler>();
            // The folder controller is fetched back with GetComponent; the poster and SMB
            // controllers come from their variables.
            Set(mb, "m_PosterWallController", poster, "m_FolderWallController", folderPanel.GetComponent<FolderWallController>(),
                "m_BtnBackToFolder", btnBack, "m_ImageLoadingBase", loadingBase, "m_ImageLoadingFlare", loadingFlare,
                "m_BtnPrePage", btnPre, "m_BtnNextPage", btnNext, "m_BtnScan", btnScan, "m_BtnLocal", btnLocal, "m_BtnSmb", btnSmb,
                "m_TextPage", textPage, "m_RemoteListPanel", remotePanel, "m_RemoteInputCanvas", input,
                "m_swipeBarMovie", swipeBar, "m_SmbFileWallController", smbWall);

            // The back-button menu gets the folder and poster panels, the SMB wall controller and
            // the back-to-folder button.
            Set(Obj("PlatformMenu", null, typeof(OVRPlatformMenuExPosterScene)).GetComponent<OVRPlatformMenuExPosterScene>(),
                "m_PanelFolderWall", folderPanel, "m_PanelPosterWall", posterPanel, "m_SmbFileWallController", smbWall,
                "m_ButtonBackToFolder", btnBack);
        }

        /// <summary>
        /// Always eight tiles, named with the index appended, ButtonFolder0 to ButtonFolder7 for
        /// instance, each given its own index.
        /// </summary>
        static GameObject[] Tiles(string name, GameObject panel, System.Type attribute, System.Action<GameObject> select)
        {
            GameObject[] tiles = new GameObject[8];
            for (int i = 0; i < tiles.Length; i++)
            {
                tiles[i] = Tile(name + i, panel, i, attribute, select);
            }
            return tiles;
        }

        /// <summary>
        /// The arrays keep tile order; every tile needs a TextName child, or GetComponent is called
        /// on a null Transform and Build throws.
        /// </summary>
        static void Wall(MonoBehaviour wall, GameObject[] tiles, Text textPage, GameObject swipeBar, GameObject swipeHandle)
        {
            Set(wall, "m_ButtonArray", Components<Button>(tiles), "m_ImageArray", Components<Image>(tiles),
                "m_TextArray", System.Array.ConvertAll(tiles, t => t.transform.Find("TextName").GetComponent<Text>()),
                "m_TextPage", textPage, "m_swipeBar", swipeBar, "m_swipeBarHandle", swipeHandle);
        }
    }
}
