namespace UI.Duel
{
    /// <summary>
    /// Kinds of duel match.
    /// </summary>
    public enum MatchType
    {
        Sport = 0,
        Rank = 1,
        One = 2, // one against one, with the fewest deck slots
    }
}
