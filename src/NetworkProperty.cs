/// <summary>
/// Server endpoints read once from environment variables, each falling back to a built-in default
/// when the variable is unset.
/// </summary>
public static class NetworkProperty
{
    public static readonly string HTTPServerPath = System.Environment.GetEnvironmentVariable("GAME_HTTP_SERVER") ?? "http://203.0.113.10:8080/zcgo/";

    public static string GameServerIp = System.Environment.GetEnvironmentVariable("GAME_SERVER_IP") ?? "203.0.113.10"; 
    public static string GameServerPort = System.Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "9999"; 
}
