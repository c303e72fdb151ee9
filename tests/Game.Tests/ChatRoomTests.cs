using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using static Game.Tests.Start;
using static Game.Tests.ChatTests;

namespace Game.Tests {
    // The chat app's rooms, emoji and bullet comments, opened from the home page's chat icon.
    public class ChatRoomTests {
        const string ChatIcon = "Dock/MyPosition/PageBox[0]/AppBox";

        // The game server stand-in's player id of an account (FNV-1a of its name).
        internal static ulong PlayerIdOf(string account) {
            uint h = 2166136261;
            foreach (var b in System.Text.Encoding.UTF8.GetBytes(account)) h = (h ^ b) * 16777619;
            return 100000UL + h;
        }

        const string Contacts = "{\"Contacts\": [{\"Name\": \"Alice\", \"PlayerId\": 42, \"HeadIndex\": 1, \"IsOnline\": true}, {\"Name\": \"Bob\", \"PlayerId\": 43, \"HeadIndex\": 2, \"IsOnline\": true}]}";

        // Room 7 "Fans" (3 members, 6 messages of activity, an hour to live), with Alice's line.
        static string Fans(long owner, long joined) => $"{{\"Info\": {{\"RoomId\": 7, \"Head\": 1, \"Type\": 1, \"Owner\": {owner}, \"Name\": \"Fans\", \"Describe\": \"All fans\", " +
            $"\"MemberNum\": 3, \"MemberLimit\": 10, \"TotalActivity\": 6, \"LifeTime\": {Now + 3600}, \"JoinTime\": {joined}, " +
            $"\"Infos\": [{{\"PlayerId\": 42, \"Head\": 1, \"Name\": \"Alice\", \"Content\": \"hello room\", \"Time\": {Now - 60}}}]}}}}";

        static string RoomSays(int room, ulong id, string name, string text, int later = 0) =>
            $"{{\"RoomId\": {room}, \"Info\": {{\"PlayerId\": {id}, \"Head\": 2, \"Name\": \"{name}\", \"Content\": \"{text}\", \"Time\": {Now + later}}}}}";

        static void SyncRoomRow(Stand stand, int room, string name, string text, long time) =>
            stand.Servers.Push("NoticeSyncRoomLastChatP", $"{{\"RoomId\": {room}, \"Head\": 1, \"Name\": \"{name}\", \"Content\": \"{text}\", \"Time\": {time}}}");

        // The Fans row of the recent chats, then its room's settings button.
        static readonly string[] OpenSettings = {"click " + ChatIcon, "wait 1.5", "click Grid/RecentContactItem[1]", "wait 1", "click GroupSetBt", "wait 1"};

