namespace Logics.Auxiliary.Audios {
    /// <summary>
    /// Audio channel types.
    /// </summary>
    public enum AudioChannelType {
        Background,
        Foreground,
        Mutex,
        /// <summary>
        /// The last channel that a Mutex clip pauses.
        /// </summary>
        Sound = Foreground,
    }
}
