/*
 * The play mode that the player scene's scripts share: the current player mode (the numbers of
 * OblevanPlayer.updatePlayerMode), and for the custom-degree mode its projection, its 3D layout
 * and its degree.
 */
public class SceneParameter
{
    public enum eProjectionType
    {
        dome,
        fulldome
    }

    public enum e3dType
    {
        non3d,
        sbs,
        tb
    }

    public static int CurPlayer = 0;
    public static eProjectionType m_projection_type = eProjectionType.dome;
    public static e3dType m_video_3d_type = e3dType.non3d;
    public static string m_video_degree = "180";
}