        [Fact]
        public void RoomsListByCategoryPageByPageAndJoiningOneOpensItsChat() {
            using var stand = new Stand();
            stand.Servers.Reply("SearchRoomP", "{\"Rooms\": [{\"RoomId\": 7, \"Head\": 1, \"Type\": 1, \"Name\": \"Fans\", \"Tags\": 3, \"Describe\": \"All fans\", \"Has\": 3, \"Limit\": 10}, " +
                                               "{\"RoomId\": 8, \"Head\": 2, \"Type\": 1, \"Name\": \"Gamers\", \"Tags\": 4, \"Describe\": \"Play together\", \"Has\": 5, \"Limit\": 10}]}");
            stand.Servers.Reply("JoinRoomP", "{\"Result\": \"Success\"}");
            stand.Servers.Reply("GetRoomInfoP", Fans(42, Now));
            var output = Start.Home(stand, Start.NewData(), "rooms",
                "click " + ChatIcon, "wait 1.5", "click ContactsTab", "wait 1", "click FindGroupBt", "wait 1", "tree",
                "drag FindGroup/Scroll FindGroup/Scroll", "wait 1", "click AncientTab", "wait 1", "tree",
                "click Content/GroupListItem[0]", "wait 0.5", "tree", "click Buttons/Ok", "wait 1.5", "tree");
            var trees = Trees(output);
            // The first category's first page: name, description, members and tags of each room;
            // fewer than a page (7) shows the end hint.
            var list = "GroupListItem\\(Clone\\)\\s+Head\\s+ID \"Fans\"\\s+Describe \"All fans\"\\s+Number \"3/10\"\\s+Grid\\s+Label\\s+Text \"Games\"\\s+Label\\(Clone\\)\\s+Text \"Music\"\\s+" +
                       "GroupListItem\\(Clone\\)\\s+Head\\s+ID \"Gamers\"\\s+Describe \"Play together\"\\s+Number \"5/10\"\\s+Grid\\s+Label\\s+Text \"Sports\"\\s+Hint \"No more rooms\"";
            Assert.Matches("Name \"Find rooms\"", trees[0]);
            Assert.Matches(list, trees[0]);
            // A drag to the bottom asks for the next page, another category for its first page;
            // each page replaces the list (a reused row shows its tags again).
            Assert.Equal(3, stand.Count("<- SearchRoomQ"));
            Assert.Matches(list, trees[1]);
            // A room asks first, then joins and opens its chat.
            Assert.Matches("Text \"Join this room\\?\"\\s+Buttons\\s+Ok", trees[2]);
            stand.WaitFor("<- JoinRoomQ");
            Assert.Matches("Name \"Fans\"(\\s+\\S+)+\\s+RoomChatPanel(\\s+\\S+)+\\s+Name \"Alice\"\\s+Bubble\\s+Content \"hello room\"", trees[3]);
            Assert.DoesNotContain("[Exception]", output);
        }

