namespace NetMsg
{
    /// <summary>
    /// Moments at which a skill can be used in a fight.
    /// </summary>
    public enum UseSKillTime
    {
        Admission = 0,
        SelfRound = 1,
    }
}
