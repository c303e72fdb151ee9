/*
 * Key/value row; the two constants are keys used to store particular values.
 */
namespace DataBases.Defines {
    public class KeyValueTable {
        public const string VersionId = "versionId";
        public const string LastLoginId = "lastLoginId";
        
        public string Key;
        public string Value;
    }
}