        [Fact]
        public void ARoomChatSendsShowsOnlyItsOwnRoomsMessagesAndTipsAndAddsAMemberAsFriend() {
            using var stand = new Stand();
            var me = PlayerIdOf("roomchat");
            stand.Servers.Reply("GetChatInfoP", "{\"Rooms\": [7, 8], \"BarrageCount\": 3}");
            stand.Servers.Reply("GetRoomInfoP", Fans(42, Now));
            stand.Servers.Reply("AddContactP", "{\"Result\": \"Success\"}");
            var run = Task.Run(() => Start.Home(stand, Start.NewData(), "roomchat",
                "click " + ChatIcon, "wait 1.5", "click Grid/RecentContactItem[1]", "wait 1", "click RoomChatPanel/SendBt", "wait 0.3",
                "type RoomChatPanel/Input hi all", "click RoomChatPanel/SendBt", "wait 1.5", "tree",
                "click HeadDialogItemL[1]/Head", "wait 0.5", "tree", "click Buttons/Ok", "wait 0.5", "tree", "click MessageBox",
                "key Escape", "wait 1", "click ContactsTab", "wait 0.5", "click ChatsTab", "wait 1.5", "tree", "wait 2",
                "click Grid/RecentContactItem[1]", "wait 1", "tree", "key Escape", "wait 1", "click ContactsTab", "wait 0.5", "click ChatsTab", "wait 1.5", "tree"));
            W(stand, "<- ReqSyncRoomLastChatQ");
            SyncRoomRow(stand, 7, "Fans", "old news", Now - 30);
            SyncRoomRow(stand, 8, "Gamers", "gg", Now - 60);
            W(stand, "<- SendRoomMsgQ");
            // Room 8's info is fetched when its message comes (the recent-chat row needs it).
            stand.Servers.Reply("GetRoomInfoP", "{\"Info\": {\"RoomId\": 8, \"Head\": 2, \"Type\": 1, \"Owner\": 50, \"Name\": \"Gamers\", \"MemberNum\": 3}}");
            stand.Servers.Push("NoticeRoomMsgP", RoomSays(7, 43, "Bob", "hi Bob here"));
            stand.Servers.Push("NoticeRoomMsgP", RoomSays(8, 44, "Eve", "other room", 5));
            stand.Servers.Push("NoticeJoinRoomP", "{\"RoomId\": 7, \"Name\": \"Carl\"}");
            stand.Servers.Push("NoticeJoinRoomP", "{\"RoomId\": 8, \"Name\": \"Zed\"}");
            stand.Servers.Push("NoticeExitP", "{\"RoomId\": 7, \"Name\": \"Dan\"}");
            stand.Servers.Push("NoticeExitP", "{\"RoomId\": 8, \"Name\": \"Yan\"}");
            stand.Servers.Push("NoticeRoomMsgP", RoomSays(7, me, "roomchat", "hi all"));
            // Room 7 speaks again once its chat is closed, before room 8 is opened.
            W(stand, "<- AddContactQ");
            Thread.Sleep(4500);
            stand.Servers.Push("NoticeRoomMsgP", RoomSays(7, 43, "Bob", "bye all", -100));
            stand.Servers.Push("NoticeJoinRoomP", "{\"RoomId\": 7, \"Name\": \"Ann\"}");
            var output = run.Result;
            var trees = Trees(output);
            // The history (the owner's crown), its time, then the room's messages and tips; the
            // player's own line comes back from the server on the right. Room 8's do not show.
            Assert.Matches("Crown\\s+Name \"Alice\"\\s+Bubble\\s+Content \"hello room\"\\s+TextTimeItem\\(Clone\\)\\s+Text \"\\d\\d:\\d\\d\"\\s+" +
                           "HeadDialogItemL\\(Clone\\)\\s+Head\\s+Name \"Bob\"\\s+Bubble\\s+Content \"hi Bob here\"\\s+TextTipItem\\(Clone\\)\\s+Text \"Carl joined the room\"\\s+" +
                           "TextTipItem\\(Clone\\)\\s+Text \"Dan left the room\"\\s+HeadDialogItemR\\(Clone\\)\\s+Head\\s+Name \"roomchat\"\\s+Bubble\\s+Content \"hi all\"", trees[0]);
            Assert.DoesNotContain("other room", trees[0]);
            Assert.DoesNotContain("Zed", trees[0]);
            Assert.DoesNotContain("Yan", trees[0]);
            Assert.Equal(1, stand.Count("<- SendRoomMsgQ"));
            // After the empty-send warning, a member's head still offers to add them.
            Assert.Matches("Text \"Add as a friend\\?\"\\s+Buttons\\s+Ok", trees[1]);
            stand.WaitFor("<- AddContactQ");
            // The server's reply (Success) shows as its message.
            Assert.Contains("Text \"" + new Config.Script.StringCfg().ReqSend + "\"", trees[2]);
            // On close the room's last line is its recent-chat row; room 8 keeps its own.
            Assert.Matches("Name \"Fans\"\\s+RoomTimer\\s+LastMsg \"hi all\"", trees[3]);
            Assert.Matches("Name \"Gamers\"\\s+RoomTimer\\s+LastMsg \"other room\"", trees[3]);
            // Room 8 opened and closed without a message shows none of room 7's later ones and
            // leaves its row as it was.
            Assert.Matches("TitleArea\\s+Name \"Gamers\"", trees[4]);
            Assert.DoesNotContain("bye all", trees[4]);
            Assert.DoesNotContain("Ann joined", trees[4]);
            Assert.Matches("Name \"Gamers\"\\s+RoomTimer\\s+LastMsg \"other room\"", trees[5]);
            Assert.DoesNotContain("[Exception]", output);
        }

