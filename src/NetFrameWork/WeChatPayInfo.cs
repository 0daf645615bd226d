using UnityEngine;

namespace NetFrameWork
{
    /// <summary>
    /// Filled by JsonUtility from the payment reply; err_code stays -1 when the key is absent.
    /// </summary>
    public class WeChatPayInfo
    {
        /// <summary>
        /// 错误码
        /// </summary>
        public int err_code = -1;
        /// <summary>
        /// 支付串
        /// </summary>
        public string pay_param = string.Empty;
        /// <summary>
        /// 错误消息
        /// </summary>
        public string err_msg = string.Empty;
        public WeChatPayInfo()
        {

        }
    }
}
