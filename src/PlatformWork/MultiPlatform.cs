/*
 * Routes platform services for Lua and C# callers to the Android bridge, including file paths,
 * third-party login, payment, sharing, location, battery, clipboard, recording and app launching.
 * Requests that report back store the caller's delegate in a private field and pass the bridge the
 * name of the matching method on this class, such as "thirdPartyLoginCall"; that method then
 * invokes the stored delegate. Each kind holds only one pending delegate, so a second request
 * replaces the first. Login, logout, role info, verification, share, payment, Alipay and recording
 * delegates are cleared after one reply, while signed-state, battery, location and toast delegates
 * stay registered.
 */
using UnityEngine;
using System.IO;
using System;
using XLua;

namespace PlatformWork
{
    [LuaCallCSharp(XLua.GenFlag.No)]
    public class MultiPlatform : MonoBehaviour
    {
        public static MultiPlatform Instance;
        public const string PLATFORM_NAME = "PLATFORM";


        /// <summary>
        /// Default configurations used by thirdPartyConfigWeb and thirdPartyConfigAmap when the
        /// caller passes null; because they are static, every instance shares them.
        /// </summary>
        public static    WeChatConfig     WeChat = new WeChatConfig();
        public static AMAPConfig amapCfg = new AMAPConfig();

        /// <summary>
        /// Type numbers passed as the thirdparty argument; WECHAT has no initializer, so it is 0.
        /// As public fields of a MonoBehaviour they may be serialized by Unity, so a scene instance
        /// can hold values different from these initializers.
        /// </summary>
        public int WECHAT  ;
        public int WECHAT_CIRCLE = 1;
        public int AMAP = 2;
        public int IOS_IAP = 3;
        public int QQ = 4;
        public int GUEST = 5;
        public int OPPO = 6;
        public int VIVO = 7;
        public int HW = 8;

        /// <summary>
        /// Pending delegates, one per request kind; each is set by its request method and read by
        /// the callback method of the same feature.
        /// </summary>
        private Action<string> loginAction;
        private Action<string> logoutAction;
        private Action<string> roleInfoAction;
        private Action<string> verifiedAction;
        private Action<string> shareAction;
        private Action<string> payAction;
        private Action<string> signedAction;
        private Action<string> batteryAction;
        private Action<string> locationAction;
        private Action<string> recordEvent;
        private Action<string> toastEvent;
        private Action<string> alipayPayAction;
        private Action<string> alipayAuthAction;
        
        /// <summary>
        /// Default delegate that only writes its argument to the Unity log; being public, callers
        /// can replace it.
        /// </summary>
        public Action<string> TestDelegate = (string param) =>
        {
            UnityEngine.Debug.Log("TestDelegate in c#:" + param);
        };

        /// <summary>
        /// 获取平台名字
        /// </summary>
        public string GetPlatformName()
        {
            return AssetBundleUtility.GetPlatformName(Application.platform);
        }

        /// <summary>
        /// 获取渠道ID
        /// </summary>
        public int GetChannelId()
        {            
            // Returns the fixed value 5 on every platform.
            return 5;
        }

        /// <summary>
        /// 从安装目录中获取文件：使用文件名返回其路径的绝对路径，Unity中放在Persistent应用程序目录中
        /// </summary>
        /// <param name="filename">目标文件的名字</param>
        /// <returns>目标文件的绝对路径</returns>
        public string GetPersistentDataPath(string filename)
        {
            // Path.Combine returns filename unchanged if it is already an absolute path.
            return Path.Combine(Application.persistentDataPath, filename);
        }

