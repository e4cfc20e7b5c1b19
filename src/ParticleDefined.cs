public static class ParticleDefined
{
    /// <summary>
    /// Particle of the first attack; set by PlayerController for the sword in hand.
    /// </summary>
    public static string ATTACK1_PARTICLE = "Action_S1_01";
}