        [Fact]
        public void TheOwnerEditsNameDescriptionTagsAndHeadSentOnCloseBuysTimeAndInvitesAFriend() {
            using var stand = new Stand();
            stand.Servers.Reply("GetChatInfoP", "{\"Rooms\": [7], \"BarrageCount\": 3}");
            stand.Servers.Reply("GetRoomInfoP", Fans((long) PlayerIdOf("owner"), Now));
            stand.Servers.Reply("BuyTimeP", "{\"Result\": \"Success\"}");
            stand.Servers.Reply("GetPhoneP", Contacts);
            var run = Task.Run(() => Start.Home(stand, Start.NewData(), "owner", Start.Then(OpenSettings, "tree",
                "type NameInput Fan Club", "type DescInput Only fans", "type TypeDropdown Cartoon", "click HeadBt", "wait 0.5", "click HeadListPanel/Grid/GroupHeadItem[1]",
                "click Labels/GroupLabelItem", "wait 0.5", "click LabelListPanel/GroupLabelItem[1]", "click CloseLabelBt", "wait 0.5", "tree",
                "key Escape", "wait 1", "click GroupSetBt", "wait 1", "tree", "click AddTimeBt", "wait 1", "tree",
                "click InviteBt", "wait 1", "click InviteFriendItem[0]/InviteBt", "wait 0.5", "tree")));
            W(stand, "<- ReqSyncRoomLastChatQ");
            SyncRoomRow(stand, 7, "Fans", "old news", Now);
            var output = run.Result;
            var trees = Trees(output);
            // The room's name, description, an empty tag slot, the hour left and the price.
            Assert.Matches("Name \"Room settings\"(\\s+\\S+)+\\s+MainSetting\\s+HeadBt\\s+NameInput \\[Fans\\](\\s+\\S+)+\\s+DescInput \\[All fans\\](\\s+\\S+)+\\s+Labels\\s+GroupLabelItem\\(Clone\\)\\s+Text\\s+" +
                           "RoomTimer \"00:59 h\"\\s+DiamondImg\\s+DiamondTxt \"10\"", trees[0]);
            // A tag picked in the tag panel shows once it closes.
            Assert.Matches("NameInput \\[Fan Club\\](\\s+\\S+)+\\s+DescInput \\[Only fans\\](\\s+\\S+)+\\s+Labels\\s+GroupLabelItem\\(Clone\\)\\s+Text \"Music\"", trees[1]);
            // Closing sends what changed (head, type, tags; description, name) and keeps it.
            Assert.Equal(3, stand.Count("<- ChangeRoomNumOptionQ"));
            Assert.Equal(2, stand.Count("<- ChangeRoomStrOptionQ"));
            Assert.Matches("NameInput \\[Fan Club\\](\\s+\\S+)+\\s+DescInput \\[Only fans\\](\\s+\\S+)+\\s+Text \"Music\"", trees[2]);
            // Buying time takes its price from the player's money and asks the server.
            stand.WaitFor("<- BuyTimeQ");
            Assert.DoesNotContain("Not enough diamonds", trees[3]);
            Assert.Matches("_goldText \"990\"", trees[3]);
            // The invite page lists the friends; one tap invites and says so.
            stand.WaitFor("<- InviteInRoomQ");
            Assert.Matches("Name \"Invite friends\"(\\s+\\S+)+\\s+InviteFriends\\s+Content\\s+InviteFriendItem\\(Clone\\)\\s+Head\\s+Name \"Alice\"(\\s+\\S+)+\\s+Name \"Bob\"", trees[4]);
            Assert.Matches("Text \"Invite sent\"", trees[4]);
            Assert.DoesNotContain("[Exception]", output);
        }

