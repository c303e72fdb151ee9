namespace UI.CardBattle
{
    /// <summary>
    /// Card ids with a fixed meaning on the battle screens.
    /// </summary>
    public static class CardAttribute
    {
        /// <summary>
        /// The card whose experience icon the result panel shows beside each experience gain.
        /// </summary>
        public const int CardExp = 1;
    }
}
