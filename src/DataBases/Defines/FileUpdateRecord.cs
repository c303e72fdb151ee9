/*
 * Row recording the last version stored for each file name, keyed by FileName.
 */
namespace DataBases.Defines {
    public class FileUpdateRecord {
        public string FileName;
        public int Version;
    }
}
