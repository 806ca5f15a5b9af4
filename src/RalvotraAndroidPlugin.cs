using UnityEngine;
using System;
using LitJson;

public class RalvotraAndroidPlugin
{
#if UNITY_ANDROID && !UNITY_EDITOR
	private static AndroidJavaObject _plugin;
#endif

    public RalvotraAndroidPlugin()
    {
    }

    static RalvotraAndroidPlugin()
    {
#if UNITY_ANDROID && !UNITY_EDITOR
		if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        using (var plugin = new AndroidJavaClass("cn.ralvotra.plugin.RalvotraPlugin"))
        {
            _plugin = plugin.CallStatic<AndroidJavaObject>("instance");
        }
#endif
    }

	public static void GetMacAddress (string modeName, string funName){
#if UNITY_ANDROID && !UNITY_EDITOR
		
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		Debug.Log ("GetMacAddress ");
		_plugin.Call ("getMac" , modeName , funName);
#endif
	}


    public static void Android_DeviceInfo(string modeName, string funName)
    {
#if UNITY_ANDROID && !UNITY_EDITOR
		
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		Debug.Log ("DeviceInfo  ");
		
		_plugin.Call ("DeviceInfo" , modeName , funName);
#endif
	}

    public static void GetSDCardPath(string modeName, string funName)
    {
#if UNITY_ANDROID && !UNITY_EDITOR
		
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		
		_plugin.Call ("getSDCard" , modeName , funName);

#endif
	}

	public static void CheckBlacklistProgress (string modeName, string funName , string blacklist){
#if UNITY_ANDROID && !UNITY_EDITOR
		
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		Debug.Log ("send check "+blacklist);
		_plugin.Call ("checkBlackListProgress" , modeName , funName , blacklist);
#endif
	}



    public static AndroidJavaObject GetCurrentActivity()
    {
#if UNITY_ANDROID && !UNITY_EDITOR

		if (Application.platform != RuntimePlatform.Android)
		{
			return null;
		}

		AndroidJavaObject javaObject = _plugin.Call<AndroidJavaObject>("getActivity");

		return javaObject;

#else
        return null;
#endif
    }


    public static void MakeAndroidToast(string toastMessage, int time)
    {
#if UNITY_ANDROID && !UNITY_EDITOR
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
        Debug.Log("_plugin.Call( makeAndroidToast)");

        _plugin.Call("makeToast", toastMessage, Convert.ToString(time));
        Debug.Log("_plugin.Call( makeAndroidToast) run complete");
#endif
    }
     
    
    public static AndroidJavaObject CreateJavaObject(string className)
    {
#if UNITY_ANDROID && !UNITY_EDITOR
		
		if (Application.platform != RuntimePlatform.Android)
		{
            Debug.Log("PPPPPPPP");

			return null;
		}
        Debug.Log("RalvotraAndroidPlugin.createJavaObject run");

        AndroidJavaObject javaObject = _plugin.Call<AndroidJavaObject>("createObject",new object[] { className });
        if (javaObject == null)
        {
            Debug.Log("RalvotraAndroidPlugin.CreateJavaObject is null");
        }
        else
        {
            Debug.Log("RalvotraAndroidPlugin.CreateJavaObject is  not null and name : "+javaObject.ToString());
        }
        return javaObject;
#else
        return null;
#endif
    }

    public static AndroidJavaObject InvokeClazzStaticMethod(string className, string methodName)
    {
#if UNITY_ANDROID && !UNITY_EDITOR


        if (Application.platform != RuntimePlatform.Android)
        {
            Debug.Log("InvokeClazzStaticMethod null");
            return null;
        }
        Debug.Log("RalvotraAndroidPlugin.InvokeClazzStaticMethod run");

        AndroidJavaObject javaObject = _plugin.Call<AndroidJavaObject>("invokeClazzStaticMethod",new object[] { className, methodName });
        if (javaObject == null)
        {
            Debug.Log("RalvotraAndroidPlugin.InvokeClazzStaticMethod is null");
        }
        else
        {
            Debug.Log("RalvotraAndroidPlugin.InvokeClazzStaticMethod is  not null and name : " + javaObject.ToString());
        }
        return javaObject;
#else
        return null;
#endif
    }

    public static void StartActivity(string className)
    {
#if UNITY_ANDROID && !UNITY_EDITOR

		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
        Debug.Log("RalvotraAndroidPlugin.StartActivity run");

        _plugin.Call("startActivity",new object[]{ className });
        Debug.Log("RalvotraAndroidPlugin.StartActivity  end ");
#endif
    }

    public static void StartActivity(string className,string flagStr, string param,params string[] datas)
    {
#if UNITY_ANDROID && !UNITY_EDITOR

		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}

        _plugin.Call("startActivity", new object[]{ className, flagStr, param, datas });
#endif
    }

}
