namespace NetMsg
{
    public enum IdentifyResult
    {
        /// <summary>
        /// Result of identifying an egg.
        /// </summary>
        Succ,         //鉴别成功
        NeedMoreGold, //金币不够
        Other         //其它情况
    }
}
