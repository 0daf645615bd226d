/*
 * Forwards game calls to static Java methods on the Android class named by activity_name, using
 * Unity's JNI wrappers. Nearly every method builds a new AndroidJavaObject of that class, calls
 * one static method with the arguments passed through, and returns the Java result or a fixed
 * true. Callback parameters travel as plain strings, so no reply comes back through these calls.
 * installApp is the exception: it builds the package-install intent itself from the current Unity
 * activity. Bridge_ios offers the same static method names for iOS.
 */
using UnityEngine;
using PlatformWork;

public class Bridge_android
{
	/// <summary>
	/// Fully qualified Java class name that every bridge method except installApp resolves. It is
	/// public and static, so it can be reassigned before the first call. It must name a class
	/// present in the Android build.
	/// </summary>
	public static string activity_name = "com.galberio.wahp.huawei.MainActivity";
    public Bridge_android()
    {

    }

    public static string getMachineId()
    {
        // Constructing the object runs the Java class's public no-argument constructor, and the
        // methods below repeat this on each call. Only the static method is used afterwards.
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        return jo.CallStatic<string>("getUUID");
    }

    public static bool thirdPartyConfig(int thirdparty, object configTab)
    {
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        string str = "";
        // Platform ids are compared with the MultiPlatform singleton's values. configTab must be
        // the matching config type, or the cast throws InvalidCastException. Any other id sends an
        // empty string.
        if (thirdparty == MultiPlatform.Instance.WECHAT)
        {
            // JsonUtility serializes only public fields, here AppID, AppSecret, PartnerID and
            // PayKey.
            str = JsonUtility.ToJson((WeChatConfig)configTab);
        }
        else if (thirdparty == MultiPlatform.Instance.AMAP)
        {
            str = JsonUtility.ToJson((AMAPConfig)configTab);
        }
        LogSystem.Instance.Log("thirdparty:" + thirdparty, "thirdPartyConfig");
        // The explicit object array makes the two values separate Java arguments, an int and a
        // String.
        jo.CallStatic("thirdPartyConfig", new object[]{thirdparty,str});
        // true means the call was made, not that the native configuration succeeded.
        return true;
    }

    public static bool isPlatformInstalled(int thirdparty)
    {
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        // The int is marshalled as a Java int, so the Java method must take exactly that
        // parameter.
        return jo.CallStatic<bool>("isPlatformInstalled",thirdparty);
    }

    public static bool thirdPartyLogin(int thirdparty, string callback)
    {
        Debug.Log("cs thirdPartyLogin:" + thirdparty);
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        // callback is passed through unchanged as a Java String, and nothing in C# waits for a
        // reply.
        jo.CallStatic("thirdPartyLogin", thirdparty, callback);
        return true;
    }

    public static bool thirdPartyLogout(int thirdparty, string callback)
    {
        Debug.Log("cs thirdPartyLogout:" + thirdparty);
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        jo.CallStatic("thirdPartyLogout", thirdparty, callback);
        return true;
    }

    public static bool thirdPartyRoleInfo(int thirdparty, string roleinfoTab, string callback)
    {
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        // roleinfoTab is sent as already-built text; nothing here validates or serializes it.
        jo.CallStatic("thirdPartyRoleInfo", thirdparty, roleinfoTab, callback);
        return true;
    }

    public static bool thirdPartyVerified(int thirdparty, string callback)
    {
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        jo.CallStatic("thirdPartyVerified", thirdparty, callback);
        return true;
    }

    public static bool shareToTarget(int target, string callback, string title, string content,
                                    string url, string img, bool imgOnly)
    {
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        // The Java side receives callback last and imgOnly as the string "true" or "false", unlike
        // the C# parameter order. Keep both in step if either side changes.
        jo.CallStatic("shareToTarget", target, title, content, url, img, imgOnly ? "true" : "false", callback);
        return true;
    }

    public static bool thirdPartyPay(int thirdparty, string payparamTab, string callback)
    {
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        jo.CallStatic("thirdPartyPay", thirdparty, payparamTab, callback);
        return true;
    }

    public static string getSignedState(string callback)
    {
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        // Returns the Java string directly; a null from Java arrives as null.
        return jo.CallStatic<string>("getSignedState", callback);
    }

    public static string getBatteryLevel(string callback)
    {
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        return jo.CallStatic<string>("getBatteryLevel", callback);
    }

    public static bool copyToClipboard(string msg)
    {
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        return jo.CallStatic<bool>("copyToClipboard", msg);
    }

    public static string getClipboard()
    {
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        return jo.CallStatic<string>("getClipboard");
    }

    public static void requestLocation(string callback)
    {
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        // No value comes back from this call.
        jo.CallStatic("requestLocation", callback);
    }

