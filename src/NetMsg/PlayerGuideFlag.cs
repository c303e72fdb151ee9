namespace NetMsg
{
    /// <summary>
    /// Tutorial guide steps; the numbers identify flags shared with the server, so append new ones.
    /// </summary>
    public enum PlayerGuideFlag
    {
        FirstCall = 0,
        FirstFight = 1,
        SecondCall = 2,
        ReqAddNpc = 3,
        FirstChat = 4,
        None = FirstCall, // no step done yet: the first call comes next
    }
}