        /// <summary>
        /// 获取存放目录
        /// </summary>
        public string GetFileFolder()
        {
            return AssetBundleUtility.GetFileFolder();
        }
        /// <summary>
        /// 从安装目录中获取文件：使用文件名返回其路径的绝对路径，Unity中放在下载用的Persistent目录中
        /// </summary>
        /// <param name="filename">目标文件的名字</param>
        /// <returns>目标文件的绝对路径</returns>
        public string GetAbsoluteFileName(string filename)
        {
            return Path.Combine(GetFileFolder(), filename);
        }
        /// <summary>
        /// 获取文件大小
        /// </summary>
        /// <param name="file"> 文件全路径 </param>
        /// <returns> 文件的大小（字节），如果文件不存在返回0 </returns>
        public long GetFileSize(string file)
        {
            long size = 0;
            // A missing file returns 0, the same as an existing empty file, so the result alone
            // cannot tell them apart.
            if (!IOManager.Instance.IsFileExist(file))
            {
                return size;
            }
            // The file is opened read-only just to read its length and is closed right after.
            FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
            size = fs.Length;
            fs.Close();
            return size;
        }
        /// <summary>
        /// 录音完成时回调用的  方法
        /// </summary>
        /// <param name="param">录音文件名</param>
        public void g_NativeRecord(string param)
        {
            if (recordEvent != null)
            {
                recordEvent(param);
            }
            // Cleared after one call, so later recording notifications are ignored until
            // startRecord sets a new delegate.
            recordEvent = null;
        }
        /// <summary>
        /// 弹Toast提示信息
        /// </summary>
        /// <param name="param">os 提示信息</param>
        public void g_NativeToast(string param)
        {
            // The toast delegate is kept after use, so every native toast reaches the same handler
            // until setToastEvent replaces it.
            if (toastEvent != null)
            {
                toastEvent(param);
            }
        }

        /// <summary>
        /// 获取签到
        /// </summary>
        /// <param name="param">签到  信息</param>
        public void getSignedStateCall(string param)
        {
            if (signedAction != null)
            {
                signedAction(param);
            }
        }
        /// <summary>
        /// 第三方登录的回调函数
        /// </summary>
        /// <param name="param">登录是否成功信息 应用  方定义.json的string </param>
        public void thirdPartyLoginCall(string param)
        {
            if (loginAction != null)
            {
                loginAction(param);
            }
            // One-shot: the delegate is dropped after the reply, so a duplicate reply finds
            // nothing to call.
            loginAction = null;
        }

        /// <summary>
        /// 第三方登出的回调函数
        /// </summary>
        /// <param name="param">登出是否成功信息 应用  方定义.json的string </param>
        public void thirdPartyLogoutCall(string param)
        {
            if (logoutAction != null)
            {
                logoutAction(param);
            }
            logoutAction = null;
        }
        /// <summary>
        /// Called by name from the bridge after thirdPartyRoleInfo; the delegate is cleared after
        /// one reply.
        /// </summary>
        public void thirdPartyRoleInfoCall(string param)
        {
            if (roleInfoAction != null)
            {
                roleInfoAction(param);
            }
            roleInfoAction = null;
        }

        /// <summary>
        /// Called by name from the bridge after thirdPartyVerified; the delegate is cleared after
        /// one reply.
        /// </summary>
        public void thirdPartyVerifiedCall(string param)
        {
            if (verifiedAction != null)
            {
                verifiedAction(param);
            }
            verifiedAction = null;
        }

        /// <summary>
        /// 位置信息
        /// </summary>
        /// <param name="param">位置信息的jsonobject</param>
        public void requestLocationCall(string param)
        {
            // The location delegate stays registered, so repeated location reports each reach it
            // until requestLocation replaces it.
            if (locationAction != null)
            {
                locationAction(param);
            }
        }

        /// <summary>
        /// 获取电量的信息回调
        /// </summary>
        /// <param name="param">电量信息的jsonobject</param>
        public void getBatteryLevelCall(string param)
        {
            // Like location, the battery delegate is not cleared after use.
            if (batteryAction != null)
            {
                batteryAction(param);
            }
        }

