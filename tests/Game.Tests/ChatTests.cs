using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Game.Tests {
    // The chat app, opened from the home page's chat icon.
    public class ChatTests {
        const string ChatIcon = "Dock/MyPosition/PageBox[0]/AppBox";

        internal static void W(Stand stand, string text, int times = 1) => SpinWait.SpinUntil(() => stand.Count(text) >= times, 15000);

        internal static long Now => System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        const string Contacts = "{\"Contacts\": [{\"Name\": \"Alice\", \"PlayerId\": 42, \"HeadIndex\": 1, \"IsOnline\": true}, {\"Name\": \"Bob\", \"PlayerId\": 43, \"HeadIndex\": 2, \"IsOnline\": true}]}";

        static string FriendSays(long id, string text, long time) =>
            $"{{\"Info\": {{\"PlayerId\": {id}, \"Info\": \"{text}\", \"Time\": {time}}}}}";

        [Fact]
        public void RecentChatsListNewestFirstAndAFriendChatSendsShowsAndSavesItsLastMessage() {
            using var stand = new Stand();
            var data = Start.NewData();
            stand.Servers.Reply("GetPhoneP", Contacts);
            // Four in the history, the ring buffer keeps the last three (FriendChatRecordMax).
            stand.Servers.Reply("GetFriendChatInfoP", "{\"Infos\": [{\"PlayerId\": 42, \"Info\": \"h1\"}, {\"PlayerId\": 42, \"Info\": \"h2\"}, {\"PlayerId\": 1, \"Info\": \"h3\"}, {\"PlayerId\": 42, \"Info\": \"h4\"}]}");
            var run = Task.Run(() => Start.Home(stand, data, "recent", "wait 1.5", "tree",
                "click " + ChatIcon, "wait 1.5", "tree", "key Escape", "click " + ChatIcon, "wait 1.5",
                "click Grid/RecentContactItem[2]", "wait 1", "click SendBt", "wait 0.5", "tree",
                "type FriendChatPanel/Input hello", "click SendBt", "wait 1", "tree", "wait 1.5", "key Escape", "wait 1.5", "tree",
                "click Grid/RecentContactItem[1]", "wait 1", "tree"));
            stand.WaitFor("-> LoginInfoP", 2);
            Thread.Sleep(800);
            stand.Servers.Push("NoticeChatInfoP", FriendSays(42, "hi there", Now - 60));
            W(stand, "<- ReqSyncRoomLastChatQ");
            stand.Servers.Push("NoticeSyncNpcLastChatP", $"{{\"NpcId\": 102, \"QuestionId\": 1, \"Chose\": \"Left\", \"Time\": {Now - 120}}}");
            stand.Servers.Push("NoticeSyncRoomLastChatP", $"{{\"RoomId\": 7, \"Head\": 1, \"Name\": \"Fans\", \"Content\": \"room news\", \"Time\": {Now}}}");
            W(stand, "<- SendChatInfoQ");
            Thread.Sleep(300);
            stand.Servers.Push("NoticeChatInfoP", FriendSays(42, "welcome back", Now));
            stand.Servers.Push("NoticeChatInfoP", FriendSays(43, "from bob", Now - 30));
            var trees = run.Result.Split("Canvas\n").Skip(1).ToArray();
            // A message while the app is closed badges the chat icon (Notice.NewChatInfo).
            Assert.Matches("Name \"Chat\"\\s+Notice", trees[0]);
            // The list comes from the DB, newest first; the tab's red dot follows the new notice,
            // also after the NPC's sync marked the list for a rebuild.
            Assert.Matches("Name \"Fans\"(\\s+\\S+)+\\s+Name \"Alice\"\\s+RoomTimer\\s+LastMsg \"hi there\"(\\s+\\S+)+\\s+Name \"Leo\"\\s+RoomTimer\\s+LastMsg \"Sure\"", trees[1]);
            Assert.Matches("ChatsTab\\s+Label \"ChatsTab\"\\s+RedIcon", trees[1]);
            Assert.Equal(1, stand.Count("<- ReqSyncRecentChatQ"));
            // History keeps the last three (ring buffer); an empty send warns; "hello" goes out;
            // Alice's new message shows, Bob's does not.
            Assert.Matches("Content \"h2\"(\\s+\\S+)+\\s+Content \"h3\"(\\s+\\S+)+\\s+Content \"h4\"", trees[2]);
            Assert.DoesNotContain("\"h1\"", trees[2]);
            Assert.Contains("MessageBox(Clone)", trees[2]);
            Assert.Matches("Content \"hello\"(\\s+\\S+)+\\s+Content \"welcome back\"", trees[3]);
            Assert.DoesNotContain("from bob", trees[3]);
            stand.WaitFor("<- SendChatInfoQ");
            // On close Alice's last message is saved; Bob's row comes from his notice.
            Assert.Matches("Name \"Alice\"\\s+RoomTimer\\s+LastMsg \"welcome back\"", trees[4]);
            Assert.Matches("Name \"Bob\"\\s+RoomTimer\\s+LastMsg \"from bob\"", trees[4]);
            Assert.Contains("welcome back", File.ReadAllText(Path.Combine(data, "LastChatInfo.json")));
            // Reopened: the cached ring buffer holds the sent and received lines.
            Assert.Matches("Content \"h4\"(\\s+\\S+)+\\s+Content \"hello\"(\\s+\\S+)+\\s+Content \"welcome back\"", trees[5]);
        }

        [Fact]
        public void AnNpcChatTypesItsLinesAndAChoiceBringsTheNextQuestion() {
            using var stand = new Stand();
            stand.Servers.Reply("GetNpcChatInfoP", $"{{\"Infos\": [{{\"NpcId\": 103, \"Restring\": 0, \"Choses\": [{{\"Time\": {Now}, \"QuestionId\": 1, \"Chose\": \"None\"}}]}}]}}");
            stand.Servers.Reply("MakeChoseP", "{\"Result\": \"Success\", \"Next\": 2}");
            var run = Task.Run(() => Start.Home(stand, Start.NewData(), "npcchat",
                "click " + ChatIcon, "wait 1.5", "click Grid/RecentContactItem[1]", "wait 0.2", "tree", "wait 2",
                "click ChooseL", "wait 0.8", "tree", "wait 2", "tree", "click NpcChatHeadDialogItemL[2]/Bubble", "wait 0.5", "key Escape", "wait 1.5", "tree"));
            W(stand, "<- ReqSyncRoomLastChatQ");
            stand.Servers.Push("NoticeSyncNpcLastChatP", $"{{\"NpcId\": 103, \"QuestionId\": 1, \"Chose\": \"None\", \"Time\": {Now}}}");
            var output = run.Result;
            var trees = output.Split("Canvas\n").Skip(1).ToArray();
            // Question 1's lines and its two replies.
            Assert.Matches("Content \"Hi, I am Zoe\"(\\s+\\S+)+\\s+Content \"Are you new here\\?\"(\\s+\\S+)+\\s+ChooseL\\s+Text \"Yes\"\\s+ChooseR\\s+Text \"No\"", trees[0]);
            stand.WaitFor("<- MakeChoseQ");
            // The pick shows as the player's line; Zoe types (input animation, empty bubble) before her line.
            Assert.Matches("Content \"Yes\"\\s+NpcChatHeadDialogItemL\\(Clone\\)\\s+Head\\s+Name \"Zoe\"\\s+Bubble\\s+Content\\s+InputAnim", trees[1]);
            Assert.Matches("Content \"https://example.com/zoe\"(\\s+\\S+)+\\s+ChooseL\\s+Text \"Thanks\"", trees[2]);
            // The URL line opens the browser; on close the last line becomes the recent-chat row.
            Assert.Contains("[OpenURL] https://example.com/zoe", output);
            Assert.Matches("Name \"Zoe\"\\s+RoomTimer\\s+LastMsg \"https://example.com/zoe\"", trees[3]);
        }
    }
}
