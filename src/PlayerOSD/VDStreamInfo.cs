/*
 * Data holder that tags an object with a setting type, an index and a stream name, starting at
 * unset defaults.
 */
using UnityEngine;

namespace PlayerOSD
{
public class VDStreamInfo : MonoBehaviour
{
    [HideInInspector]
    public PLAY_SETTING_TYPE streamType = PLAY_SETTING_TYPE.PLAY_SETTING_UNKNOW;
    [HideInInspector]
    public int index = -1;
    [HideInInspector]
    public string streamName = System.String.Empty;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
}