        /// <summary>
        /// 分享到目标（朋友圈，微博……）回调
        /// </summary>
        /// <param name="param">分享参数以json传递的string</param>
        public void shareToTargetCall(string param)
        {
            if (shareAction != null)
            {
                shareAction(param);
            }
            shareAction = null;
        }

        /// <summary>
        /// 第三方支付回调
        /// </summary>
        /// <param name="param">支付结果字串</param>
        public void thirdPartyPayCall(string param)
        {
            if (payAction != null)
            {
                payAction(param);
            }
            payAction = null;
        }

        /// <summary>
        /// 支付宝app支付回调
        /// </summary>
        /// <param name="param">支付结果字串，具体格式参照支付宝支付说明</param>
        public void alipayPayCallback(string param)
        {
            if (alipayPayAction != null)
            {
                alipayPayAction(param);
            }
            alipayPayAction = null;
        }

        /// <summary>
        /// 支付宝登录授权回调
        /// </summary>
        /// <param name="param">授权结果字串，具体格式参照支付宝授权说明</param>
        public void alipayAuthCallback(string param)
        {
            if (alipayAuthAction != null)
            {
                alipayAuthAction(param);
            }
            alipayAuthAction = null;
        }

        // 输出debug信息
        public void QuanoNia(string msg)
        {
            LogSystem.Instance.Log(msg, "QuanoNia");
        }

        /// <summary>
        /// 获取机器的automaticid
        /// </summary>
        /// <returns>automaticid</returns>
        public string getMachineId()
        {
            return Bridge_android.getMachineId();
        }

        /// <summary>
        /// 配置微信参数
        /// </summary>
        /// <param name="thirdparty">第三方的平台类型号</param>
        public bool thirdPartyConfigWeb(int thirdparty, WeChatConfig configTab)
        {
            // A null configTab falls back to the shared static WeChat configuration.
            return Bridge_android.thirdPartyConfig(thirdparty, configTab != null ? configTab : WeChat);
        }
        /// <summary>
        /// 配置高德android tab参数
        /// </summary>
        /// <param name="thirdparty">第三方的平台类型号</param>
        public bool thirdPartyConfigAmap(int thirdparty, AMAPConfig configTab)
        {
            // A null configTab falls back to the shared static amapCfg.
            return Bridge_android.thirdPartyConfig(thirdparty, configTab != null ? configTab : amapCfg);
        }

        /// <summary>
        /// 获取指定平台是否已经安装
        /// </summary>
        /// <param name="thirdparty">第三方的平台类型号</param>
        /// <returns>已安装true,未安装false</returns>
        public bool isPlatformInstalled(int thirdparty)
        {
            return Bridge_android.isPlatformInstalled(thirdparty);
        }

        /// <summary>
        /// 调用第三方登录
        /// </summary>
        /// <param name="thirdparty">第三方的平台类型号</param>
        public bool thirdPartyLogin(int thirdparty, Action<string> callback)
        {
            // Without a callback the request is refused and the bridge is never called.
            if (callback == null)
            {
                return false;
            }
            // The delegate is stored before the bridge call so thirdPartyLoginCall finds it when
            // the reply arrives; the string argument names that method.
            loginAction = callback;
            return Bridge_android.thirdPartyLogin(thirdparty, "thirdPartyLoginCall");
        }

        /// <summary>
        /// 调用第三方登出
        /// </summary>
        /// <param name="thirdparty">第三方的平台类型号</param>
        /// <param name="callback">登出回调</param>
        public bool thirdPartyLogout(int thirdparty, Action<string> callback)
        {
            if (callback == null)
            {
                return false;
            }
            logoutAction = callback;
            return Bridge_android.thirdPartyLogout(thirdparty, "thirdPartyLogoutCall");
        }


