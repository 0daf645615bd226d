/*
 * Declares the connection states and the delegate types the network layer uses for received
 * packets, state changes, raw incoming bytes, loading a component by type, and message notices by
 * packet group.
 */
using System;
using UnityEngine;

namespace NetFrameWork
{
    /// <summary>
    /// 网络连接状态
    /// </summary>
    public enum ENetConnectState
    {
        None,
        ConnectOK,
        ConnectError,
        DnsError,
        NotReachable,
        OffseLine,
        ConnectHandshakeOK,
    }

    public delegate void ReceiveDataEvent(ISerializer ser);

    public delegate void NetStateEvent(ENetConnectState state);

    // 返回1时数据继续进入接收缓冲
    public delegate int OnReceiveDatas(byte[] bData, int iDataLen);

    public delegate Component LOAD_SCRIPT_FUNC(Type type);

    public delegate void ReceiveMessageCallBack(byte packGroup);
}
