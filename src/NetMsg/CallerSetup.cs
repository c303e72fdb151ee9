namespace NetMsg
{
    //呼叫设置,
    public enum CallerSetup {
        /// <summary>
        /// Who is allowed to call.
        /// </summary>
        AllowAll,   //允许所有人,
        OnlyContacts,  //只允许联系人,
    }
}
