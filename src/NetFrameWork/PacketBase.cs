/*
 * One interface through which each packet reads or writes itself with an ISerializer.
 */
namespace NetFrameWork
{
    /// <summary>
    /// 网络包基类
    /// </summary>
    public interface PacketBase
    {
        bool Serializer(ISerializer serial);
    }
}
