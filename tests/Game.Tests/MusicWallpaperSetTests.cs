/*
 * Plays the home page's music, wallpaper and settings apps through Start.Home scripts against a
 * Stand whose answers are preset with Servers.Reply, then reads the dumped trees split by Trees,
 * files left in the data folder and the requests the Stand counted. The Open arrays are spread
 * into the step lists, and their "wait 1" lets the server answer before the next step. The music
 * test reuses its data folder for a second start to check what persists.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using NetMsg;
using Xunit;
using static Game.Tests.Start;

namespace Game.Tests {
    // The music, wallpaper and settings apps of the home page, against the stand-in servers.
    public class MusicWallpaperSetTests {
        // A window shows once the server has answered what it waits for.
        static readonly string[] OpenMusic = {"click Apps/MyPosition/PageBox[5]/AppBox", "wait 1"};
        static readonly string[] OpenWallpaper = {"click Dock/MyPosition/PageBox[3]/AppBox", "wait 1"};
        static readonly string[] OpenSettings = {"click Apps/MyPosition/PageBox[4]/AppBox", "wait 1"};
        // The centered cover is drawn on top, the last of its siblings.
        const string CenterCover = "click Covers/MusicCoverItem[2]";

        /// <summary>
        /// Escaped so brackets and parentheses in the searched text count literally rather than as
        /// regex syntax.
        /// </summary>
        static int Count(string text, string what) => Regex.Matches(text, Regex.Escape(what)).Count;

        [Fact]
        public void TheCenteredSongPlaysIsRememberedForTheNextStartAndStops() {
            using var stand = new Stand();
            var data = Start.NewData();
            stand.Servers.Reply(nameof(GetMusicInfoP), "{\"Unlocks\": 6}");
            // Plays the centre cover, drags the volume, shifts left and plays the new centre
            // cover, shifts again onto a locked one, and quits so the played song is saved.
            var output = Start.Home(stand, data, "music", OpenMusic, "tree",
                CenterCover, "drag VolumeSlider/Handle VolumeSlider", "click LeftButton", "wait 0.5", CenterCover, "tree",
                "click LeftButton", "wait 0.5", CenterCover, "tree", "quit");
            var trees = Trees(output);
            Assert.Matches("MusicCoverItem\\s+Lock\\s+MusicCoverItem\\s+Pause\\s+MusicCoverItem\\s+Pause\\s+(\\S+\\s+){2}MusicName \"Morning Breeze\"", trees[0]);
            Assert.Matches("MusicCoverItem\\s+Play\\s+(\\S+\\s+){2}MusicName \"Night Drive\"", trees[1]);
            // Exactly one cover is in the Play state once the second song has started.
            Assert.Equal(1, Count(trees[1], " Play\n"));
            Assert.Matches("MusicCoverItem\\s+Lock\\s+(\\S+\\s+){2}MusicName \"Rainy Day\"", trees[2]);
            Assert.DoesNotContain("[Exception]", output);
            // Two PlayMusicQ, one for each song started.
            stand.WaitFor("<- PlayMusicQ", 2);
            // The saved file names the song that was playing at quit.
            Assert.Contains("\"AssetName\":\"music_night\"", File.ReadAllText(Path.Combine(data, "LastPlayMusic.json")));

            // The second start answers with song 2 as current plus a play record, on the same data
            // folder as before.
            stand.Servers.Reply(nameof(GetMusicInfoP), "{\"Unlocks\": 6, \"MusicId\": 2, \"PlayRecords\": [{\"MusicId\": 2, \"Time\": 1}]}");
            var again = Start.Player(data, stand.Url, Start.Then(Start.Login("music", "pw1234"), Start.Enter,
                OpenMusic, "tree", CenterCover, "wait 0.5", "tree", "quit"));
            Assert.Matches("Play\\s+(\\S+\\s+){2}MusicName \"Night Drive\"", Trees(again)[0]);
            // Clicking the remembered, playing centre cover pauses it, sends StopMusicQ and clears
            // the saved asset name.
            Assert.Matches("Pause\\s+(\\S+\\s+){2}MusicName \"Night Drive\"", Trees(again)[1]);
            Assert.DoesNotContain("[Exception]", again);
            stand.WaitFor("<- StopMusicQ");
            Assert.Contains("\"AssetName\":\"\"", File.ReadAllText(Path.Combine(data, "LastPlayMusic.json")));
        }

        [Fact]
        public void TheGiftCountsDownWhileItsSongPlaysAndIsClaimedOnlyFromItsButton() {
            using var stand = new Stand();
            stand.Servers.Reply(nameof(GetMusicInfoP), "{\"Unlocks\": 6, \"PlayRecords\": [{\"MusicId\": 1, \"Time\": 100}]}");
            var output = Start.Home(stand, Start.NewData(), "gift", OpenMusic, "tree",
                "click LeftButton", "wait 0.5", "tree", CenterCover, "wait 2.5", "tree",
                "click GiftButton", "click MusicGetGift", "click GiftButton", "tree", "click SureButton", "wait 0.5", "tree", "quit");
            var trees = Trees(output);
            Assert.Matches("MusicName \"Morning Breeze\"\\s+LockText\\s+GiftCoolDown \"00:00\"\\s+GiftButton", trees[0]);
            Assert.Matches("MusicName \"Night Drive\"\\s+LockText\\s+GiftCoolDown \"00:02\"\\s+WaveAnim", trees[1]);
            Assert.Matches("GiftCoolDown \"00:00\"\\s+GiftButton", trees[2]);
            Assert.Contains("GiftName \"Honey Cake\"", trees[3]);
            Assert.DoesNotContain("GiftButton", trees[4]);
            stand.WaitFor("<- GetRewardQ");
            // One GetRewardQ for the whole run of clicks, and the gift button is gone from the
            // last tree once claimed.
            Assert.Equal(1, stand.Count("<- GetRewardQ"));
        }

        [Fact]
        public void SlidingAnUnlockedWallpaperPastHalfAppliesItAndTheListStaysOnceOnReopening() {
            using var stand = new Stand();
            stand.Servers.Reply(nameof(GetWallpaperInfoP), "{\"WallpaperId\": 0, \"Unlocks\": 6}");
            // Dragging item 1's handle onto its Use target is the slide past half that applies the
            // wallpaper.
            var output = Start.Home(stand, Start.NewData(), "wallpaper", OpenWallpaper, "tree",
                "drag WallpaperItem[1]/Slider/Handle WallpaperItem[1]/Slider/Use", "wait 0.5", "key Escape", OpenWallpaper, "tree");
            var trees = Trees(output);
            Assert.Matches("EffectText \"Waves\"(\\s+\\S+)+\\s+EffectText \"Falling leaves\"(\\s+\\S+)+\\s+Lock \".*Lv5", trees[0]);
            stand.WaitFor("<- ChangeWallpaperQ");
            Assert.DoesNotContain("[Exception]", output);
            // Reopening must not append the items a second time: three in all.
            Assert.Equal(3, Count(trees[1], "WallpaperItem"));
        }

        [Fact]
        public void WallpapersUnlockByTheirBitsShowTheLevelTheyNeedAndAnsweredMistakesAreShown() {
            using var stand = new Stand();
            // Unlocks 10 sets bits 1 and 3; the refusal comes from the Locked reply, not from the
            // client.
            stand.Servers.Reply(nameof(GetWallpaperInfoP), "{\"WallpaperId\": 3, \"Unlocks\": 10}");
            stand.Servers.Reply(nameof(ChangeWallpaperP), "{\"Result\": \"Locked\"}");
            // The first drag stays on the slider and the second reaches Use, so only the second
            // may send a request.
            var output = Start.Home(stand, Start.NewData(), "locked", OpenWallpaper, "tree",
                "drag WallpaperItem[0]/Slider/Handle WallpaperItem[0]/Slider", "drag WallpaperItem[0]/Slider/Handle WallpaperItem[0]/Slider/Use", "wait 0.5", "tree");
            var trees = Trees(output);
            Assert.Matches("EffectText \"Waves\"(\\s+\\S+)+\\s+Lock \".*Lv2.*\"\\s+Preview\\s+WallpaperItem\\S*\\s+Info\\s+Effect\\s+Title \"Effect\"\\s+EffectText \"Snowflakes\"", trees[0]);
            Assert.Equal(2, Count(trees[0], "Slider"));
            // The Locked answer is shown in a message box.
            Assert.Contains("MessageBox", trees[1]);
            stand.WaitFor("<- ChangeWallpaperQ");
            Assert.Equal(1, stand.Count("<- ChangeWallpaperQ"));
        }

        [Fact]
        public void SettingsShowThePlayerChangeTheAvatarAndQuitToTheLogin() {
            using var stand = new Stand();
            // One head is picked then cancelled, another picked and confirmed; only the confirmed
            // one sends SetHeadQ.
            var output = Start.Home(stand, Start.NewData(), "settings", OpenSettings, "tree",
                "click SetHead", "click HeadItem[1]", "click CancelBt",
                "click SetHead", "tree", "click HeadItem[2]", "click SureBt", "wait 0.5", "tree", "click QuitBt", "wait 2", "tree");
            var trees = Trees(output);
            Assert.Matches("NameInput \\[settings\\]\\s+IDText \"\\d+\"", trees[0]);
            Assert.Equal(4, Count(trees[1], "HeadItem"));
            Assert.DoesNotContain("HeadPage", trees[2]);
            Assert.Contains("_loginButton", trees[3]);
            // Quitting removes the settings and returns to the login, sending UnLoginQ.
            Assert.DoesNotContain("SetManager", trees[3]);
            stand.WaitFor("<- UnLoginQ");
            Assert.Equal(1, stand.Count("<- SetHeadQ"));
        }
    }
}
