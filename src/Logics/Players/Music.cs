/*
 * Holds the music unlock bits, the track now playing and per-track play records, all set from
 * GetMusicInfoP on the first GetMusicAsync call. Play time is tracked on the client. Switching or
 * stopping a track adds the seconds since LastPlayTime to that track's record, measured with
 * Unity's real time since startup. DayRefresh clears the current track and the play records and
 * updates the local database entry.
 */
using Logics.Gates;
using NetMsg;
using NetWorkMsg;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Logics.Players
{
    public class Music : IServerModule
    {
        #region Properties
        /// <summary>
        /// Built from a single 32-bit value, so it holds 32 flags.
        /// </summary>
        public BitArray Unlocks { get; private set; }
        public uint MusicId { get; private set; }
        public Dictionary<uint, MusicInfo> PlayRecords { get; private set; }
        public float LastPlayTime { get; private set; }
        #endregion

        #region Constructors
        public Music()
        {
        }
        #endregion

        #region Methods
        public async Task<Music> GetMusicAsync()
        {
            if (Unlocks == null)
            {
                var rsp = await Gate.SendAsync(new GetMusicInfoQ(), true);
            }
            return this;
        }

        public bool IsUnLocks(int cfgId)
        {
            // Example: cfgId 5 reads bit 5. Any cfgId of 32 or more is reported as locked.
            return (Unlocks.Count > cfgId) && Unlocks.Get(cfgId);
        }

        public void PlayMusicReq(uint musicId)
        {
            // Choosing the track already playing does nothing. MusicId 0 means nothing is playing.
            if (musicId == MusicId)
                return;

            if (MusicId != 0)
            {
                // Example: a track started at 10.0 seconds and switched away from at 25.7 gains 15
                // seconds after truncation.
                PlayRecords[MusicId].Time += (uint)(Time.realtimeSinceStartup - LastPlayTime);
            }
            LastPlayTime = Time.realtimeSinceStartup;
            MusicId = musicId;

            Gate.Send(new PlayMusicQ { MusicId = musicId });
            if (!PlayRecords.ContainsKey(musicId))
            {
                // A first play gets a record with zero time, so later switches and stops can index
                // it.
                PlayRecords.Add(musicId, new MusicInfo { MusicId = musicId, Time = 0, Geted = false });
            }
            
        }

        public void StopMusicReq()
        {
            // Needs a playing track that has a record; otherwise the indexer throws.
            PlayRecords[MusicId].Time += (uint)(Time.realtimeSinceStartup - LastPlayTime);
            Gate.Send(new StopMusicQ());
            LastPlayTime = 0;
            MusicId = 0;
        }

        public async Task<GetRewardP> GetRewardAsync(uint musicId)
        {
            return (GetRewardP)await Gate.SendAsync(new GetRewardQ { MusicId = musicId }, true);   
        }

        public void Dispatch(MusicEnum tag, IUnPackable unPackable)
        {
            if (tag == MusicEnum.GetMusicInfoP)
            {
                var info = (GetMusicInfoP)unPackable;
                Unlocks = new BitArray(new[] { (int)info.Unlocks });
                MusicId = info.MusicId;
                if (MusicId != 0)
                {
                    // A track already playing when the info arrives is timed from this moment.
                    LastPlayTime = Time.realtimeSinceStartup;
                }

                PlayRecords = new Dictionary<uint, MusicInfo>();
                for (var i = 0; i < info.PlayRecords.Count; ++i)
                {
                    var record = info.PlayRecords[i];
                    PlayRecords.Add(record.MusicId, record);
                }
            }
        }

        public void DayRefresh()
        {
            MusicId = 0;
            PlayRecords = new Dictionary<uint, MusicInfo>();
            DataBases.DataBase.UpdateLastPlayMusic(string.Empty);
        }
        #endregion
    }
}
