/*
 * Base for network messages: subclasses turn themselves into and out of bytes, and both getters
 * return the packet type set at construction, which is zero with the parameterless constructor.
 */
using UnityEngine;
using System.Net.Sockets;

public abstract class CProtocol
{
    short packettype;
    public abstract void deserialize(byte[] buff);
    public abstract byte[] serialize(out int length);

    public CProtocol()
    {
    }

    public CProtocol(short packet)
    {
        packettype = packet;
    }

    public short getProtocol()
    {
        return getPacketType();
    }

    public short getPacketType()
    {
        return packettype;
    }

}
