/*
 * Pass-through ICryptDecoder: there is no key, buffers can be shared, and decoding never changes
 * bytes, so the output length equals the input length.
 */
using System;

namespace NetFrameWork
{
    public class CNullCryptDecoder : ICryptDecoder
    {
        public CNullCryptDecoder()
        {

        }
        public int GetPublicKey(byte[] bBuffer)
        {
            return 0;
        }
        public float GetMaxMulti()
        {
            return 1.0f;
        }
        public bool CanUseSameBuff()
        {
            return true;
        }
        public int Decode(Byte[] pBuff, int nLen)
        {
            // In-place decoding leaves bytes untouched, and a null buffer gives 0.
            return (pBuff != null) ? nLen : 0;
        }
        public int Decode(byte[] pDes, int nDesLen, byte[] pSrc, int nSrcLen)
        {
            if (pSrc == null || pDes == null)
            {
                return 0;
            }
            //目标缓冲区长度不够
            if (nDesLen < nSrcLen)
            {
                return 0;
            }
            //拷贝数据
            Array.ConstrainedCopy(pSrc, 0, pDes, 0, nSrcLen);

            return nSrcLen;
        }
    }
}
