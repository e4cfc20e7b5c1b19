public static class Constants
{
    /// <summary>
    /// Cast to int (range 600-699).
    /// </summary>
    public enum EventType
    {
        ON_UNLOCK_ZONE = 600,
    }
}
