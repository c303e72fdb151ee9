namespace NetMsg
{
    public enum MonsterExtraRawardType
    {
        /// <summary>
        /// Kind of extra reward from a monster.
        /// </summary>
        None,     //没有奖励
        Food,     //食品类
        Diamond,  //钻石
        Egg,      //发蛋
    }
}
