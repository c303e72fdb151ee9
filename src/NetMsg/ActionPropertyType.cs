namespace NetMsg {
    /// <summary>
    /// Which property a change applies to.
    /// </summary>
    public enum ActionPropertyType {
        Attack, //攻击力
        Health, //血量
    }
}
