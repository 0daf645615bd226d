/*
 * Public fields serialized by JsonUtility in thirdPartyConfig when the platform id equals WECHAT.
 */
using UnityEngine;

namespace PlatformWork
{
    public class WeChatConfig
    {
        public string AppID = "YOUR_WECHAT_APP_ID";
        public string AppSecret = string.Empty;
        public string PartnerID = string.Empty;
        public string PayKey = string.Empty;
    }
}
