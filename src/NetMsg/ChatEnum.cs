using NetWorkMsg;

namespace NetMsg
{
    public enum ChatEnum {
        /// <summary>
        /// Values are sent as message IDs; new entries need new numbers.
        /// </summary>
        GetSystemNoticeP      = 0, //获取系统公告
        NoticeNewNotieceP     = 1, //接受到新公告
        SearchRoomP           = 2, //搜索聊天室
        JoinRoomP             = 3, //加入聊天室
        NoticeJoinRoomP       = 4, //通知加入聊天室
        NoticeChgRoomStrOpP   = 5, //通知更改聊天室字段
        ChangeRoomStrOptionP  = 6, //更改聊天室字段选项
        ChangeRoomNumOptionP  = 7, //更改聊天室数字选项
        NoticeChgRoomNumOpP   = 8, //通知更改数字选项
        BuyTimeP              = 9, //购买时间
        NoticeRoomNotExistsP  = 10, //通知聊天室不存在
        GetActivityRewardP    = 11, //领取活跃奖励

        NoticeExitRoomSuccP   = 12, //退出聊天室成功
        NoticeExitP           = 13, //通知退出聊天室
        NoticeRoomInviteP     = 14, //接收到聊天室邀请
        GetRoomInfoP          = 15, //获取聊天室信息
        NoticeSyncRoomLastChatP = 16, //通知同步聊天室最后聊天信息
		NoticeRoomMsgP        = 17, //通知聊天室消息

        GetFriendChatInfoP    = 18, //获取好友信息
		SendChatInfoP         = 19, //发送消息给好友(聊天室使用NoticeRoomMsgP)
        NoticeChatInfoP       = 20, //通知收到聊天消息
		MakeChoseP            = 21, //做出选择
        GetFriendCircleP      = 22, //获取好友朋友圈
        NoticeNewTrendP       = 23, //通知收到新动态(分享，收藏)
        GetBarrageP           = 24, //通知弹幕
        GetChatInfoP          = 25, //获取聊天内容
        GetRoomInviteInfoP    = 26, //获取聊天室邀请信息(自己发送和接受的)
        GetNpcChatInfoP       = 27, //获取和NPC聊天内容
        NoticeSyncNpcLastChatP= 28, //通知同步和NPC聊天最后聊天信息
    }
}