    public static string metersBetweenLocation(string loParam)
    {
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        // loParam is forwarded unparsed, whereas the iOS bridge parses it as four comma-separated
        // numbers.
        return jo.CallStatic<string>("metersBetweenLocation", loParam);
    }

    public static void startRecord(string filename, int sampleRate)
    {
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        // filename is passed as given and sampleRate as a Java int.
        jo.CallStatic("startRecord", filename, sampleRate);
    }

    public static void stopRecord()
    {
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        jo.CallStatic("stopRecord");
    }

    public static void cancelRecord()
    {
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        jo.CallStatic("cancelRecord");
    }

    public static void openBrowser(string url)
    {
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        jo.CallStatic("openBrowser",url);
    }

    public static void alipayPay(string info)
    {
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        // The Java method name is capitalised (AlipayPay, and AlipayAuth below). JNI lookup is
        // case-sensitive.
        jo.CallStatic("AlipayPay",info);
    }

    public static void alipayAuth(string info)
    {
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        jo.CallStatic("AlipayAuth",info);
    }

    public static bool InstallApk(string path)
    {
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        // Returns true once the Java call is made. installApp below builds the install intent in
        // C# instead and reports failures.
        jo.CallStatic("InstallApk", path);
        return true;
    }

    /// <summary>
    /// 打开指定url视频
    /// </summary>
    public static void openVideo(string url)
    {
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        // Java must declare a static openVideo(String); the two-argument overload below needs
        // openVideo(String, int), picked by the argument types passed.
        jo.CallStatic("openVideo", url);
    }

    /// <summary>
    /// 打开指定url视频
    /// </summary>
    public static void openVideo(string url, int screenMode)
    {
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        jo.CallStatic("openVideo", url, screenMode);
    }

    /// <summary>
    /// Starts the system package installer for apkPath without going through activity_name. Any
    /// exception from the JNI calls is caught and turned into false, such as a missing class or a
    /// file the provider rejects. true means startActivity was called.
    /// </summary>
    public static bool installApp(string apkPath)
    {
        bool flag = true;
        try
        {
            // UnityPlayer.currentActivity is the Activity hosting Unity. Its application context
            // supplies the package name and is handed to FileProvider.
            AndroidJavaClass jcPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject joActivity = jcPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject context = joActivity.Call<AndroidJavaObject>("getApplicationContext");
            //获取包名
            string packageName = context.Call<string>("getPackageName");
            // The authority is the package name plus .FileProvider, e.g.
            // com.example.app.FileProvider. getUriForFile throws unless a provider with this exact
            // authority covers the file's directory.
            string PROVIDER = packageName + ".FileProvider";

            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            string ACTION_VIEW = intentClass.GetStatic<string>("ACTION_VIEW");

            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", ACTION_VIEW);
            int FLAG_ACTIVITY_NEW_TASK = intentClass.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK");
            int FLAG_GRANT_READ_URI_PERMISSION = intentClass.GetStatic<int>("FLAG_GRANT_READ_URI_PERMISSION");

            AndroidJavaObject fileObj = new AndroidJavaObject("java.io.File", apkPath);

            // Uses the android.support.v4 FileProvider class. A build without it fails here, and
            // the method returns false.
            AndroidJavaClass fileProvider = new AndroidJavaClass("android.support.v4.content.FileProvider");
            AndroidJavaObject uriForFilePar = fileProvider.CallStatic<AndroidJavaObject>("getUriForFile",context,PROVIDER,fileObj);

            // setDataAndType and addFlags return the Intent itself, hence Call<AndroidJavaObject>.
            // The returned wrappers are not used.
            intentObject.Call<AndroidJavaObject>("setDataAndType", uriForFilePar, "application/vnd.android.package-archive");
            intentObject.Call<AndroidJavaObject>("addFlags", FLAG_ACTIVITY_NEW_TASK);
            // Read permission on the content URI lets the installer open the APK.
            intentObject.Call<AndroidJavaObject>("addFlags", FLAG_GRANT_READ_URI_PERMISSION);
            joActivity.Call("startActivity", intentObject);
        }
        catch (System.Exception)
        {
            flag = false;
        }
        return flag;
    }

    public static bool checkPackInfo(string packageName)
    {
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        // Returns the Java boolean for the given package name.
        return jo.CallStatic<bool>("checkPackInfo", packageName);
    }

    public static void gotoApp(string packageName, string param)
    {
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        jo.CallStatic("gotoApp", packageName, param);
    }

    public static string getStartData()
    {
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        return jo.CallStatic<string>("getStartData");
    }

    public static string getOldPlatformUserInfo()
    {
        AndroidJavaObject jo = new AndroidJavaObject(activity_name);
        return jo.CallStatic<string>("getOldPlatformUserInfo");
    }

}
