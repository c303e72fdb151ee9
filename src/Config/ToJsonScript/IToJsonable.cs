/*
 * Implementers return a pair of strings from ToJson.
 */
namespace Config.ToJsonScript {
    public interface IToJsonable {
        (string, string) ToJson();
    }
}
