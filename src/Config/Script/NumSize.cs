/*
 * Three size levels, numbered from Large (0) to Small (2).
 */
namespace Config.Script {
    public enum NumSize {
        Large,
        Medium,
        Small
    }
}
