// Stand-in (working replacement) for iBoxDB.LocalServer, written for this game client.
// Holds only the members the game calls; each table is stored as one JSON file in the DB folder.
using System.IO;

namespace iBoxDB.LocalServer {
    public class DB {
        private readonly string _path;
        private readonly DatabaseConfig.Config _config = new DatabaseConfig.Config();

        public DB(string path) {
            _path = path;
        }

        /// <summary>Tables must be declared here before Open.</summary>
        public DatabaseConfig.Config GetConfig() {
            return _config;
        }

        /// <summary>Loads every declared table from the folder. The address is not used.</summary>
        public AutoBox Open(long address) {
            Directory.CreateDirectory(_path);
            foreach (var table in _config.Tables.Values) {
                table.Load(_path);
            }
            return new AutoBox(_config.Tables);
        }

        /// <summary>Every change is already written to disk, so there is nothing left to flush.</summary>
        public void Close() {
        }
    }
}
