/*
 * Plain data describing one server's id, name, IP, port, user count and type.
 */
using UnityEngine;

public class ServerInfo {

    public uint UID;
    public string ServerName;
    public string IP;
    public System.Int16 Port;
    public int UserCount;
    public ServerType Type;
}
