/*
 * Message tags for the App set, pinned to 0 and 1.
 */
namespace NetMsg {
    public enum AppEnum {
        InstallP         = 0,
        GetStoreAppInfoP = 1,
    }
}
