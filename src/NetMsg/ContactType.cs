/*
 * Contact list kinds: Blacklist (0) and Contacts (1).
 */
namespace NetMsg {
    public enum ContactType {
        Blacklist,    //黑名单
        Contacts,     //联系人
    }
}
