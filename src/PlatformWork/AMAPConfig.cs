/*
 * Map service keys serialized by JsonUtility in thirdPartyConfig for the AMAP id.
 */
using UnityEngine;

namespace PlatformWork
{
    public class AMAPConfig
    {
        public string AmapKeyIOS = "YOUR_AMAP_IOS_KEY";
        public string AmapKeyAndroid = "YOUR_AMAP_ANDROID_KEY";
    }
}
