/*
 * Names twenty-one phone message kinds with fixed numbers 0 to 20, one per member, so each
 * converts to and from an int by cast.
 */
namespace NetMsg
{
    public enum PhoneEnum
    {
        GetPhoneP = 0,
        GetPhoneReqListP = 1,
        GetPhoneRecordsP = 2,
        HasUnReadContactP = 3,
        DeleteContactP = 4,
        NoticeBeDeleteP = 5,
        AddBlackListP = 6,
        AddContactP = 7,
        NoticeNewReqP = 8,
        RepAddContactRepP = 9,
        NoticeRepAddP = 10,
        CallPlayerP = 11,
        NoticeCallP = 12,
        NoticeReplyCallP = 13,
        NoticeAskQuestionP = 14,
        NoticeAnswerP = 15,
        NoticeSpeakP = 16,
        NoticeVoiceInfoP = 17,
        NoticeHangUpP = 18,
        SearchByIdP = 19,
        /// <summary>
        /// Casting an int above 20 gives an unnamed value, not an error, so range checks fall to
        /// the caller.
        /// </summary>
        NoticeFriendOnlineP = 20,
    }
}
