/*
 * Wraps a local iBoxDB store reached through Logic.Instance.Db, registering six tables with their
 * key columns and giving typed read, replace and delete helpers for each. Table names come from
 * nameof, so the record class names must match the names registered in Initialize. Several helpers
 * key rows by the current player's Id. Some of them take it from Player.Instance directly, while
 * others get it from the record constructor. Reads return null, an empty string or a default value
 * when no row exists.
 */
using System.Collections.Generic;
using DataBases.Defines;
using Extensions;
using Logics;
using Logics.Players;
using UI.Chats;

namespace DataBases {
    public static class DataBase {
        /// <summary>
        /// Must run on the database config before the database opens, because each later call
        /// addresses these tables by name and key. LastChatInfo has a two-column key of PlayerId
        /// and TypeId.
        /// </summary>
        public static void Initialize(iBoxDB.LocalServer.DatabaseConfig.Config cfg) {
            cfg.EnsureTable<KeyValueTable>(nameof(KeyValueTable), "Key");
            cfg.EnsureTable<PageSaveInfo>(nameof(PageSaveInfo), "Id");
            cfg.EnsureTable<LastChatInfo>(nameof(LastChatInfo), "PlayerId", "TypeId");
            cfg.EnsureTable<LastPlayMusic>(nameof(LastPlayMusic), "PlayerId");
            cfg.EnsureTable<Setting>(nameof(Setting), "PlayerId");
            cfg.EnsureTable<FileUpdateRecord>(nameof(FileUpdateRecord), "FileName");
        }

        #region KeyValueTable
        public static KeyValueTable GetKeyValueTable(string key) {
            // Returns null when no row has this key.
            return Logic.Instance.Db.Find<KeyValueTable>(key);
        }

        public static void UpdateKeyValueTable(string key, string content) {
            // Replace inserts the row or overwrites an existing one with the same key.
            Logic.Instance.Db.Replace(nameof(KeyValueTable), new KeyValueTable {
                Key = key,
                Value = content
            });
        }

        public static void DeleteKeyValueTable(string key) {
            Logic.Instance.Db.Delete(nameof(KeyValueTable), key);
        }
        #endregion

        #region PageSaveInfo
        public static PageSaveInfo GetPageSaveInfo() {
            // The key passed is the player Id, so pages are stored one row per player even though
            // the column is named Id.
            return Logic.Instance.Db.Find<PageSaveInfo>(Player.Instance.PlayerId);
        }

        public static void UpdatePageSaveInfo(PageSaveInfo saveInfo) {
            Logic.Instance.Db.Replace(nameof(PageSaveInfo), saveInfo);
        }
        #endregion

        #region LastChatInfo
        public static void UpdateLastChatInfo(LastChatInfo chatInfo) {
            Logic.Instance.Db.Replace(nameof(LastChatInfo), chatInfo);
        }

        public static List<LastChatInfo> GetLastChatInfos(long playerId, int limit) {
            // Returns the player's most recent chat rows, newest first, with at most limit
            // entries. For example, a limit of 10 returns up to 10 rows.
            return Logic.Instance.Db.Select<LastChatInfo>($"from {nameof(LastChatInfo)} where PlayerId == ? order by Time desc limit 0, {limit}",
                playerId);
        }

        public static LastChatInfo GetLastChatInfo(long playerId, string typeId) {
            return Logic.Instance.Db.Find<LastChatInfo>(playerId, typeId);
        }
        
        public static void DeleteLastRoomChatInfos(int roomId) {
            // The key is the current player plus a type Id built the same way the rows were
            // stored, so the formats must match for the delete to hit the row.
            Logic.Instance.Db.Delete(nameof(LastChatInfo), Player.Instance.PlayerId, LastChatInfo.MakeTypeId(ChatType.Room, roomId));
        }

        public static void DeleteLastFriendChatInfos(long friendId) {
            Logic.Instance.Db.Delete(nameof(LastChatInfo), Player.Instance.PlayerId, LastChatInfo.MakeTypeId(ChatType.Friend, friendId));
        }
        #endregion
        
        #region LastPlayMusic
        public static string GetLastPlayMusic() {
            var playerId = Player.Instance.PlayerId;
            LastPlayMusic music = Logic.Instance.Db.Find<LastPlayMusic>(playerId);
            // A missing row gives an empty string rather than null.
            return music != null ? music.AssetName : string.Empty;
        }

        public static void UpdateLastPlayMusic(string assetName) {
            // PlayerId is not set here; the LastPlayMusic constructor fills it with the current
            // player.
            Logic.Instance.Db.Replace(nameof(LastPlayMusic), new LastPlayMusic {
                AssetName = assetName
            });
        }
        #endregion
        
        #region Setting
        public static bool GetArSwitchState() {
            var playerId = Player.Instance.PlayerId;
            Setting setting = Logic.Instance.Db.Find<Setting>(playerId);
            // With no saved row the switch counts as on, which matches the Setting constructor's
            // default of true.
            return setting == null || setting.ArSwitch;
        }

        public static void UpdateArSwitchState(bool state) {
            // The constructor supplies the current player's Id as the key.
            Logic.Instance.Db.Replace(nameof(Setting), new Setting {
                ArSwitch = state
            });
        }
        #endregion
        
        #region FileUpdateState
        public static int? GetFileLastUpdateVersion(string fileName) {
            FileUpdateRecord info = Logic.Instance.Db.Find<FileUpdateRecord>(fileName);
            // Null means the file has no recorded version.
            return info?.Version;
        }

        public static void UpdateFileLastUpdateVersion(string fileName, int version) {
            Logic.Instance.Db.Replace(nameof(FileUpdateRecord), new FileUpdateRecord {
                FileName = fileName,
                Version = version
            });
        }
        #endregion
    }
}
