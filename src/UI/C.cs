namespace UI
{
    /// <summary>
    /// Constants shared by the windows.
    /// </summary>
    public static class C
    {
        /// <summary>
        /// Folders of the downloaded asset bundles.
        /// </summary>
        public static class AssetBundleDirectory
        {
            public const string UI = "ui";
        }
    }
}