        /// <summary>
        /// 调用角色信息上传
        /// </summary>
        /// <param name="thirdparty">第三方的平台类型号</param>
        /// <param name="roleinfoTab">角色信息参数tab</param>
        /// <param name="callback">角色信息上传回调</param>
        public bool thirdPartyRoleInfo(int thirdparty, string roleinfoTab, Action<string> callback)
        {
            if (callback == null)
            {
                return false;
            }
            roleInfoAction = callback;
            return Bridge_android.thirdPartyRoleInfo(thirdparty, roleinfoTab,"thirdPartyRoleInfoCall");
        }

        /// <summary>
        /// 调用第三方实名认证
        /// </summary>
        /// <param name="thirdparty">第三方的平台类型号</param>
        /// <param name="callback">实名回调 </param>
        public bool thirdPartyVerified(int thirdparty, System.Action<string> callback)
        {
            if (callback == null)
            {
                return false;
            }
            verifiedAction = callback;
            return Bridge_android.thirdPartyVerified(thirdparty,"thirdPartyVerifiedCall");
        }
        
        /// <summary>
        /// 分享至目标
        /// </summary>
        /// <param name="target">分享目标（朋友圈，微博……）</param>
        /// <param name="callback"> 分享回调 </param>
        public bool shareToTarget(int target, Action<string> callback, string title, string content, string url, string img, bool imgOnly)
        {
            if (callback == null)
            {
                return false;
            }
            shareAction = callback;
            // Null url and img become empty strings before crossing to the bridge; title and
            // content are passed as given.
            return Bridge_android.shareToTarget(target, "shareToTargetCall", title, content, url !=null ? url : string.Empty, img !=null ? img : string.Empty, imgOnly);
        }

        /// <summary>
        /// 调用第三方支付
        /// </summary>
        /// <param name="thirdparty">第三方的平台类型号</param>
        /// <param name="payparamTab">微信支付参数，以一个json传过去，格式要保持和这里完全一致</param>
        public bool thirdPartyPay(int thirdparty, string payparamTab, System.Action<string> callback)
        {
            if (callback == null)
            {
                return false;
            }
            payAction = callback;
            return Bridge_android.thirdPartyPay(thirdparty, payparamTab, "thirdPartyPayCall");
        }

        /// <summary>
        /// 获取签到
        /// </summary>
        /// <param name="callback">签到 信息回调</param>
        /// <returns>签到的成功信息的jsonobject</returns>
        public string getSignedState(System.Action<string> callback)
        {
            // A null callback is stored too, which clears any earlier signed-state delegate, and
            // the bridge then receives an empty method name instead of getSignedStateCall.
            signedAction = callback;
            return Bridge_android.getSignedState(callback != null ? "getSignedStateCall" : string.Empty);
        }
        /// <summary>
        /// 获取电量的信息
        /// </summary>
        /// <param name="callback">电量信息回调</param>
        /// <returns>电量信息的jsonobject</returns>
        public string getBatteryLevel(Action<string> callback)
        {
            // Same scheme as getSignedState: null clears the delegate and sends an empty method
            // name, and the return value is the bridge's immediate result.
            batteryAction = callback;
            return Bridge_android.getBatteryLevel(callback != null ? "getBatteryLevelCall" : string.Empty);
        }

        /// <summary>
        /// 将文本拷贝到剪贴板
        /// </summary>
        /// <param name="msg">文本</param>
        /// <returns>成功true，失败false</returns>
        public bool copyToClipboard(string msg)
        {
            return Bridge_android.copyToClipboard(msg);
        }

        /// <summary>
        /// 从剪贴板里获取文本
        /// </summary>
        /// <returns>剪贴板文本内容</returns>
        public string getClipboard()
        {
            return Bridge_android.getClipboard();
        }
        /// <summary>
        /// 请求获取当前位置回调
        /// </summary>
        /// <param name="callback">获取位置回调</param>
        public void requestLocation(Action<string> callback)
        {
            // Null clears the location delegate, and the bridge gets an empty method name.
            locationAction = callback;
            Bridge_android.requestLocation(callback != null ? "requestLocationCall" : string.Empty);
        }