        [Fact]
        public void AMemberClaimsTheActivityRewardForStaminaAndLeavesAfterTheCoolDown() {
            using var stand = new Stand();
            stand.Servers.Reply("GetChatInfoP", "{\"Rooms\": [7], \"BarrageCount\": 3}");
            stand.Servers.Reply("GetActivityRewardP", "{\"Result\": \"Success\"}");
            var run = Task.Run(() => Start.Home(stand, Start.NewData(), "member", Start.Then(OpenSettings, "tree",
                "click ActivityRewardItem[0]/GetBt", "wait 0.5", "tree", "click ChatMessagePanel/Buttons/Confirm", "wait 0.5", "click ExitBt", "wait 0.3", "tree",
                "wait 3", "click ExitBt", "wait 0.5", "tree", "click Buttons/Ok", "wait 1", "tree")));
            W(stand, "<- ReqSyncRoomLastChatQ");
            // Joined 55 s ago: the 60 s cool-down ends soon after the page opens.
            stand.Servers.Reply("GetRoomInfoP", Fans(42, Now - 55));
            SyncRoomRow(stand, 7, "Fans", "old news", Now);
            var output = run.Result;
            var trees = Trees(output);
            // Activity 6 over 3 members reaches level 1 (1) but not level 2 (5).
            Assert.Matches("Level \"Lv1\"\\s+Progress\\s+ProgressText \"1/1\"\\s+Triangle\\s+GetBt(\\s+\\S+)+\\s+GetText \"Ready\"\\s+Power \"\\+5\"\\s+" +
                           "ActivityRewardItem\\(Clone\\)\\s+Level \"Lv2\"\\s+Progress\\s+ProgressText \"2/5\"\\s+GetBt(\\s+\\S+)+\\s+Power \"\\+10\"", trees[0]);
            Assert.Matches("_powerText \"100\"", trees[0]);
            Assert.Matches("ExitCoolDown \"00:0\\d\"", trees[0]);
            // The claim asks first, then adds the stamina.
            Assert.Matches("ChatMessagePanel\\s+Title \"Activity reward\"\\s+Picture\\s+Desc \"\\+5\"\\s+Buttons\\s+Confirm", trees[1]);
            stand.WaitFor("<- GetActivityRewardQ");
            Assert.Matches("_powerText \"105\"", trees[2]);
            Assert.Matches("Power \"\\+5\"\\s+ActivityRewardItem", trees[2]);
            // Before the cool-down the exit does nothing; after it, it asks and leaves the room.
            Assert.DoesNotContain("Leave this room?", trees[2]);
            Assert.Matches("ExitCoolDown \"00:00\"(\\s+\\S+)+\\s+Text \"Leave this room\\?\"", trees[3]);
            stand.WaitFor("<- ExitRoomQ");
            Assert.Matches("RecentContact\\s+Grid\\s+RecentContactItem", trees[4]);
            Assert.DoesNotContain("[Exception]", output);
        }

        [Fact]
        public void PickingAnEmojiSendsItsNameThroughTheOpenChat() {
            using var stand = new Stand();
            stand.Servers.Reply("GetPhoneP", Contacts);
            stand.Servers.Reply("SendChatInfoP", "{\"Result\": \"Success\"}");
            var data = Start.NewData();
            var output = Start.Home(stand, data, "emoji",
                "click " + ChatIcon, "wait 1", "click ContactsTab", "wait 1", "click Content/ContactsItem[0]", "click ContactsItem[0]/SendBt", "wait 1",
                "click EmojiBt", "wait 0.5", "tree", "click Grid/EmojiItem[1]", "wait 1", "tree", "key Escape", "wait 0.5");
            var trees = Trees(output);
            // The panel's first page holds the configured emoji and no blank slot.
            Assert.Matches("ChatEmojiPanel\\s+Grid\\s+EmojiItem\\(Clone\\)\\s+EmojiItem\\(Clone\\)\\s+EmojiItem\\(Clone\\)\\s+Points", trees[0]);
            // The pick goes out as "#emoji_002" and shows as the player's picture line; the panel closes.
            stand.WaitFor("<- SendChatInfoQ");
            Assert.Matches("HeadDialogItemR\\(Clone\\)\\s+Head\\s+Name \"emoji\"\\s+Bubble\\s+Picture", trees[1]);
            Assert.DoesNotContain("ChatEmojiPanel", trees[1]);
            // It is the chat's last message, saved on close.
            Assert.Contains("#emoji_002", File.ReadAllText(Path.Combine(data, "LastChatInfo.json")));
        }

