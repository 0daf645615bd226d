using UnityEngine;

namespace NetFrameWork
{
    /// <summary>
    /// 微信登陆结构体
    /// </summary>
    public class WeChatLogin
    {
        /// <summary>
        /// 错误码
        /// </summary>
        public string errcode = "-1";
        /// <summary>
        /// 错误消息
        /// </summary>
        public string errmsg = string.Empty;
        /// <summary>
        /// 回调明文
        /// </summary>
        public string login_str = string.Empty;
        /// <summary>
        /// 回调签名
        /// </summary>
        public string login_sign = string.Empty;
        /// <summary>
        /// Field defaults stay in place when JsonUtility finds no matching key, so errcode reads
        /// "-1" until the reply sets it.
        /// </summary>
        public WeChatLogin()
        {

        }
    }
}
