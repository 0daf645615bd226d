/*
 * Two interfaces: an encoder that is given the peer's public key, and a decoder that supplies its
 * own key. Each takes a buffer and a length and returns an int.
 */
namespace NetFrameWork
{
    // 加密接口
    public interface ICryptEncoder
    {
        bool SetPublicKey(byte[] key, int iLength);
        int Encode(byte[] pBuff, int nLen);
    }

    // 解密接口
    public interface ICryptDecoder
    {
        int GetPublicKey(byte[] bBuffer);
        int Decode(byte[] pBuff, int nLen);
    }
}