        [Fact]
        public void BulletCommentsFireAtABubbleWriteOnItAndPollForNewOnes() {
            using var stand = new Stand();
            stand.Servers.Reply("GetChatInfoP", "{\"Rooms\": [], \"BarrageCount\": 2}");
            stand.Servers.Reply("GetBarrageP", "{\"Version\": 1, \"Barrages\": [{\"ShapeId\": 0, \"Barrage\": \"first!\"}, {\"ShapeId\": 1, \"Barrage\": \"nice dragon\"}, " +
                                               "{\"ShapeId\": 2, \"Barrage\": \"hi\"}, {\"ShapeId\": 1, \"Barrage\": \"again\"}]}");
            var run = Task.Run(() => Start.Home(stand, Start.NewData(), "barrage",
                "click " + ChatIcon, "wait 1", "click WorldTab", "wait 1", "tree", "click Dragon", "wait 0.3", "tree",
                "send Bubble(Clone) OnHit", "wait 1.5", "tree", "type Bubble/InputGo hello world", "click InputGo/SureBt", "wait 0.5", "tree",
                "wait 7", "tree", "key Escape", "wait 1", "tree"));
            W(stand, "<- GetBarrageQ");
            // Rows wrap to the fourth barrage after one pass (4.5 s), then a new version comes.
            Thread.Sleep(6000);
            stand.Servers.Reply("GetBarrageP", "{\"Version\": 2, \"Barrages\": [{\"ShapeId\": 2, \"Barrage\": \"new one\"}]}");
            var output = run.Result;
            var trees = Trees(output);
            // The world circle hides the title; two shots left today; the posted barrages fly by.
            Assert.DoesNotContain("TitleArea", trees[0]);
            Assert.Matches("Depot\\s+Shot1\\s+Shot2\\s+Dragon", trees[0]);
            foreach (var text in new[] {"first!", "nice dragon", "hi", "again"}) Assert.Contains($"Des \"{text}\"", trees[0]);
            // A tap fires a bullet and spends a shot.
            Assert.Matches("Depot\\s+Shot1\\s+Dragon\\s+FlyingPoint\\s+Bullet\\(Clone\\)", trees[1]);
            stand.WaitFor("<- ConsumeBarrageQ");
            // The hit bubble comes to the middle and opens its input; the text is launched on it.
            Assert.Matches("Des\\s+InputGo \\[\\]\\s+Placeholder\\s+Text\\s+SureBt", trees[2]);
            Assert.Contains("Des \"hello world\"", trees[3]);
            Assert.DoesNotContain("InputGo", trees[3]);
            stand.WaitFor("<- LaunchBarrageQ");
            // Polling every 2 s brings the new version in place of the old barrages.
            Assert.True(stand.Count("<- GetBarrageQ") >= 4);
            Assert.Contains("Des \"new one\"", trees[4]);
            Assert.DoesNotContain("again", trees[4]);
            // Back shows the chats again.
            Assert.Matches("TitleArea(\\s+\\S+)+\\s+RecentContact", trees[5]);
            Assert.DoesNotContain("[Exception]", output);
        }

        [Fact]
        public void TheAppLevelsRoomCapStopsAJoinAndTheInviteShowsAgainOnReopening() {
            using var stand = new Stand();
            // At app level 1 the cap is LevelGroupsNum[1] = 2 rooms, and the player has 2.
            stand.Servers.Reply("GetChatInfoP", "{\"Rooms\": [7, 8], \"BarrageCount\": 3}");
            stand.Servers.Reply("GetPhoneP", Contacts);
            stand.Servers.Reply("GetRoomInviteInfoP", "{\"InviteInfos\": [{\"PlayerId\": 42, \"RoomId\": 9, \"Head\": 1, \"Name\": \"Hikers\"}]}");
            // Unread requests show the system-notice row.
            stand.Servers.Reply("HasUnReadContactP", "{\"Has\": true}");
            var output = Start.Home(stand, Start.NewData(), "roomcap",
                "click " + ChatIcon, "wait 1.5", "click Grid/RecentContactItem", "wait 1", "click NotificationItem[0]/Bt2", "wait 0.5", "tree",
                "wait 1.5", "key Escape", "wait 1", "click Grid/RecentContactItem", "wait 1", "tree");
            var trees = Trees(output);
            // Accepting the invite at the cap shows the warning and sends no join.
            Assert.Matches("Text \"You are in as many rooms as your app level allows\"", trees[0]);
            Assert.Equal(0, stand.Count("<- JoinRoomQ"));
            // Reopened, the invite row has its buttons again.
            Assert.Matches("Name \"Hikers\"\\s+Des \"Alice invites you to Hikers\"\\s+Date \\S+\\s+Time \\S+\\s+Bt1\\s+Label \"Refuse\"\\s+Bt2\\s+Label \"Accept\"", trees[1]);
            Assert.DoesNotContain("[Exception]", output);
        }

