/*
 * Mirrors the parallel-world counters: sign-ins left, theme changes made, drift bottles left, and
 * two cooldown start times. They are loaded once from GetParallelWorldP, adjusted on the client as
 * each request is sent or answered, and reset by the server's refresh notice.
 * GetParallelWorldAsync asks the server only before that first load.
 */
using Logics.Gates;
using NetMsg;
using NetWorkMsg;
using System.Threading.Tasks;

namespace Logics.Players
{
    public class ParallelWorld : IServerModule
    {
        #region Public Fields
        public int SignInTimes;
        public int ChangeThemeTimes;
        public int SignInCoolTime;
        public int DriftBottleLeftTimes;
        public int DriftBottleCoolTime;
        #endregion

        #region Fields
        private bool _isInitialize;
        #endregion
        
        #region Methods
        public ParallelWorld()
        {
            _isInitialize = false;
        }

        public async Task<ParallelWorld> GetParallelWorldAsync()
        {
            if (!_isInitialize)
            {
                // The reply is discarded. The counters are set only by Dispatch.
                var rsp = await Gate.SendAsync(new GetParallelWorldQ(), true);
            }
            return this;
        }

        public void SignInReq()
        {
            Gate.Send(new SignInQ());
            // As soon as the request is sent, the counter drops and the cooldown starts at the
            // current server time.
            SignInTimes--;
            SignInCoolTime = Gate.ServerTime;
        }

        public async Task SendDriftBottleAsync(int theme, string info)
        {
            var p = (SendDriftBottleP)await Gate.SendAsync(new SendDriftBottleQ { Theme = (uint)theme, Info = info, }, true); 
            DriftBottleCoolTime = Gate.ServerTime;
            // The reply says how many bottle picks to add. Example: 2 left plus an increment of 1
            // gives 3.
            DriftBottleLeftTimes += (int)p.IncLeftTimes;
        }

        public async Task<DriftBottleInfo> GetDriftBottleAsync()
        {
            var msg = (GetDriftBottleP)await Gate.SendAsync(new GetDriftBottleQ(), true);
            // One pick is used up only after the reply arrives.
            DriftBottleLeftTimes--;
            return msg.Info;
        }

        public void ChangeThemeReq()
        {
            Gate.Send(new ChangeThemeQ());
            // Counts theme changes made, upward from zero.
            ChangeThemeTimes++;
        }

        public void Dispatch(ParallelWorldEnum tag, IUnPackable unPackable)
        {
            switch (tag)
            {
                case ParallelWorldEnum.GetParallelWorldP:
                    var msg = (GetParallelWorldP)unPackable;
                    // The server values arrive unsigned and are cast to int.
                    SignInTimes = (int)msg.SignInTimes;
                    ChangeThemeTimes = (int)msg.ChangeThemeTimes;
                    SignInCoolTime = (int)msg.SignInCoolTime;
                    DriftBottleLeftTimes = (int)msg.DriftBottleLeftTimes;
                    DriftBottleCoolTime = (int)msg.DriftBottleCoolTime;
                    _isInitialize = true;
                    break;
                case ParallelWorldEnum.NoticeParallelWorldRefreshP:
                    // Before the first load the notice is ignored. After that it restores one
                    // sign-in and clears the other counters and both cooldowns.
                    if (!_isInitialize)
                        return;
                    SignInTimes = 1;
                    ChangeThemeTimes = 0;
                    DriftBottleLeftTimes = 0;
                    SignInCoolTime = 0;
                    DriftBottleCoolTime = 0;
                    break;
            }
        }

        public void DayRefresh()
        {
        }
        #endregion
    }
}
