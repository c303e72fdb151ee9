/*
 * Writes messages with StringOutputStream and reads them back with StringIntputStream, checking
 * the exact text. Numbers and flags go out as space-separated words, strings carry a length
 * prefix, and lists are closed by an end marker where the reader stops.
 */
using System.Collections.Generic;
using StringMsg;
using StrMsg;
using Xunit;

namespace Game.Tests {
    // The text codec of StringMsg that the map host speaks, through the messages of StrMsg.
    public class StringMsgTests {
        [Fact]
        public void ShowMapPacksWordsLengthPrefixedStringsAndEndedLists() {
            var output = new StringOutputStream();
            output.Write(new ShowMapQ {
                Info = new MapInfo {
                    RootPath = "a b", IsGuideFight = true, Gold = 12, Longitude = 1.5, Latitude = -2,
                    Fighters = new List<int> {7, 8}, Dragons = new List<StrMsg.DragonInfo>(),
                    Targets = new List<StrMsg.TargetInfo> {new StrMsg.TargetInfo {Id = 3, Level = 4, Longitude = 0.1, Latitude = 0.2}}
                }
            });
            // The string "a b" goes out as its length 3 and then its characters with no separator,
            // so its inner space survives and true ("1") follows it directly; the runs of spaces
            // mark list ends, including the empty Dragons list.
            Assert.Equal("0 3 a b1 0 12 0 0 0 1.5 -2.0 7 8   3 4 0.1 0.2 0  ", output.ToString());
        }

        [Fact]
        public void SearchReplyReadsTargetsUntilTheListEnd() {
            var output = new StringOutputStream();
            output.Write(SearchP.Sid);
            foreach (var id in new[] {5, 6})
                output.Write(new StrMsg.TargetInfo {Id = id, Level = 1, Longitude = id + 0.5, Latitude = -id});
            output.WriteEnd();
            // A word after the end marker shows UnPack consumes exactly the list and leaves the
            // rest for the next read.
            output.Write("tail word");

            var input = new StringIntputStream();
            input.Reset(output.ToString());
            Assert.Equal(SearchP.Sid, input.ReadId());
            var reply = new SearchP();
            reply.UnPack(input);
            Assert.Equal(new[] {5, 6}, reply.Targets.ConvertAll(t => t.Id));
            Assert.Equal(6.5, reply.Targets[1].Longitude);
            input.Read(out string tail);
            Assert.Equal("tail word", tail);
        }
    }
}
