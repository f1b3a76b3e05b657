/*
 * Android side of ILTPlatform: Init gets the current Unity activity and obtains a Java plugin
 * instance from it, and the other methods call into that instance.
 */
using UnityEngine;

internal class LTAndroidPlatform : ILTPlatform
{
    private AndroidJavaObject _ltPlugin;

    private void _InitAndroid()
    {
        //Get up the current activity
        AndroidJavaClass playerClass =
            new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass ltPlugin = new AndroidJavaClass("com.lt.plugin.LTPlugin");
        _ltPlugin = ltPlugin.CallStatic<AndroidJavaObject>("GetInstance", activity);
    }

    public void GoToMarket()
    {
        // Before Init, or if no plugin instance was obtained, this does nothing, and
        // CheckInstalled returns false.
        if(_ltPlugin != null)
        {
            _ltPlugin.Call("GoToMarket");
        }
    }

    public void Init()
    {
        _InitAndroid();
    }

    public bool CheckInstalled(string packageName)
    {
        if(_ltPlugin != null)
        {
            return _ltPlugin.Call<bool>("CheckInstalled",packageName);
        }
        return false;
    }
}
