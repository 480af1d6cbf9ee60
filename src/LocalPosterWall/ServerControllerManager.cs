/*
 * Two Java-facing proxies used by the server manager that RemoteInfoInputHandler creates.
 * ServerControllerManager receives that manager's controller callbacks and only logs them, or
 * ignores them. DataCallbackManager is passed with each save or update call, and it only logs.
 */
namespace LocalPosterWall
{
    using UnityEngine;

    class ServerControllerManager : AndroidJavaProxy
    {
        public ServerControllerManager() : base("oblevan.me.vms.lib.business.IVmsNotifiableControllerUnity") { }

        public void onError(AndroidJavaObject e, string method)
        {
            Debug.Log("" + this + " smb something is error");
        }

        public void runOnUI(AndroidJavaObject action)
        {

        }

        public void runOnUIUnity(AndroidJavaObject value)
        {
            Debug.Log("run on ui Unity 01 ServerControllerManager");

        }

        /// <summary>
        /// Called when a save or update finishes. It does not refresh any UI; ServerControllerInfo
        /// has already refreshed the list.
        /// </summary>
        public void runOnUIUnity(bool value)
        {
            Debug.Log("run on ui Unity 02 ServerControllerInfo" + value);
        }

        public void runBitmapUI(AndroidJavaObject callback,
                                AndroidJavaObject bitmap,
                                AndroidJavaObject path)
        {
        }
    }

    class DataCallbackManager : AndroidJavaProxy
    {
        public DataCallbackManager() : base("oblevan.me.vms.lib.business.DataCallbackUnity") { }

        public void netCallback(AndroidJavaObject value)
        {
            Debug.Log("call back!!!! ");
        }
    }
}
