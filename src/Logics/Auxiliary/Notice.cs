/*
 * Notification kinds. Invalid is zero and End follows the last real kind, bounding the range.
 */
namespace Logics.Auxiliary {
    public enum Notice {
        Invalid,
        Lost,
        Connecting,
        ConnectSuccess,
        ConnectFailed,
        PlayerInitFinish,
        UpdateSystemLevel,
        UpdateGold,
        UpdateDiamond,
        UpdateStamina,
        NewChatInfo,
        End,
    }
}
