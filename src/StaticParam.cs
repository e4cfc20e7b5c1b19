/// <summary>
/// Run-wide settings and counters.
/// </summary>
public static class StaticParam
{
    /// <summary>
    /// Address of the game server's setting request; the host points it at the server stand-in.
    /// </summary>
    public static string ServerAPI = "http://127.0.0.1:5080/";

    /// <summary>
    /// Addresses of the gift-code and trigger posts; the host points them at the server stand-in.
    /// </summary>
    public static string GiftCodeAPI = "https://v2.gamestudio.example/api/swordman/giftcode";
    public static string TriggerAPI = "https://triggers.example/api/swordman/trigger";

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
