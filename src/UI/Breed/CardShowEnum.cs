/*
 * Groups six small enums for the breed screens; each starts at 0, which is its default.
 */
namespace UI.Breed
{
    public enum BreedMessageType
    {
        Normal = 0,
        Equip = 1,
        Uninstall = 2,
    }

    public enum CardShowType
    {
        Dragon = 0,
        Human = 1,
    }

    public enum FriendshipButtonState
    {
        UnActive = 0,
        Active = 1,
        BreakThrough = 2,
    }

    /// <summary>
    /// Normal is 0 and the default; Hp through Friendship run 1 to 4.
    /// </summary>
    public enum ItemType
    {
        Normal = 0,
        Hp = 1,
        Exp = 2,
        Attack = 3,
        Friendship = 4,
    }

    public enum PanelType
    {
        Property = 0,
        Food = 1,
        Equipment = 2,
    }

    /// <summary>
    /// Upgrade is 0, so a fresh UpgradeButtonType holds Upgrade until set.
    /// </summary>
    public enum UpgradeButtonType
    {
        Upgrade = 0,
        Evolution = 1,
        Fuse = 2,
    }
}