        [Fact]
        public void TheDaysBulletCountRunsOutAndStaysSpentWhenReopened() {
            using var stand = new Stand();
            stand.Servers.Reply("GetChatInfoP", "{\"Rooms\": [], \"BarrageCount\": 1}");
            var output = Start.Home(stand, Start.NewData(), "shots",
                "click " + ChatIcon, "wait 1", "click WorldTab", "wait 1", "tree", "click Dragon", "click Dragon", "wait 0.3", "tree",
                "key Escape", "wait 0.5", "click WorldTab", "wait 1", "click Dragon", "wait 0.3", "tree");
            var trees = Trees(output);
            Assert.Matches("Depot\\s+Shot1\\s+Dragon", trees[0]);
            // The last shot is spent; the dragon no longer fires, and reopening keeps the count.
            Assert.Matches("Depot\\s+Dragon", trees[1]);
            Assert.Matches("Depot\\s+Dragon", trees[2]);
            Assert.Equal(1, stand.Count("<- ConsumeBarrageQ"));
            Assert.Equal(1, stand.Count("<- GetChatInfoQ"));
        }

        [Fact]
        public void AnNpcChatWithNothingNewLeavesItsRowAsItWas() {
            using var stand = new Stand();
            // Zoe waits at question 1; Leo answered question 1 and his question 3 is not in the script.
            stand.Servers.Reply("GetNpcChatInfoP", $"{{\"Infos\": [{{\"NpcId\": 103, \"Restring\": 0, \"Choses\": [{{\"Time\": {Now}, \"QuestionId\": 1, \"Chose\": \"None\"}}]}}, " +
                $"{{\"NpcId\": 102, \"Restring\": 0, \"Choses\": [{{\"Time\": {Now}, \"QuestionId\": 1, \"Chose\": \"Left\"}}, {{\"Time\": {Now}, \"QuestionId\": 3, \"Chose\": \"None\"}}]}}]}}");
            var run = Task.Run(() => Start.Home(stand, Start.NewData(), "npcrows",
                "click " + ChatIcon, "wait 1.5", "click Grid/RecentContactItem[1]", "wait 2", "key Escape", "wait 1.5", "tree",
                "click Grid/RecentContactItem[2]", "wait 1", "tree", "key Escape", "wait 1.5", "tree"));
            W(stand, "<- ReqSyncRoomLastChatQ");
            stand.Servers.Push("NoticeSyncNpcLastChatP", $"{{\"NpcId\": 103, \"QuestionId\": 1, \"Chose\": \"None\", \"Time\": {Now}}}");
            stand.Servers.Push("NoticeSyncNpcLastChatP", $"{{\"NpcId\": 102, \"QuestionId\": 1, \"Chose\": \"Left\", \"Time\": {Now - 60}}}");
            var output = run.Result;
            var trees = Trees(output);
            // Zoe's chat saves her last line.
            Assert.Matches("Name \"Zoe\"\\s+RoomTimer\\s+LastMsg \"Are you new here\\?\"(\\s+\\S+)+\\s+Name \"Leo\"\\s+RoomTimer\\s+LastMsg \"Sure\"", trees[0]);
            // Leo's shows his past answer only and saves nothing of Zoe's.
            Assert.Matches("TitleArea\\s+Name \"Leo\"(\\s+\\S+)+\\s+Content \"Sure\"", trees[1]);
            // Zoe's pooled bubbles come back under Leo's name.
            Assert.Matches("NpcChatHeadDialogItemL\\(Clone\\)\\s+Head\\s+Name \"Leo\"", trees[1]);
            Assert.DoesNotContain("Zoe", trees[1]);
            Assert.Matches("Name \"Leo\"\\s+RoomTimer\\s+LastMsg \"Sure\"", trees[2]);
        }
    }
}
