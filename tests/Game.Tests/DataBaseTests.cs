/*
 * Runs the local tables through a full cycle after Player.StartPlayer: key-value rows, the page
 * save row and last-chat rows. Each write replaces the row with the same key. Last-chat rows are
 * read back newest first and can be deleted by room or friend id. A second DB opened on the same
 * persistentDataPath then queries the table directly, which shows that the rows were written to
 * disk.
 */
using DataBases;
using DataBases.Defines;
using iBoxDB.LocalServer;
using Logics.Players;
using UI.Chats;
using UnityEngine;
using Xunit;

namespace Game.Tests {
    // The local tables of DataBases/DataBase.cs in the database Logic opened.
    [Collection("Game")]
    public class DataBaseTests {
        [Fact]
        public void RowsAreKeptByKeyAndRecentChatsComeNewestFirstAcrossAReopen() {
            Player.StartPlayer();
            DataBase.UpdateKeyValueTable("k", "1");
            DataBase.UpdateKeyValueTable("k", "2");
            // The second update overwrites the first under the same key, so only "2" is read back.
            Assert.Equal("2", DataBase.GetKeyValueTable("k").Value);
            DataBase.DeleteKeyValueTable("k");
            Assert.Null(DataBase.GetKeyValueTable("k"));

            DataBase.UpdatePageSaveInfo(new PageSaveInfo {Id = Player.Instance.PlayerId, Pages = "[[1,2]]"});
            Assert.Equal("[[1,2]]", DataBase.GetPageSaveInfo().Pages);

            for (var i = 1; i <= 4; i++)
                DataBase.UpdateLastChatInfo(new LastChatInfo {TypeId = LastChatInfo.MakeTypeId(ChatType.Friend, i), Time = i * 10});
            DataBase.UpdateLastChatInfo(new LastChatInfo {TypeId = LastChatInfo.MakeTypeId(ChatType.Room, 9), Time = 50});
            // Friends 1 to 4 are stored at times 10 to 40 and room 9 at 50; ordering by Time
            // descending and taking three gives 50, 40, 30.
            Assert.Equal(new[] {50L, 40, 30}, DataBase.GetLastChatInfos(0, 3).ConvertAll(c => c.Time));

            DataBase.DeleteLastRoomChatInfos(9);
            DataBase.DeleteLastFriendChatInfos(4);
            Assert.Null(DataBase.GetLastChatInfo(0, LastChatInfo.MakeTypeId(ChatType.Room, 9)));

            var reopened = new DB(Application.persistentDataPath);
            // The reopened config is passed to Initialize before Open, so the tables are declared
            // on the new connection.
            DataBase.Initialize(reopened.GetConfig());
            var rows = reopened.Open(0).Select<LastChatInfo>("from LastChatInfo where PlayerId == ? order by Time desc limit 0, 9", 0L);
            // With room 9 and friend 4 deleted, only friends 3, 2 and 1 remain, at times 30, 20
            // and 10.
            Assert.Equal(new[] {30L, 20, 10}, rows.ConvertAll(c => c.Time));
        }
    }
}
