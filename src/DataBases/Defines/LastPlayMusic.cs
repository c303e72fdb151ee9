/*
 * Row holding the last music asset for a player. The constructor keys it by the current player and
 * starts with an empty name.
 */
using Logics.Players;
using UnityEngine;

namespace DataBases.Defines {
    public class LastPlayMusic {
        public long PlayerId;
        public string AssetName;
        
        public LastPlayMusic() {
            PlayerId = Player.Instance.PlayerId;
            AssetName = string.Empty;
        }
    }
}
