namespace NetMsg {
    public enum EggType {
        /// <summary>
        /// Undefined is 4, so 0 to 3 keep the same numbers as DragonAttribute.
        /// </summary>
        Ice       = 0,  //冰
        Fire      = 1,  //火
        Storm     = 2,  //雷
        Poison    = 3,  //毒
        Undefined = 4 //未知
    }
}