        /// <summary>
        /// 获取两点位置之间的米数
        /// </summary>
        public string metersBetweenLocation(string loParam)
        {
            return Bridge_android.metersBetweenLocation(loParam);
        }
        /// <summary>
        /// 开始录音
        /// </summary>
        /// <param name="filename">录音路径</param>
        /// <param name="sampleRate">采样频率</param>
        /// <param name="_recordEvent">回调</param>
        public void startRecord(string filename, int sampleRate, Action<string> _recordEvent)
        {
            // The delegate may be null; it fires once through g_NativeRecord and is not cleared by
            // stopRecord or cancelRecord.
            recordEvent = _recordEvent;
            Bridge_android.startRecord(filename, sampleRate);
        }
        /// <summary>
        /// 停止录音
        /// </summary>
        public void stopRecord()
        {
            Bridge_android.stopRecord();
        }

        public void cancelRecord()
        {
            Bridge_android.cancelRecord();
        }
        /// <summary>
        /// 支付成功回调
        /// </summary>
        public void onPaySuccess(string param)
        {
        }

        /// <summary> 
        /// 启动定位服务
        /// </summary>
        public void startLocationService()
        {
        }
        /// <summary>
        /// 停止定位服务
        /// </summary>
        public void stopLocationService()
        {
        }

        /// <summary>
        /// 打开浏览器跳转页面
        /// </summary>
        public void openBrowser(string url)
        {
            Bridge_android.openBrowser(url);
        }
        /// <summary>
        /// 支付宝app支付
        /// </summary>
        /// <returns>返回true则请求支付成功发出。返回false则设置回调无效。</returns>
        public bool alipayPay(string info, Action<string> callback)
        {
            if (callback == null)
            {
                return false;
            }
            alipayPayAction = callback;
            // The bridge result is not used here, so true only means the delegate was stored and
            // the request sent; the outcome arrives via alipayPayCallback.
            Bridge_android.alipayPay(info);
            return true;
        }
        /// <summary>
        /// 支付宝登录授权
        /// </summary>
        /// <returns>返回true则请求授权成功发出。返回false则设置回调无效。</returns>
        public bool alipayAuth(string info, Action<string> callback)
        {
            if (callback == null)
            {
                return false;
            }
            alipayAuthAction = callback;
            // As with alipayPay, the answer comes through alipayAuthCallback, which clears the
            // delegate after one call.
            Bridge_android.alipayAuth(info);
            return true;
        }
        /// <summary>
        /// 安装包
        /// </summary>
        /// <param name="path">安装包路径</param>
        public bool InstallBundle(string path)
	    {
            return Bridge_android.installApp(path);
        }
        public void setToastEvent(System.Action<string> _toastEvent)
        {
            // Replaces any earlier toast delegate; null turns toast forwarding off, since
            // g_NativeToast checks for null.
            toastEvent = _toastEvent;
        }

        public bool checkPackInfo(string packName)
        {
            return Bridge_android.checkPackInfo(packName);
        }

        /// <summary>
        /// 打开指定app
        /// </summary>
        /// <param name="packageName">打开app的包名</param>
        /// <param name="param">jsonobject</param>
        public void gotoApp(string packageName, string param)
        {
            Bridge_android.gotoApp(packageName, param);
        }

        public string getStartData()
        {
            return Bridge_android.getStartData();
        }

        public void openVideo(string url)
        {
            Bridge_android.openVideo(url);
        }

        /// <summary>
        /// Overload that also forwards a screen mode value to the bridge.
        /// </summary>
        public void openVideo(string url, int screenMode)
        {
            Bridge_android.openVideo(url, screenMode);
        }

        public string getOldPlatformUserInfo()
        {
            return Bridge_android.getOldPlatformUserInfo();
        }
    }

}// namespace PlatformWork
