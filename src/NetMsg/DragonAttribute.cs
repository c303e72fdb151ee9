namespace NetMsg {
    public enum DragonAttribute {
        /// <summary>
        /// The values match those of EggType.
        /// </summary>
        Ice    = 0,  //冰
        Fire  = 1,  //火
        Storm = 2,  //雷
        Poison     = 3,  //毒
    }
}
