/*
 * Plays the phone app through Start.Home scripts while the test thread acts as the other side: it
 * presets replies, waits for requests the player sends and pushes notices with Servers.Push. Most
 * tests run Home in a Task so the pushes interleave with the script's waits; the Thread.Sleep
 * pauses place each push inside a given wait window, so changing a script's waits means moving its
 * sleeps too. Results come from tree dumps through Trees and Shown and from the Stand's request
 * counts. VoiceRecorderTests drives the recorder and codec alone with PlayerLoop.RunUntil.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Auxiliary.Utils;
using NetMsg;
using UnityEngine;
using Xunit;
using static Game.Tests.Start;

namespace Game.Tests {
    // The phone app, opened from the home page's dock, with the stand-in servers.
    public class PhoneTests {
        const string OpenPhone = "click Dock/MyPosition/PageBox[1]/AppBox";
        const string Contacts = "{\"Contacts\": [{\"Name\": \"Alice\", \"PlayerId\": 42, \"HeadIndex\": 1, \"IsOnline\": true}, " +
                                "{\"Name\": \"Bob\", \"PlayerId\": 43, \"HeadIndex\": 2, \"IsOnline\": true}]}";
        /// <summary>
        /// Expected texts come from StringCfg, so the assertions follow the config rather than
        /// fixed wording.
        /// </summary>
        static readonly Config.Script.StringCfg Strings = new Config.Script.StringCfg();

        /// <summary>
        /// Each call uses a new data folder; the steps are objects so single strings and step
        /// arrays can mix.
        /// </summary>
        static string Home(Stand stand, string account, params object[] then) => Start.Home(stand, Start.NewData(), account, then);

        // The number the stand-in server gives an account's role (FNV-1a of the account).
        static string NumberOf(string account) {
            // Starts from the FNV offset basis and multiplies by the FNV prime for each UTF-8
            // byte; the uint product wraps modulo 2^32. Adding 100000 as a ulong cannot wrap, so
            // numbers run from 100000 to 4295067295, and an empty account gives 2166236261.
            uint h = 2166136261;
            foreach (var b in System.Text.Encoding.UTF8.GetBytes(account)) h = (h ^ b) * 16777619;
            return (100000UL + h).ToString();
        }

        /// <summary>
        /// "12" becomes "click Key1", "click Key2".
        /// </summary>
        static string[] Press(string digits) => digits.Select(d => "click Key" + d).ToArray();
        static string[] Dial(string number) => Press(number).Append("click CallBt").ToArray();

        // The texts shown under an object, in order, from one tree.
        static string[] Shown(string tree, string under) {
            var lines = tree.Split('\n');
            // The first line whose trimmed text starts with the name is taken as the object, a
            // prefix match, and its indent is its depth. Following lines are kept while more
            // indented, so the walk stops at the next sibling or shallower line, and only a quoted
            // text at a line's end is kept. A missing object gives an empty array.
            var start = System.Array.FindIndex(lines, l => l.TrimStart().StartsWith(under));
            if (start < 0) return new string[0];
            var depth = lines[start].Length - lines[start].TrimStart().Length;
            return lines.Skip(start + 1).TakeWhile(l => l.Length - l.TrimStart().Length > depth)
                .Select(l => Regex.Match(l, "\"(.*)\"$")).Where(m => m.Success).Select(m => m.Groups[1].Value).ToArray();
        }

        [Fact]
        public void TheDialPadTakesTwelveDigitsDeletesCallsAndSendsTheCallerPrivacy() {
            using var stand = new Stand();
            // CallBt with nothing dialed shows a hint and sends nothing; of the 14 digits pressed
            // the display keeps 12, and DeleteBt drops the last, leaving 11.
            var output = Home(stand, "dialer", OpenPhone, "wait 0.5",
                "click CallBt", "tree", "wait 3.5",
                Press("12345678901234"), "tree", "click DeleteBt", "tree",
                "click SetButton", "click OnlyContacts", "tree", "click SetMaskButton", "wait 1.5",
                "send PhoneManager(Clone) ShowPhoneNumber 4321", "tree", "click CallBt", "wait 0.3", "tree");
            var trees = Trees(output);
            Assert.Contains("NullHintGo", trees[0]);
            Assert.DoesNotContain("<- CallPlayerQ", output);
            Assert.Contains("PhoneText \"123456789012\"", trees[1]);
            Assert.Contains("PhoneText \"12345678901\"", trees[2]);
            Assert.Matches("OnlyContacts\\s+Label \"Contacts only\"\\s+OnlyContactsGo", trees[3]);
            Assert.DoesNotContain("AllowAllGo", trees[3]);
            // Choosing contacts-only and confirming sends SetCallerSetupQ and closes the settings
            // page.
            stand.WaitFor("<- SetCallerSetupQ");
            Assert.DoesNotContain("SetPageGo", trees[4]);
            Assert.Contains("PhoneText \"4321\"", trees[4]);
            Assert.Matches("OnThePhonePanel(\\s+\\S+)+\\s+PhoneText \"4321\"", trees[5]);
            stand.WaitFor("<- CallPlayerQ");
        }

        [Fact]
        public void TheContactsShowTheCountAndCallOnlyAContactWhoIsOnline() {
            using var stand = new Stand();
            stand.Servers.Reply(nameof(GetPhoneP), Contacts);
            // Run in a Task so the test can push the contact's offline notice after the first
            // hang-up.
            var run = Task.Run(() => Home(stand, "contacts", OpenPhone, "wait 0.5",
                "click ContactsTab", "wait 0.5", "tree", "click ContactsPanelItem[0]", "tree", "click ContactsPanelItem[0]/CallBnt", "wait 0.3", "tree",
                "click HangupBt", "wait 2", "click ContactsPanelItem[0]", "click ContactsPanelItem[0]/CallBnt", "wait 0.3", "tree", "wait 2.5", "tree"));
            stand.WaitFor("<- HangUpQ");
            // After this push the second call to the same contact still shows the calling panel,
            // but the CallPlayerQ count stays at 1 and the contacts list is back by the last dump.
            stand.Servers.Push(nameof(NoticeFriendOnlineP), "{\"FriendId\": 42, \"Online\": false}");
            var trees = Trees(run.Result);
            // The list starts with the player's own number and account, then the contact count out
            // of 20 and each contact's name and id.
            Assert.Equal(new[] {NumberOf("contacts"), "contacts", "2/20", "Alice", "42", "Bob", "43"}, Shown(trees[0], "ContactsPanel"));
            Assert.Matches("NameText \"Alice\"\\s+PhoneText \"42\"\\s+CallBnt", trees[1]);
            Assert.Matches("OnThePhonePanel(\\s+\\S+)+\\s+NameText \"Alice\"", trees[2]);
            Assert.Matches("OnThePhonePanel(\\s+\\S+)+\\s+NameText \"Alice\"", trees[3]);
            Assert.Contains("ContactsPanel", trees[4]);
            Assert.DoesNotContain("OnThePhonePanel", trees[4]);
            Assert.Equal(1, stand.Count("<- CallPlayerQ"));
        }

        [Fact]
        public void TheCallLogListsNewestFirstAndRecallsANumberWhichThenLeadsTheLog() {
            using var stand = new Stand();
            // Records are given oldest first; the log must show them newest first.
            stand.Servers.Reply(nameof(GetPhoneRecordsP), "{\"Records\": [" +
                "{\"Name\": \"Old\", \"PlayerId\": 50, \"TRType\": \"AccessFailure\", \"TimeStamp\": 1500000000}, " +
                "{\"Name\": \"Newer\", \"PlayerId\": 51, \"TRType\": \"Recved\", \"TimeStamp\": 1600000000}]}");
            var output = Home(stand, "records", OpenPhone, "wait 0.5",
                "click RecordTab", "wait 0.3", "tree", "click CallRecordItem[1]", "click CallRecordItem[1]/RecallBnt", "wait 0.3", "tree",
                "click HangupBt", "wait 0.5", "tree");
            var trees = Trees(output);
            // Texts with a slash are dropped, leaving only names and ids.
            Assert.Equal(new[] {"Newer", "51", "Old", "50"}, Shown(trees[0], "ContactBoxGrid").Where(t => !t.Contains('/')));
            Assert.DoesNotContain("NoRecordText", trees[0]);
            Assert.Matches("OnThePhonePanel(\\s+\\S+)+\\s+NameText \"Old\"\\s+PhoneText \"50\"", trees[1]);
            stand.WaitFor("<- CallPlayerQ");
            // The recall puts an entry for the recalled number at the top, with no second
            // GetPhoneRecordsQ.
            Assert.Equal(new[] {"Old", "50", "Newer", "51", "Old", "50"}, Shown(trees[2], "ContactBoxGrid").Where(t => !t.Contains('/')));
            Assert.Equal(1, stand.Count("<- GetPhoneRecordsQ"));
        }

        [Fact]
        public void AnNpcsNumberPlaysItsLineOffersTwoRepliesAndGoesOnAsTheServerSays() {
            using var stand = new Stand();
            // Each NPC starts at its own question; MakeChoseP answers Success with next question 2
            // until the reply is replaced below.
            stand.Servers.Reply(nameof(GetNpcChatInfoP), "{\"Infos\": [{\"NpcId\": 101, \"Choses\": [{\"QuestionId\": 1}]}, {\"NpcId\": 102, \"Choses\": [{\"QuestionId\": 3}]}]}");
            stand.Servers.Reply(nameof(MakeChoseP), "{\"Result\": \"Success\", \"Next\": 2}");
            var run = Task.Run(() => Home(stand, "npccall", OpenPhone, "wait 0.5",
                Dial("102"), "wait 0.3", "tree", "wait 2.2", "tree",
                Dial("101"), "wait 2.3", "tree", "wait 1", "tree", "click LeftChose", "wait 3", "tree", "click RightChose", "wait 0.5", "tree",
                "click MessageBox", "wait 1.5", "tree"));
            // Replaced once the first choice has been answered, so the second choice gets End and
            // the NPC end message.
            stand.WaitFor("-> MakeChoseP");
            stand.Servers.Reply(nameof(MakeChoseP), "{\"Result\": \"End\"}");
            var trees = Trees(run.Result);
            // Number 102 shows the calling panel, then the dial pad returns with no NPC call
            // panel; 101 opens one with its voice line and two replies that are empty at first.
            Assert.Matches("OnThePhonePanel(\\s+\\S+)+\\s+NameText \"Leo\"", trees[0]);
            Assert.Contains("DialPanel", trees[1]);
            Assert.DoesNotContain("CallingWithNpcPanel", trees[1]);
            Assert.Matches("CallingWithNpcPanel(\\s+\\S+)+\\s+PhoneText \"101\"(\\s+\\S+)+\\s+DialogVoiceItem", trees[2]);
            Assert.Matches("LeftChose\\s+Text\\s+RightChose\\s+Text\\s", trees[2]);
            Assert.Matches("LeftChose\\s+Text \"Who is this\\?\"\\s+RightChose\\s+Text \"Hello Mia!\"", trees[3]);
            // The chosen left reply is appended as a right-side dialog item, followed by another
            // voice item and the next pair of replies.
            Assert.Matches("DialogVoiceItem\\(Clone\\)(\\s+\\S+)+\\s+RightTextDialogItem\\(Clone\\)\\s+Text \"Who is this\\?\"\\s+DialogVoiceItem", trees[4]);
            Assert.Matches("LeftChose\\s+Text \"See you soon\"\\s+RightChose\\s+Text \"Bye\"", trees[4]);
            Assert.Contains("Text \"" + Strings.NpcEnd + "\"", trees[5]);
            // Once the message is closed the call ends and its panel goes.
            Assert.DoesNotContain("CallingWithNpcPanel", trees[6]);
            Assert.Equal(2, stand.Count("<- MakeChoseQ"));
        }

        [Fact]
        public void CallingAPlayerRingsUntilTheyAnswerAndOnesOwnNumberIsBusy() {
            using var stand = new Stand();
            stand.Servers.Reply(nameof(GetPhoneP), Contacts);
            // Dialing one's own number shows the calling panel and then drops it without a
            // request; both CallPlayerQ counted are calls to 43.
            var own = NumberOf("caller");
            var run = Task.Run(() => Home(stand, "caller", OpenPhone, "wait 0.5",
                Dial(own), "wait 0.3", "tree", "wait 2.2", "tree",
                Dial("43"), "wait 0.3", "tree", "wait 3", "tree",
                Dial("43"), "wait 1.5", "tree", "click HangUpButton", "wait 1.5", "click RecordTab", "wait 0.3", "tree"));
            stand.WaitFor("<- CallPlayerQ");
            // The first call to 43 is refused; the second is accepted half a second after its
            // request, inside the script's 1.5 s wait.
            stand.Servers.Push(nameof(NoticeReplyCallP), "{\"Accept\": false}");
            stand.WaitFor("<- CallPlayerQ", 2);
            Thread.Sleep(500);
            stand.Servers.Push(nameof(NoticeReplyCallP), "{\"Accept\": true}");
            var trees = Trees(run.Result);
            Assert.Matches("OnThePhonePanel(\\s+\\S+)+\\s+PhoneText \"" + own + "\"", trees[0]);
            Assert.DoesNotContain("OnThePhonePanel", trees[1]);
            Assert.Matches("OnThePhonePanel(\\s+\\S+)+\\s+NameText \"Bob\"\\s+PhoneText \"43\"", trees[2]);
            Assert.DoesNotContain("OnThePhonePanel", trees[3]);
            Assert.Matches("CallingWithPlayerPanel\\s+Head\\s+CallTime \"00:0\\d\"", trees[4]);
            // No LightningRound here, unlike the call to 77 in the quiz test.
            Assert.DoesNotContain("LightningRound", trees[4]);
            // Only the two calls to 43 are logged; the own-number dial leaves no entry.
            Assert.Equal(new[] {"Bob", "43", "Bob", "43"}, Shown(trees[5], "ContactBoxGrid").Where(t => !t.Contains('/')));
            Assert.Equal(2, stand.Count("<- CallPlayerQ"));
        }

        [Fact]
        public void APickedUpCallOpensTheLiveCallUntilTheCallerHangsUpAndTheLogKeepsIt() {
            using var stand = new Stand();
            stand.Servers.Reply(nameof(GetPhoneP), Contacts);
            // The phone app is never opened: the incoming call panel shows over the home page.
            var run = Task.Run(() => Home(stand, "answerer",
                "wait 2", "tree", "click PickUpButton", "wait 1", "tree", "wait 3", "tree", "wait 1", "tree", "wait 2", "tree",
                "click RecordTab", "wait 0.3", "tree"));
            const string bob = "{\"Summary\": {\"PlayerId\": 43, \"Name\": \"Bob\", \"HeadIndex\": 2}}";
            stand.WaitFor("-> LoginInfoP", 2);
            // A call comes a second after login and is picked up; the caller hangs up 1.5 s after
            // the pickup reply; 3 s later a second call rings and is hung up by the caller after 1
            // s, unanswered.
            Thread.Sleep(1000);
            stand.Servers.Push(nameof(NoticeCallP), bob);
            stand.WaitFor("<- ReplyCallQ");
            Thread.Sleep(1500);
            stand.Servers.Push(nameof(NoticeHangUpP), "{}");
            Thread.Sleep(3000);
            stand.Servers.Push(nameof(NoticeCallP), bob);
            Thread.Sleep(1000);
            stand.Servers.Push(nameof(NoticeHangUpP), "{}");
            var trees = Trees(run.Result);
            Assert.Matches("PhoneCallInPanel\\(Clone\\)\\s+Name \"Bob\"", trees[0]);
            Assert.Matches("PhoneManager\\(Clone\\)\\s+CallingWithPlayerPanel\\s+Head\\s+CallTime \"00:00\"", trees[1]);
            Assert.DoesNotContain("PhoneCallInPanel", trees[1]);
            // The dumps after each hang-up show the main panel with neither call panel.
            foreach (var tree in new[] {trees[2], trees[4]}) {
                Assert.Matches("PhoneManager\\(Clone\\)\\s+MainPanel", tree);
                Assert.DoesNotContain("CallingWithPlayerPanel", tree);
                Assert.DoesNotContain("PhoneCallInPanel", tree);
            }
            Assert.Contains("PhoneCallInPanel", trees[3]);
            // Both calls, the answered one and the missed one, appear in the log.
            Assert.Equal(new[] {"Bob", "43", "Bob", "43"}, Shown(trees[5], "ContactBoxGrid").Where(t => !t.Contains('/')));
            Assert.Equal(2, stand.Count("<- ReplyCallQ"));
            Assert.Equal(1, stand.Count("<- HangUpQ"));
        }

        [Fact]
        public void ALiveCallSendsAHeldRecordingHintsAtATapAndPlaysTheOtherSidesVoice() {
            using var stand = new Stand();
            stand.Servers.Reply(nameof(GetPhoneP), Contacts);
            // Dragging VoiceButton onto itself for 1.5 s holds it long enough to keep a recording;
            // the plain click is a tap that shows the record hint and adds no voice item, yet both
            // send BeginSpeakQ.
            var run = Task.Run(() => Home(stand, "talker", OpenPhone, "wait 0.5",
                Dial("43"), "wait 1", "tree", "drag VoiceButton VoiceButton 1.5", "wait 0.2", "tree",
                "click VoiceButton", "wait 0.3", "tree", "click MessageBox", "wait 2.5", "tree",
                "click LeftPlayDialogVoice", "wait 0.3", "click HangUpButton", "wait 0.8", "tree", "wait 1", "tree"));
            stand.WaitFor("<- CallPlayerQ");
            Thread.Sleep(300);
            stand.Servers.Push(nameof(NoticeReplyCallP), "{\"Accept\": true}");
            stand.WaitFor("<- VoiceInfoQ", 2);
            stand.Servers.Push(nameof(NoticeSpeakP), "{}");
            Thread.Sleep(500);
            // 1.5 s of silence encoded with the player's own codec; only the Used bytes of the
            // buffer are pushed as the other side's voice.
            var recording = new VoiceRecorder().DataToBuffer(new float[VoiceRecorder.RecordFrequency * 3 / 2]);
            stand.Servers.Push(nameof(NoticeVoiceInfoP), Newtonsoft.Json.JsonConvert.SerializeObject(new {Info = recording.Data.Take(recording.Used).ToArray()}));
            var output = run.Result;
            var trees = Trees(output);
            Assert.Matches("CallingWithPlayerPanel\\s+Head\\s+CallTime \"00:0\\d\"\\s+Scroll\\s+Content\\s+VoiceButton", trees[0]);
            Assert.Matches("RightPlayDialogVoice\\(Clone\\)\\s+Time\\s+VoiceAnimation", trees[1]);
            Assert.Contains("Text \"" + Strings.RecordHint + "\"", trees[2]);
            Assert.Single(Regex.Matches(trees[2], "RightPlayDialogVoice"));
            Assert.Matches("RightPlayDialogVoice\\(Clone\\)(\\s+\\S+)+\\s+LeftPlayDialogVoice\\(Clone\\)\\s+Time\\s+VoiceAnimation", trees[3]);
            Assert.DoesNotContain("MessageBox", trees[3]);
            // After hanging up, CallTime shows the stop text before the main panel returns.
            Assert.Contains("CallTime \"" + Strings.Stop + "\"", trees[4]);
            Assert.Matches("PhoneManager\\(Clone\\)\\s+MainPanel", trees[5]);
            Assert.DoesNotContain("[Exception]", output);
            Assert.Equal(2, stand.Count("<- BeginSpeakQ"));
            Assert.Equal(1, stand.Count("<- HangUpQ"));
        }

        [Fact]
        public void AQuizWithANonContactAsksAndAnswersAndPicksAtRandomWhenTimeRunsOut() {
            using var stand = new Stand();
            // In the first half the player dials 77, with no contacts reply set, asks one question
            // by click and lets the timer pick the next, while the test answers each. In the
            // second half 77 calls in, the server asks, and the player answers once by click and
            // once by timeout.
            var run = Task.Run(() => Home(stand, "quizzer", OpenPhone, "wait 0.5",
                Dial("77"), "wait 1.5", "tree", "click Choose0", "wait 0.2", "tree", "wait 1.5", "tree", "wait 3", "tree",
                "click HangUpButton", "wait 2.5", "click PickUpButton", "wait 1", "tree", "wait 2", "tree", "click Choose1", "wait 3.5", "tree"));
            stand.WaitFor("<- CallPlayerQ");
            Thread.Sleep(300);
            stand.Servers.Push(nameof(NoticeReplyCallP), "{\"Accept\": true}");
            stand.WaitFor("<- AskQuestionQ");
            Thread.Sleep(500);
            // Choose 1 answers the first question with its second option and Choose 0 the second
            // with its first, matching how the assertions index the options.
            stand.Servers.Push(nameof(NoticeAnswerP), "{\"Choose\": 1}");
            stand.WaitFor("<- AskQuestionQ", 2);
            Thread.Sleep(500);
            stand.Servers.Push(nameof(NoticeAnswerP), "{\"Choose\": 0}");
            stand.WaitFor("<- HangUpQ");
            Thread.Sleep(1000);
            stand.Servers.Push(nameof(NoticeCallP), "{\"Summary\": {\"PlayerId\": 77, \"Name\": \"Stranger\", \"HeadIndex\": 1}}");
            stand.WaitFor("<- ReplyCallQ");
            Thread.Sleep(2000);
            stand.Servers.Push(nameof(NoticeAskQuestionP), "{\"QuestionId\": 3}");
            stand.WaitFor("<- AnswerQuestionQ");
            Thread.Sleep(500);
            stand.Servers.Push(nameof(NoticeAskQuestionP), "{\"QuestionId\": 4}");
            var trees = Trees(run.Result);
            // Each question's options in Choose0, Choose1 order.
            var answers = new System.Collections.Generic.Dictionary<string, string[]> {
                ["Tea or coffee?"] = new[] {"Tea", "Coffee"}, ["Cats or dogs?"] = new[] {"Cats", "Dogs"},
                ["Sea or hills?"] = new[] {"Sea", "Hills"}, ["Day or night?"] = new[] {"Day", "Night"}};

            var offered = Shown(trees[0], "LightningRound");
            Assert.Equal("Choose a question", offered[0]);
            Assert.All(offered.Skip(1), q => Assert.Contains(q, answers.Keys));
            Assert.Equal(new[] {offered[1]}, Shown(trees[1], "Content"));
            Assert.Equal(new[] {"Waiting for the answer"}, Shown(trees[1], "LightningRound"));
            var next = Shown(trees[2], "LightningRound");
            Assert.Equal(new[] {offered[1], answers[offered[1]][1]}, Shown(trees[2], "Content"));
            var talk = Shown(trees[3], "Content");
            Assert.Equal(4, talk.Length);
            // The question asked on timeout must be one of those offered in the previous dump, so
            // any of them passes.
            Assert.Contains(talk[2], next.Skip(1));
            Assert.Equal(answers[talk[2]][0], talk[3]);
            Assert.DoesNotContain("LightningRound", trees[3]);

            Assert.Equal(new[] {"Waiting for a question"}, Shown(trees[4], "LightningRound"));
            Assert.Equal(new[] {"Sea or hills?", "Sea or hills?", "Sea", "Hills"}, Shown(trees[5], "LightningRound").Prepend(Shown(trees[5], "Content").Single()));
            talk = Shown(trees[6], "Content");
            Assert.Equal(new[] {"Sea or hills?", "Hills", "Day or night?"}, talk.Take(3));
            // Left unanswered, the player's reply is one of the two options.
            Assert.Contains(talk[3], answers["Day or night?"]);
            Assert.DoesNotContain("LightningRound", trees[6]);
            Assert.Equal(2, stand.Count("<- AskQuestionQ"));
            Assert.Equal(2, stand.Count("<- AnswerQuestionQ"));
        }
    }

    // VoiceRecorder over the stand-in microphone and codec.
    [Collection("Game")]
    public class VoiceRecorderTests {
        [Fact]
        public void ARecordingHeldASecondOrMoreMakesTheRoundTripAndAShorterOneIsDropped() {
            var recorder = new VoiceRecorder();
            recorder.Start();
            // Half a second of recording is under a second, so Stop returns null, and a null clip
            // encodes to zero bytes.
            PlayerLoop.RunUntil(null, 0.5f);
            Assert.Null(recorder.Stop());
            Assert.Equal(0, recorder.DataToBuffer(null).Used);

            recorder.Start();
            PlayerLoop.RunUntil(null, 1.5f);
            var held = recorder.Stop();
            // Held for 1.5 s, the clip holds between 1.4 and 2 seconds' worth of samples at
            // RecordFrequency.
            Assert.InRange(held.Length, 1.4 * VoiceRecorder.RecordFrequency, 2 * VoiceRecorder.RecordFrequency);
            var buffer = recorder.DataToBuffer(held);
            Assert.Equal(held, recorder.ByteToData(buffer.Data.Take(buffer.Used).ToArray()));
            // Stopping again without a Start gives null.
            Assert.Null(recorder.Stop());

            var voice = new[] {0.5f, 0.5f, -0.25f, 0f, 1f};
            buffer = recorder.DataToBuffer(voice);
            // Arbitrary samples come back within 1e-4 of their values, not exactly.
            Assert.Equal(voice, recorder.ByteToData(buffer.Data.Take(buffer.Used).ToArray()), (a, b) => System.Math.Abs(a - b) < 1e-4);
        }
    }
}
