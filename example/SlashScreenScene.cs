// The host's part: what the splash scene file holds (SlashScreenScene): the shared scene message,
// the camera rig and the splash controller.
using LocalPosterWall;
using UnityEngine;
using static Example.SceneKit;

namespace Example
{
    static class SlashScreenScene
    {
        public static void Build()
        {
            Host.ClearWiring();
            if (GameObject.Find("PosterWallSceneMsg") == null)
            {
                Obj("PosterWallSceneMsg", null, typeof(SceneMsg));
            }
            Rig();
            Obj("SlashScreen", null, typeof(SlashScreenController));
        }
    }
}
