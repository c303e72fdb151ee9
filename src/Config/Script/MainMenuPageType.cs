/*
 * Three main-menu page modes: fixed, main and undocked.
 */
namespace Config.Script {
    public enum MainMenuPageType {
        Fixed,
        Main,
        Undocked,
    }
}
