/*
 * Gate login outcomes, separate from Config.Json.LoginResult despite the shared name.
 */
using NetWorkMsg;

namespace NetMsg
{
    public enum LoginResult
    {
        Success = 0,
        Timeout, //过期
        InvalidToken, //令牌非法
        NotExists //玩家不存在
    }
}
