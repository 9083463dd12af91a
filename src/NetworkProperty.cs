public static class NetworkProperty
{
    public const string HTTPServerPath = "http://203.0.113.10:8080/zcgo/";

    public static string GameServerIp = "203.0.113.10"; 
    public static string GameServerPort = "9999"; 
}
