/*
 * Checks the bytes PackAuxiliary writes and that UnPackAuxiliary and the NetMsg types' UnPack read
 * them back, all on MemoryStreams. Reads continue from the stream's current position, so each test
 * writes everything first, rewinds once and reads in the same order.
 */
using System.Collections.Generic;
using System.IO;
using NetMsg;
using NetWorkMsg;
using Xunit;

namespace Game.Tests {
    // The binary message codec of NetWorkMsg, through the messages of NetMsg.
    public class NetWorkMsgTests {
        /// <summary>
        /// Returns the same stream so a read can start from byte 0 inline.
        /// </summary>
        static MemoryStream Rewound(MemoryStream s) {
            s.Position = 0;
            return s;
        }

        [Fact]
        public void VarintIsLeb128AndARequestPacksItsIdThenFieldsInOrder() {
            var s = new MemoryStream();
            new LoginQ {Account = "åb", TimeStamp = 300, Token = "t"}.Pack(s);
            // id 1, "åb" as 3 UTF-8 bytes with its length, 300 as 0xAC 0x02, "t".
            Assert.Equal(new byte[] {1, 3, 0xC3, 0xA5, (byte) 'b', 0xAC, 0x02, 1, (byte) 't'}, s.ToArray());
        }

        [Fact]
        public void SignedListsUseZigzag() {
            var s = new MemoryStream();
            PackAuxiliary.Write(s, new List<int> {0, -1, 1, -2, int.MinValue});
            PackAuxiliary.Write(s, new List<long> {-3, long.MaxValue});
            // The count 5 comes first, then zigzag codes: 0 to 0, -1 to 1, 1 to 2, -2 to 3;
            // int.MinValue's bytes lie past this slice.
            Assert.Equal(new byte[] {5, 0, 1, 2, 3}, s.ToArray()[..5]);
            UnPackAuxiliary.Read(Rewound(s), out List<int> ints);
            UnPackAuxiliary.Read(s, out List<long> longs);
            Assert.Equal(new List<int> {0, -1, 1, -2, int.MinValue}, ints);
            Assert.Equal(new List<long> {-3, long.MaxValue}, longs);
        }

        [Fact]
        public void WideUlongsRoundTripThroughTheSplitLayout() {
            // Values on both sides of 32 bits, including one with bits set in both halves.
            var values = new List<ulong> {0, 127, uint.MaxValue, 1UL << 32, 7UL << 32 | 0xFFFFFFF, 1UL << 35, ulong.MaxValue};
            var s = new MemoryStream();
            PackAuxiliary.Write(s, values);
            UnPackAuxiliary.Read(Rewound(s), out List<ulong> read);
            Assert.Equal(values, read);
        }

        [Fact]
        public void AReplyUnpacksDoublesAsTextListsAndNestedItems() {
            var s = new MemoryStream();
            // Written in the order MapInfo.UnPack reads its fields.
            PackAuxiliary.Write(s, 5u);
            PackAuxiliary.Write(s, 1700000000u);
            PackAuxiliary.Write(s, 121.5);
            PackAuxiliary.Write(s, -31.1234567);
            PackAuxiliary.Write(s, new List<uint> {3, 9});
            PackAuxiliary.Write(s, new List<TargetInfo> {
                new TargetInfo {Id = 1, Level = 2, Longitude = 0.25, Latitude = -1, Reward = (TargetReward) 1}
            });
            var map = new MapInfo();
            map.UnPack(Rewound(s));
            Assert.Equal(5u, map.CurrentTarget);
            Assert.Equal(1700000000u, map.RoamTimeStamp);
            Assert.Equal(121.5, map.Longitude);
            Assert.Equal(-31.123457, map.Latitude); // six decimals travel
            Assert.Equal(new List<uint> {3, 9}, map.Fighters);
            var t = Assert.Single(map.Targets);
            Assert.Equal((1u, 2u, 0.25, -1.0, (TargetReward) 1), (t.Id, t.Level, t.Longitude, t.Latitude, t.Reward));
            // The position at the end shows UnPack consumed every written byte.
            Assert.Equal(s.Length, s.Position);
        }

        [Fact]
        public void ACountPastTheDataOrATruncatedVarintIsRejected() {
            // 200 then 1 is the varint 72 + 1 x 128 = 200, a string length with only one byte left
            // after it.
            var s = new MemoryStream(new byte[] {200, 1, 65});
            Assert.Throws<EndOfStreamException>(() => UnPackAuxiliary.Read(s, out string _));
            // 0x80 has its continuation bit set and nothing follows it.
            Assert.Throws<EndOfStreamException>(() => UnPackAuxiliary.Read(new MemoryStream(new byte[] {0x80}), out uint _));
        }
    }
}
