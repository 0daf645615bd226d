/*
 * Changes a buffer in place by XOR with a 16-byte key that Init sets, so Init must run first.
 * Applying the same XOR twice restores the input, which is why decryption calls encryption.
 */
using System.Security.Cryptography;
using XLua;

/// <summary>
/// 加解密算法
/// </summary>
[LuaCallCSharp(GenFlag.No)]
public sealed class DESEncrypt
{
  private static byte[] key = null;
    
  private DESEncrypt()
  {
  }

  public static void Init()
  {
    if (key == null) {
      key = new byte[16] {
        0x00,0x00,0x00,0x00, 0x00,0x00,0x00, 0x00,
        0x00, 0x00,0x00,0x00, 0x00,0x00,0x00, 0x00
      };
    }
  }

  public static byte[] DesEncrypt(byte[] inputBuffer)
  {        
    int length = inputBuffer.Length;
    // Above 10000 bytes, only every step-th byte is changed. For example, 25000 bytes gives a step
    // of 1 + 2 = 3.
    int step = 1;
    if (length > 10000)
      step += inputBuffer.Length / 10000;
    for (int i = 0; i < length; i += step) {
      inputBuffer[i] = (byte)(inputBuffer[i] ^ key[i % 16]);
    }
    return inputBuffer;
  }
            
  public static byte[] DesDecrypt(byte[] inputBuffer)
  {
    return DesEncrypt(inputBuffer);
  }
}
