/*
 * Per-player settings row whose constructor sets the current player and AR on.
 */
using Logics.Players;

namespace DataBases.Defines {
    public class Setting {
        
        public long PlayerId;
        public bool ArSwitch;

        public Setting() {
            PlayerId = Player.Instance.PlayerId;
            ArSwitch = true;
        }
    }
}
