/*
 * Gives iOS the same static API as Bridge_android by calling native functions linked into the app
 * through DllImport("__Internal"). Most wrappers forward straight to one extern. A few convert
 * values on the C# side, such as the battery percentage and distance parsing, or pick between two
 * native calls for payments. Location start and stop are separate calls here, with no Android
 * counterpart.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using PlatformWork;

public class Bridge_ios
{
    /// <summary>
    /// __Internal binds to symbols statically linked into the iOS executable. The names must match
    /// the native exports exactly, or the first call throws EntryPointNotFoundException.
    /// </summary>
    [DllImport("__Internal")]
    static extern string ios_get_device_id();

    [DllImport("__Internal")]
    static extern void ios_pay(string msg);

    [DllImport("__Internal")]
    static extern void ios_on_pay_success(string product_id);

    [DllImport("__Internal")]
    static extern void ios_copy_string(string str);

    [DllImport("__Internal")]
    static extern string ios_get_copy_string();

    [DllImport("__Internal")]
    static extern float ios_get_battery_level();

    [DllImport("__Internal")]
    static extern string ios_get_signal();

    [DllImport("__Internal")]
    static extern void ios_open_url(string url);
    
    [DllImport("__Internal")]
    static extern double ios_get_distance(double x1, double y1, double x2, double y2);

    [DllImport("__Internal")]
    static extern void ios_thirdPartyConfig(int thirdparty, string param);
    [DllImport("__Internal")]
    static extern bool ios_isPlatformInstalled(int thirdparty);
    [DllImport("__Internal")]
    static extern bool ios_thirdPartyLogin(int thirdparty, string callback);
    [DllImport("__Internal")]
    static extern void ios_shareToTarget(int target ,string callback, string title, string content,
                                        string url, string img ,bool imgOnly);

    [DllImport("__Internal")]
    static extern void ios_start_location_service();

    [DllImport("__Internal")]
    static extern void ios_stop_location_service();

    [DllImport("__Internal")]
    static extern bool ios_thirdPartyPurchase(int thirdparty, string payparamTab, string callback);

    [DllImport("__Internal")]
    static extern void ios_alipay_pay(string info);

    [DllImport("__Internal")]
    static extern void ios_alipay_auth(string info);

    [DllImport("__Internal")]
    static extern void ios_openVideo(string url);

    [DllImport("__Internal")]
    static extern void ios_openVideo(string url, int screenMode);

    public static string getMachineId()
    {
        return ios_get_device_id();
    }

    public static bool thirdPartyConfig(int thirdparty, object configTab)
    {
        string str = "";
        // Same serialization as the Android bridge: WECHAT and AMAP need the matching config type,
        // and other ids send an empty string.
        if (thirdparty == MultiPlatform.Instance.WECHAT)
        {
            str = JsonUtility.ToJson((WeChatConfig)configTab);
        }
        else if (thirdparty == MultiPlatform.Instance.AMAP)
        {
            str = JsonUtility.ToJson((AMAPConfig)configTab);
        }
        ios_thirdPartyConfig(thirdparty,str);
        return true;
    }

    public static bool isPlatformInstalled(int thirdparty)
    {
        return ios_isPlatformInstalled(thirdparty);
    }

    public static bool thirdPartyLogin(int thirdparty, string callback)
    {
        // The native bool result is discarded, so callers always get true.
        ios_thirdPartyLogin(thirdparty, callback);
        return true;
    }

    public static bool shareToTarget(int target, string callback, string title, string content,
                                    string url, string img, bool imgOnly)
    {
        // Unlike the Android bridge, callback stays second and imgOnly is passed as a bool.
        ios_shareToTarget(target, callback, title, content, url, img, imgOnly);
        return true;
    }

    public static bool thirdPartyPay(int thirdparty, string payparamTab, string callback)
    {
        // The IOS_IAP id goes to ios_pay with payparamTab only, without the callback. Every other
        // id goes to ios_thirdPartyPurchase.
        if (thirdparty == MultiPlatform.Instance.IOS_IAP)
        {
            ios_pay(payparamTab);
        }
        else
        {
            ios_thirdPartyPurchase(thirdparty, payparamTab, callback);
        }
        // Returns false whichever branch runs; the result of ios_thirdPartyPurchase is not read.
        return false;
    }

    public static string getSignedState(string callback)
    {
        // The value comes from ios_get_signal, and the callback argument is not passed to native
        // code.
        return ios_get_signal();
    }

    public static string getBatteryLevel(string callback)
    {
        // The native float is multiplied by 100 and floored to a whole number, e.g. 0.756 gives
        // 75.6 and then "75".
        int level = Mathf.FloorToInt(ios_get_battery_level() * 100);
        return level.ToString();
    }

    public static bool copyToClipboard(string msg)
    {
        ios_copy_string(msg);
        return true;
    }

    public static string getClipboard()
    {
        return ios_get_copy_string();
    }

    public static void requestLocation(string callback)
    {
        
    }

    public static string metersBetweenLocation(string loParam)
    {
        // loParam must be "x1,y1,x2,y2" with '.' decimals, e.g. "1.5,2,3.25,4". InvariantCulture
        // keeps parsing independent of device locale. Fewer than four parts throw
        // IndexOutOfRangeException, and non-numeric parts throw FormatException.
        string[] parms = loParam.Split(',');
        System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
        double dist = ios_get_distance(double.Parse(parms[0], inv), double.Parse(parms[1], inv),
                                        double.Parse(parms[2], inv), double.Parse(parms[3], inv));
        // Also formatted with the invariant culture, so callers always see '.' as the decimal
        // point.
        return dist.ToString(inv);
    }

    public static void startRecord(string filename, int sampleRate)
    {
    }

    public static void stopRecord()
    {
    }

    public static void cancelRecord()
    {
    }

    public static void onPaySuccess(string param)
    {
        // Forwards param to native ios_on_pay_success, which is declared as taking a product id.
        ios_on_pay_success(param);
    }

    public static void startLocationService()
    {
        // Separate start and stop calls; the Android bridge only has requestLocation.
        ios_start_location_service();
    }

    public static void stopLocationService()
    {
        ios_stop_location_service();
    }

    public static void openBrowser(string url)
    {
        ios_open_url(url);
    }

    public static void alipayPay(string info)
    {
        ios_alipay_pay(info);
    }

    public static void alipayAuth(string info)
    {
        ios_alipay_auth(info);
    }
}
