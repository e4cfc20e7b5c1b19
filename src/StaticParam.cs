using System;

/// <summary>
/// Run-wide settings and counters.
/// </summary>
public static class StaticParam
{
    /// <summary>
    /// Address of the game server's setting request. A setting: read from the environment variable
    /// GAME_SERVER_API when set, and settable by the host and the tests.
    /// </summary>
    public static string ServerAPI = Environment.GetEnvironmentVariable("GAME_SERVER_API") ?? "http://127.0.0.1:5080/";

    /// <summary>
    /// Store ids; replaced by the server setting when it names them.
    /// </summary>
    public static string AppAndroidId = string.Empty;
    public static string AppiOSId = string.Empty;

    /// <summary>
    /// Revives used in the current level.
    /// </summary>
    public static int CountRevive;
}
