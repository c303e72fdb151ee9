namespace UI
{
    /// <summary>
    /// Names of the prefabs loaded from the ui bundles; a prefab is named like its class.
    /// </summary>
    public static class UIPrefabPath
    {
        public const string InstallPanel = nameof(InstallPanel);
    }
}
