/// <summary>
/// Records the chosen server's address and type and builds the URL of its update-info file.
/// SetServerInfo matches the type name without regard to case; the live type uses a fixed URL and
/// ignores the given ip.
/// </summary>
public struct UpdateInfoDefine
{
    public enum ServerType
    {
        DEV1        = 0,
        DEV2        = 1,
        RC          = 2,
        LIVE        = 3,
        IOS         = 4,
    }

    public static ServerType    TYPE;
    public static string        IP;
    public static string        UpdataInfoURL;

    public static void SetServerInfo(string ip, string type)
    {
        IP      = ip;
        string url;
        switch(type.ToLower())
        {
            case "dev":
                url = "http://" + ip + "/updateinfo.txt";
                TYPE = ServerType.DEV1;
                break;
            case "dev2":
                url = "http://" + ip + "/updateinfo.txt";
                TYPE = ServerType.DEV2;
                break;
            case "rc":
                url = "http://" + ip + "/updateinfo.txt";
                TYPE = ServerType.RC;
                break;
            case "live":
                url = "https://update-cdn.example/updateinfo.txt";
                TYPE = ServerType.LIVE;
                break;
            case "ios":
                url = "http://" + ip + "/updateinfo.txt";
                TYPE = ServerType.IOS;
                break;
            // An unknown type returns here with IP already overwritten, while TYPE and
            // UpdataInfoURL keep their earlier values.
            default:
                return;
        }
        UpdataInfoURL = url;
    }
}
