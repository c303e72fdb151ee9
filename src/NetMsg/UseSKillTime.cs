namespace NetMsg
{
    /// <summary>
    /// Moments at which a skill can be used in a fight.
    /// </summary>
    public enum UseSKillTime
    {
        Admission = 0,
        SelfRound = 1,
        /// <summary>
        /// A skill cast as its card enters the board, and one cast later in a round.
        /// </summary>
        Instant = Admission,
        EnemyRound = SelfRound,
    }
}
