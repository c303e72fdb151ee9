/*
 * Tests the chat app's NPC chats, contacts, notifications and friends circle by running the game
 * through Start.Home with a script of UI steps. Each test registers canned server replies with
 * Servers.Reply before the run, and checks the requests the client sent with Count and WaitFor.
 * Each "tree" step captures the UI, and Trees gives those captures back in script order for regex
 * assertions. Tests that run Home on Task.Run can push server notices from the test thread while
 * the script runs, after W names the request they should follow. run.Result then waits for the
 * whole script to finish.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using static Game.Tests.Start;
using static Game.Tests.ChatTests;

namespace Game.Tests {
    // The chat app's other pages: NPC offline tips and task reminders, contacts, notifications,
    // friends circle, emoji, rooms and bullet comments.
    public class ChatMoreTests {
        /// <summary>
        /// The chat app's icon on the home dock; every test here clicks it first to open the chat
        /// app.
        /// </summary>
        const string ChatIcon = "Dock/MyPosition/PageBox[0]/AppBox";

        [Fact]
        public void AnNpcGoesOfflineAfterAChoiceAndTaskMessagesShowTheReminder() {
            using var stand = new Stand();
            // Zoe (NPC 103) answered question 1 with Left and waits at question 2; NPC 101 waits
            // at question 3.
            stand.Servers.Reply("GetNpcChatInfoP", $"{{\"Infos\": [{{\"NpcId\": 103, \"Restring\": 0, \"Choses\": [{{\"Time\": {Now}, \"QuestionId\": 1, \"Chose\": \"Left\"}}, {{\"Time\": {Now}, \"QuestionId\": 2, \"Chose\": \"None\"}}]}}, " +
                $"{{\"NpcId\": 101, \"Restring\": 0, \"Choses\": [{{\"Time\": {Now}, \"QuestionId\": 3, \"Chose\": \"None\"}}]}}]}}");
            // The first choice is answered with Success and Next 3, which moves Zoe on to her
            // question 3.
            stand.Servers.Reply("MakeChoseP", "{\"Result\": \"Success\", \"Next\": 3}");
            // Runs on a task so the test thread can push notices mid-script; its four tree steps
            // become trees[0] to trees[3].
            var run = Task.Run(() => Start.Home(stand, Start.NewData(), "npcoff",
                "click " + ChatIcon, "wait 2.5", "click Grid/RecentContactItem[1]", "wait 1.5",
                "click ChooseL", "wait 0.9", "tree", "wait 1.5", "tree", "wait 1", "tree",
                "click ChooseL", "wait 1", "click MessageBox/Background", "wait 0.5", "key Escape", "wait 1.5",
                "click Grid/RecentContactItem[2]", "wait 2", "click ChooseL", "click ChooseL", "wait 1", "tree"));
            W(stand, "<- ReqSyncRoomLastChatQ");
            // Zoe's row is stamped Now and NPC 101's is 60 s older, so the two recent-chat rows
            // carry different times.
            stand.Servers.Push("NoticeSyncNpcLastChatP", $"{{\"NpcId\": 103, \"QuestionId\": 2, \"Chose\": \"None\", \"Time\": {Now}}}");
            stand.Servers.Push("NoticeSyncNpcLastChatP", $"{{\"NpcId\": 101, \"QuestionId\": 3, \"Chose\": \"None\", \"Time\": {Now - 60}}}");
            // Once the first choice has gone out, later choices get the End reply, so Zoe's answer
            // to question 3 closes her story.
            W(stand, "<- MakeChoseQ");
            stand.Servers.Reply("MakeChoseP", "{\"Result\": \"End\"}");
            // Gives the client a moment to handle the choice before the task notice comes, so the
            // reminder is caught in the first tree.
            Thread.Sleep(300);
            stand.Servers.Push("CompleteTaskP", "{\"TaskId\": 7, \"CfgId\": 2}");
            // Holds one capture per tree step, indexed in the order the steps ran.
            var trees = Trees(run.Result);
            // After "Thanks" Zoe goes offline (OfflineTimeAfterChose 1 s); the task reminder shows the task's name.
            Assert.Matches("Content \"Thanks\"(\\s+\\S+)+\\s+Text \"Zoe is offline now\"", trees[0]);
            // At the first capture Zoe has only gone offline; the online tip comes a second later.
            Assert.DoesNotContain("Zoe is online", trees[0]);
            Assert.Matches("TaskReminder\\(Clone\\)\\s+ObjTip\\s+TipTop \"Task done: Win a duel\"\\s+TipBot \"Collect your reward\"", trees[0]);
            // A second later she is back online.
            Assert.Matches("Text \"Zoe is offline now\"\\s+TextTipItem\\(Clone\\)\\s+Text \"Zoe is online\"", trees[1]);
            // Then her last question (3) with its choices.
            Assert.Matches("Text \"Zoe is online\"(\\s+\\S+)+\\s+Content \"See you\"(\\s+\\S+)+\\s+ChooseL\\s+Text \"Bye Zoe\"", trees[2]);
            // Her story ends on "Bye Zoe"; Mia's chat then takes the pooled player bubbles, and one of
            // two taps on her choice is sent.
            Assert.Matches("TitleArea\\s+Name \"Mia\"(\\s+\\S+)+\\s+Content \"Good night\"", trees[3]);
            // Three choices go out: two from Zoe (questions 2 and 3) and one from Mia, whose
            // second tap sends nothing.
            Assert.Equal(3, stand.Count("<- MakeChoseQ"));
        }

        /// <summary>
        /// Two online friends, Alice (id 42) and Bob (id 43). Item 0 opens a chat, item 1 is
        /// deleted, and item 2 is the chat NPC Zoe.
        /// </summary>
        const string Contacts = "{\"Contacts\": [{\"Name\": \"Alice\", \"PlayerId\": 42, \"HeadIndex\": 1, \"IsOnline\": true}, {\"Name\": \"Bob\", \"PlayerId\": 43, \"HeadIndex\": 2, \"IsOnline\": true}]}";

        [Fact]
        public void ContactsListOpensAChatDeletesAfterConfirmingAndFindsAndAddsAFriendById() {
            using var stand = new Stand();
            stand.Servers.Reply("GetPhoneP", Contacts);
            stand.Servers.Reply("DeleteContactP", "{\"Result\": \"Success\"}");
            stand.Servers.Reply("SearchByIdP", "{\"Has\": true, \"Head\": 1, \"Name\": \"Carl\"}");
            stand.Servers.Reply("AddContactP", "{\"Result\": \"Success\"}");
            // Both NPCs come with empty choice lists, so the contacts page can list the chat NPC
            // without any story to replay.
            stand.Servers.Reply("GetNpcChatInfoP", "{\"Infos\": [{\"NpcId\": 103, \"Restring\": 0, \"Choses\": []}, {\"NpcId\": 101, \"Restring\": 0, \"Choses\": []}]}");
            // Eight tree steps: the list, Zoe's buttons, Alice's chat, the delete prompt, the list
            // after Ok, find before a search, Carl found, and the own-id refusal.
            var output = Start.Home(stand, Start.NewData(), "contacts",
                "click " + ChatIcon, "wait 1", "click ContactsTab", "wait 1", "tree", "click Content/ContactsItem[2]", "tree",
                "click Content/ContactsItem[0]", "click ContactsItem[0]/SendBt", "wait 1", "tree", "key Escape", "wait 0.5",
                "click Content/ContactsItem[1]", "click ContactsItem[1]/DeleteBt", "wait 0.5", "tree", "click Buttons/Ok", "wait 1", "tree",
                "click FindFriendBt", "wait 0.5", "tree", "type FindIdInput 77", "click FriendGo", "wait 1", "tree", "click AddBt", "wait 1",
                "type FindIdInput " + ChatRoomTests.PlayerIdOf("contacts"), "click FriendGo", "wait 1", "click AddBt", "wait 0.5", "tree");
            var trees = Trees(output);
            // The friends and "n/max" (2 of LevelContactsNum at the app's level), then the chat NPCs
            // (Zoe; Mia is a phone NPC), whose buttons leave out Delete.
            Assert.Matches("ContactsItem\\(Clone\\)\\s+Head\\s+Name \"Alice\"\\s+ContactsItem\\(Clone\\)\\s+Head\\s+Name \"Bob\"\\s+ContactsItem\\(Clone\\)\\s+Head\\s+Name \"Zoe\"\\s+MenuBar", trees[0]);
            Assert.DoesNotContain("Mia", trees[0]);
            Assert.Matches("Name \"Zoe\"\\s+SendBt\\s+Label \"Chat\"\\s+MenuBar", trees[1]);
            Assert.DoesNotContain("DeleteBt", trees[1]);
            // The friend-count label is present; its exact text depends on the level config, so
            // only the node is checked.
            Assert.Matches("Number", trees[0]);
            // A friend's chat button opens the friend chat.
            Assert.Matches("FriendChatPanel", trees[2]);
            Assert.Contains("Name \"Alice\"", trees[2]);
            // Delete asks first; on Ok the item goes and DeleteContactQ is sent.
            Assert.Contains("MessageBox(Clone)", trees[3]);
            // The request is awaited after the assertion on the prompt, because trees[3] was
            // captured before Ok was clicked.
            stand.WaitFor("<- DeleteContactQ");
            Assert.DoesNotContain("Name \"Bob\"", trees[4]);
            Assert.Contains("Name \"Alice\"", trees[4]);
            // Find by id shows the found player (no Add before a search); Add sends AddContactQ.
            Assert.DoesNotContain("AddFriendButton", trees[5]);
            stand.WaitFor("<- SearchByIdQ");
            Assert.Matches("AddFriendButton\\s+Head\\s+Name \"Carl\"", trees[6]);
            stand.WaitFor("<- AddContactQ");
            // One's own id is refused without a request.
            Assert.Contains("Text \"You cannot add yourself\"", trees[7]);
            // Only the search for id 77 led to an add; typing the player's own id (PlayerIdOf of
            // the account name) sent nothing.
            Assert.Equal(1, stand.Count("<- AddContactQ"));
        }

        [Fact]
        public void NotificationsAddTheGuideNpcJoinOrRefuseRoomInvitesAndAnswerFriendRequests() {
            using var stand = new Stand();
            // The guide waits at ReqAddNpc (3).
            stand.Servers.Reply("LoginInfoP", "{\"Head\": 1, \"Gold\": 1000, \"Diamond\": 100, \"Stamina\": 100, \"GuideProcess\": 3, \"AppSetInfo\": {\"SystemLevel\": 1, \"Apps\": [{\"AppId\": 1, \"CfgId\": 1, \"Params\": [], \"Level\": 1}, {\"AppId\": 2, \"CfgId\": 2, \"Params\": [], \"Level\": 1}, {\"AppId\": 3, \"CfgId\": 3, \"Params\": [], \"Level\": 1}, {\"AppId\": 4, \"CfgId\": 4, \"Params\": [], \"Level\": 1}, {\"AppId\": 5, \"CfgId\": 5, \"Params\": [], \"Level\": 1}, {\"AppId\": 6, \"CfgId\": 6, \"Params\": [], \"Level\": 1}, {\"AppId\": 8, \"CfgId\": 8, \"Params\": [], \"Level\": 1}, {\"AppId\": 9, \"CfgId\": 9, \"Params\": [], \"Level\": 1}, {\"AppId\": 10, \"CfgId\": 10, \"Params\": [], \"Level\": 1}, {\"AppId\": 11, \"CfgId\": 11, \"Params\": [], \"Level\": 1}, {\"AppId\": 12, \"CfgId\": 12, \"Params\": [], \"Level\": 1}, {\"AppId\": 13, \"CfgId\": 13, \"Params\": [], \"Level\": 1}]}}");
            stand.Servers.Reply("GetPhoneP", Contacts);
            stand.Servers.Reply("GetRoomInviteInfoP", "{\"InviteInfos\": [{\"PlayerId\": 42, \"RoomId\": 7, \"Head\": 1, \"Name\": \"Fans\"}, {\"PlayerId\": 43, \"RoomId\": 8, \"Head\": 2, \"Name\": \"Gamers\"}]}");
            // Dan and Eve have sent requests to the player (ReqReceive), so their rows get
            // buttons; Fay's request went out from the player (ReqSend), so her row has none.
            stand.Servers.Reply("GetPhoneReqListP", "{\"ReqList\": [{\"Name\": \"Dan\", \"PlayerId\": 50, \"HeadIndex\": 1, \"State\": \"ReqReceive\"}, {\"Name\": \"Eve\", \"PlayerId\": 51, \"HeadIndex\": 2, \"State\": \"ReqReceive\"}, {\"Name\": \"Fay\", \"PlayerId\": 52, \"HeadIndex\": 2, \"State\": \"ReqSend\"}]}");
            stand.Servers.Reply("RepAddContactRepP", "{\"Result\": \"Success\"}");
            stand.Servers.Reply("JoinRoomP", "{\"Result\": \"Success\"}");
            stand.Servers.Reply("GetRoomInfoP", "{\"Info\": {\"RoomId\": 7, \"Head\": 1, \"Name\": \"Fans\"}}");
            // The rows run Zoe 0, Fans 1, Gamers 2, Dan 3, Eve 4. The clicks, traced through the
            // Bt1 and Bt2 labels: [0]/Bt1 accepts Zoe, [2]/Bt1 refuses Gamers, [3]/Bt1 accepts
            // Dan, [4]/Bt2 refuses Eve, and finally [1]/Bt2 accepts Fans.
            var run = Task.Run(() => Start.Home(stand, Start.NewData(), "notices",
                "click " + ChatIcon, "wait 1.5", "click Grid/RecentContactItem", "wait 1", "tree",
                "click NotificationItem[0]/Bt1", "click NotificationItem[2]/Bt1", "click NotificationItem[3]/Bt1", "wait 0.5", "click NotificationItem[4]/Bt2", "wait 0.5", "tree",
                "click NotificationItem[1]/Bt2", "wait 1", "tree"));
            var trees = Trees(run.Result);
            // The guide's NPC request, two room invites (inviter's text from StringCfg.SystemJoinRoom),
            // the friend requests, in this order.
            Assert.Matches("Name \"Zoe\"\\s+Des \"wants to be your friend\"(\\s+\\S+)+\\s+Name \"Fans\"(\\s+\\S+)+\\s+Name \"Gamers\"(\\s+\\S+)+\\s+Label \"Refuse\"\\s+Bt2\\s+Label \"Accept\"(\\s+\\S+)+\\s+Name \"Dan\"(\\s+\\S+)+\\s+Name \"Eve\"", trees[0]);
            // Each row shows only its own buttons: one for the guide's, none for a sent request.
            Assert.Matches("Name \"Zoe\"\\s+Des \"wants to be your friend\"\\s+Date \\S+\\s+Time \\S+\\s+Bt1\\s+Label \"Accept\"\\s+NotificationItem", trees[0]);
            Assert.Matches("Name \"Fay\"\\s+Des \"Friend request sent\"\\s+Date \\S+\\s+Time \"[^\"]*\"(?!\\s+Bt)", trees[0]);
            // Accepting Zoe adds her (AddChatNpcQ) and moves the guide on; the room refusal, Dan's
            // acceptance and Eve's refusal each answer the server and drop the buttons.
            stand.WaitFor("<- AddChatNpcQ");
            stand.WaitFor("<- UpgradeGuideQ");
            stand.WaitFor("<- RefuseRoomInviteQ");
            // Two answers: Dan's acceptance and Eve's refusal both go through RepAddContactRepQ.
            Assert.Equal(2, stand.Count("<- RepAddContactRepQ"));
            Assert.Matches("Name \"Zoe\"\\s+Des \"You are friends now\"\\s+Date \\S+\\s+Time \\S+\\s+NotificationItem\\(Clone\\)\\s+Head\\s+Name \"Fans\"", trees[1]);
            // After the refusal, the Gamers row keeps its invite text and only loses its buttons.
            Assert.Matches("Name \"Gamers\"\\s+Des \"\\w+ invites you to Gamers\"\\s+Date", trees[1]);
            Assert.Matches("Name \"Dan\"\\s+Des \"You are friends now\"", trees[1]);
            Assert.Matches("Name \"Eve\"\\s+Des \"You refused\"", trees[1]);
            // Accepting an invite joins the room and opens its chat.
            stand.WaitFor("<- JoinRoomQ");
            Assert.Matches("TitleArea\\s+Name \"Fans\"", trees[2]);
        }

        [Fact]
        public void AFriendRequestAcceptedBeforeTheContactsAreFetchedIsTakenWithoutAFault() {
            using var stand = new Stand();
            // Unread contacts make the notifications row appear, but the contacts themselves are
            // not requested.
            stand.Servers.Reply("HasUnReadContactP", "{\"Has\": true}");
            stand.Servers.Reply("GetPhoneReqListP", "{\"ReqList\": [{\"Name\": \"Fay\", \"PlayerId\": 52, \"HeadIndex\": 2, \"State\": \"ReqSend\"}]}");
            var run = Task.Run(() => Start.Home(stand, Start.NewData(), "accepted", "click " + ChatIcon, "wait 1.5", "click Grid/RecentContactItem", "wait 2"));
            W(stand, "<- GetPhoneReqListQ");
            Thread.Sleep(300);
            // Fay accepts the request the player sent, arriving while no contact list has been
            // loaded yet.
            stand.Servers.Push("NoticeRepAddP", "{\"Summary\": {\"PlayerId\": 52, \"Name\": \"Fay\", \"HeadIndex\": 2}, \"Accept\": true}");
            Assert.DoesNotContain("[Exception]", run.Result);
            // Taking the acceptance must not trigger a contacts fetch.
            Assert.Equal(0, stand.Count("<- GetPhoneQ"));
        }

        [Fact]
        public void TheFriendsCircleShowsTheNpcPostsAndShowsThemAgainWhenReopened() {
            using var stand = new Stand();
            // Version 1 of the circle holds posts from Zoe (103) and Leo (102), both stamped Now.
            stand.Servers.Reply("GetFriendCircleP", $"{{\"Version\": 1, \"Infos\": [{{\"NpcId\": 103, \"Content\": \"Lovely day at the beach\", \"Time\": {Now}}}, {{\"NpcId\": 102, \"Content\": \"New song out\", \"Time\": {Now}}}]}}");
            var output = Start.Home(stand, Start.NewData(), "circle",
                "click " + ChatIcon, "wait 1", "click SocialTab", "wait 1", "tree", "click ChatsTab", "wait 0.5", "click SocialTab", "wait 1", "tree");
            var trees = Trees(output);
            // The same posts in the same order must appear on both visits to the Social tab.
            var posts = "FriendsCircleItem\\(Clone\\)\\s+Head\\s+Bubble\\s+Des \"Lovely day at the beach\"(\\s+\\S+)+\\s+Name \"Zoe\"(\\s+\\S+)+\\s+Des \"New song out\"(\\s+\\S+)+\\s+Name \"Leo\"(\\s+\\S+)+\\s+Reminder";
            Assert.Matches(posts, trees[0]);
            Assert.Matches(posts, trees[1]);
            // Two circle requests are awaited, one for each visit to the Social tab.
            stand.WaitFor("<- GetFriendCircleQ", 2);
        }
    }
}
