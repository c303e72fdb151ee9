namespace Logics.Auxiliary.Audios {
    /// <summary>
    /// Audio channel types.
    /// </summary>
    public enum AudioChannelType {
        Background,
        Foreground,
        Mutex,
    }
}
