public static class NumberExtensions
{
    /// <summary>
    /// Rolls a chance given in percent (0.001 to 100), as Utilities.GetDecision does.
    /// </summary>
    public static bool GetDecision(this float rate)
    {
        return Utilities.GetDecision(rate);
    }
}
