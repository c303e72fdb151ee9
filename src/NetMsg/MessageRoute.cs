/*
 * Maps the numeric id of an incoming reply to its message set, its number within that set, and the
 * class that decodes it. MessageRouter builds one fixed array of MessageRouteInfo in its static
 * constructor, and GetRouteInfo uses the id directly as the array index. Each reply class's Sid
 * constant must equal its position in that array. For example, GetParallelWorldP.Sid is 68 and it
 * sits at index 68, and GetParallelWorldQ.UnPackableId repeats that number.
 */
using System;
using NetWorkMsg;

namespace NetMsg
{
    /// <summary>
    /// Immutable description of one route. The set and the per-set number are stored alongside the
    /// type, but GetRouteInfo finds entries by array position only.
    /// </summary>
    public class MessageRouteInfo
    {
        /// <summary>
        /// The message set this id belongs to; many consecutive ids share one set.
        /// </summary>
        public readonly MsgSetEnum Set;
        /// <summary>
        /// Counts from 0 within each set, so it differs from the global index. GetPhoneReqListP is
        /// Phone 1 but global 13, because the Phone set starts at 12.
        /// </summary>
        public readonly UInt32 MsgEnum;
        /// <summary>
        /// The reply class registered for this id, such as SendDriftBottleP for 69.
        /// </summary>
        public readonly System.Type Type;

        public MessageRouteInfo(MsgSetEnum set, UInt32 msgEnum, Type type)
        {
            Set = set;
            MsgEnum = msgEnum;
            Type = type;
        }
    }

    /// <summary>
    /// Nothing here writes to the table after the static constructor has filled it, so lookups only
    /// read the array.
    /// </summary>
    public static class MessageRouter
    {
        /// <summary>
        /// Holds 115 entries, indexes 0 to 114; an entry's index is its global message id.
        /// </summary>
        private static readonly MessageRouteInfo[] _routes;

        /// <summary>
        /// The runtime runs this once, before the first use of MessageRouter, so GetRouteInfo
        /// always sees the complete table.
        /// </summary>
        static MessageRouter()
        {
            // Order is the contract. Sets are laid out back to back: Gate 0 to 3, App 4 to 5, Map
            // 6, Equip 7 to 8, Dragon 9 to 11, Phone 12 to 32, Chat 33 to 61, Card 62 to 67,
            // ParallelWorld 68 to 71, Wallpaper 72 to 73, Music 74 to 75, Player 76 to 78, Hatch
            // 79 to 83, Food 84 to 85, Task 86 to 88, CardAction 89 to 114. Inserting or removing
            // a line shifts every later id, so each later Sid and UnPackableId would then name the
            // wrong reply class.
            _routes =
            new MessageRouteInfo[]{
            /*00*/new MessageRouteInfo(MsgSetEnum.Gate, 0, typeof(HeartP)),
            /*01*/new MessageRouteInfo(MsgSetEnum.Gate, 1, typeof(LoginP)),
            /*02*/new MessageRouteInfo(MsgSetEnum.Gate, 2, typeof(CreateP)),
            /*03*/new MessageRouteInfo(MsgSetEnum.Gate, 3, typeof(KickByReloginP)),
            /*04*/new MessageRouteInfo(MsgSetEnum.App, 0, typeof(InstallP)),
            /*05*/new MessageRouteInfo(MsgSetEnum.App, 1, typeof(GetStoreAppInfoP)),
            /*06*/new MessageRouteInfo(MsgSetEnum.Map, 0, typeof(GetMapInfoP)),
            /*07*/new MessageRouteInfo(MsgSetEnum.Equip, 0, typeof(GetEquipBagP)),
            /*08*/new MessageRouteInfo(MsgSetEnum.Equip, 1, typeof(UpgradeP)),
            /*09*/new MessageRouteInfo(MsgSetEnum.Dragon, 0, typeof(GetDragonsP)),
            /*10*/new MessageRouteInfo(MsgSetEnum.Dragon, 1, typeof(UnInstallDragonP)),
            /*11*/new MessageRouteInfo(MsgSetEnum.Dragon, 2, typeof(NewDragonP)),
            /*12*/new MessageRouteInfo(MsgSetEnum.Phone, 0, typeof(GetPhoneP)),
            /*13*/new MessageRouteInfo(MsgSetEnum.Phone, 1, typeof(GetPhoneReqListP)),
            /*14*/new MessageRouteInfo(MsgSetEnum.Phone, 2, typeof(GetPhoneRecordsP)),
            /*15*/new MessageRouteInfo(MsgSetEnum.Phone, 3, typeof(HasUnReadContactP)),
            /*16*/new MessageRouteInfo(MsgSetEnum.Phone, 4, typeof(DeleteContactP)),
            /*17*/new MessageRouteInfo(MsgSetEnum.Phone, 5, typeof(NoticeBeDeleteP)),
            /*18*/new MessageRouteInfo(MsgSetEnum.Phone, 6, typeof(AddBlackListP)),
            /*19*/new MessageRouteInfo(MsgSetEnum.Phone, 7, typeof(AddContactP)),
            /*20*/new MessageRouteInfo(MsgSetEnum.Phone, 8, typeof(NoticeNewReqP)),
            /*21*/new MessageRouteInfo(MsgSetEnum.Phone, 9, typeof(RepAddContactRepP)),
            /*22*/new MessageRouteInfo(MsgSetEnum.Phone, 10, typeof(NoticeRepAddP)),
            /*23*/new MessageRouteInfo(MsgSetEnum.Phone, 11, typeof(CallPlayerP)),
            /*24*/new MessageRouteInfo(MsgSetEnum.Phone, 12, typeof(NoticeCallP)),
            /*25*/new MessageRouteInfo(MsgSetEnum.Phone, 13, typeof(NoticeReplyCallP)),
            /*26*/new MessageRouteInfo(MsgSetEnum.Phone, 14, typeof(NoticeAskQuestionP)),
            /*27*/new MessageRouteInfo(MsgSetEnum.Phone, 15, typeof(NoticeAnswerP)),
            /*28*/new MessageRouteInfo(MsgSetEnum.Phone, 16, typeof(NoticeSpeakP)),
            /*29*/new MessageRouteInfo(MsgSetEnum.Phone, 17, typeof(NoticeVoiceInfoP)),
            /*30*/new MessageRouteInfo(MsgSetEnum.Phone, 18, typeof(NoticeHangUpP)),
            /*31*/new MessageRouteInfo(MsgSetEnum.Phone, 19, typeof(SearchByIdP)),
            /*32*/new MessageRouteInfo(MsgSetEnum.Phone, 20, typeof(NoticeFriendOnlineP)),
            /*33*/new MessageRouteInfo(MsgSetEnum.Chat, 0, typeof(GetSystemNoticeP)),
            /*34*/new MessageRouteInfo(MsgSetEnum.Chat, 1, typeof(NoticeNewNotieceP)),
            /*35*/new MessageRouteInfo(MsgSetEnum.Chat, 2, typeof(SearchRoomP)),
            /*36*/new MessageRouteInfo(MsgSetEnum.Chat, 3, typeof(JoinRoomP)),
            /*37*/new MessageRouteInfo(MsgSetEnum.Chat, 4, typeof(NoticeJoinRoomP)),
            /*38*/new MessageRouteInfo(MsgSetEnum.Chat, 5, typeof(NoticeChgRoomStrOpP)),
            /*39*/new MessageRouteInfo(MsgSetEnum.Chat, 6, typeof(ChangeRoomStrOptionP)),
            /*40*/new MessageRouteInfo(MsgSetEnum.Chat, 7, typeof(ChangeRoomNumOptionP)),
            /*41*/new MessageRouteInfo(MsgSetEnum.Chat, 8, typeof(NoticeChgRoomNumOpP)),
            /*42*/new MessageRouteInfo(MsgSetEnum.Chat, 9, typeof(BuyTimeP)),
            /*43*/new MessageRouteInfo(MsgSetEnum.Chat, 10, typeof(NoticeRoomNotExistsP)),
            /*44*/new MessageRouteInfo(MsgSetEnum.Chat, 11, typeof(GetActivityRewardP)),
            /*45*/new MessageRouteInfo(MsgSetEnum.Chat, 12, typeof(NoticeExitRoomSuccP)),
            /*46*/new MessageRouteInfo(MsgSetEnum.Chat, 13, typeof(NoticeExitP)),
            /*47*/new MessageRouteInfo(MsgSetEnum.Chat, 14, typeof(NoticeRoomInviteP)),
            /*48*/new MessageRouteInfo(MsgSetEnum.Chat, 15, typeof(GetRoomInfoP)),
            /*49*/new MessageRouteInfo(MsgSetEnum.Chat, 16, typeof(NoticeSyncRoomLastChatP)),
            /*50*/new MessageRouteInfo(MsgSetEnum.Chat, 17, typeof(NoticeRoomMsgP)),
            /*51*/new MessageRouteInfo(MsgSetEnum.Chat, 18, typeof(GetFriendChatInfoP)),
            /*52*/new MessageRouteInfo(MsgSetEnum.Chat, 19, typeof(SendChatInfoP)),
            /*53*/new MessageRouteInfo(MsgSetEnum.Chat, 20, typeof(NoticeChatInfoP)),
            /*54*/new MessageRouteInfo(MsgSetEnum.Chat, 21, typeof(MakeChoseP)),
            /*55*/new MessageRouteInfo(MsgSetEnum.Chat, 22, typeof(GetFriendCircleP)),
            /*56*/new MessageRouteInfo(MsgSetEnum.Chat, 23, typeof(NoticeNewTrendP)),
            /*57*/new MessageRouteInfo(MsgSetEnum.Chat, 24, typeof(GetBarrageP)),
            /*58*/new MessageRouteInfo(MsgSetEnum.Chat, 25, typeof(GetChatInfoP)),
            /*59*/new MessageRouteInfo(MsgSetEnum.Chat, 26, typeof(GetRoomInviteInfoP)),
            /*60*/new MessageRouteInfo(MsgSetEnum.Chat, 27, typeof(GetNpcChatInfoP)),
            /*61*/new MessageRouteInfo(MsgSetEnum.Chat, 28, typeof(NoticeSyncNpcLastChatP)),
            /*62*/new MessageRouteInfo(MsgSetEnum.Card, 0, typeof(GetCardInfoP)),
            /*63*/new MessageRouteInfo(MsgSetEnum.Card, 1, typeof(GetBrandGroupP)),
            /*64*/new MessageRouteInfo(MsgSetEnum.Card, 2, typeof(UpgradeCardProgressP)),
            /*65*/new MessageRouteInfo(MsgSetEnum.Card, 3, typeof(PickUpP)),
            /*66*/new MessageRouteInfo(MsgSetEnum.Card, 4, typeof(PutOnP)),
            /*67*/new MessageRouteInfo(MsgSetEnum.Card, 5, typeof(RecvEmojiP)),
            /*68*/new MessageRouteInfo(MsgSetEnum.ParallelWorld, 0, typeof(GetParallelWorldP)),
            /*69*/new MessageRouteInfo(MsgSetEnum.ParallelWorld, 1, typeof(SendDriftBottleP)),
            /*70*/new MessageRouteInfo(MsgSetEnum.ParallelWorld, 2, typeof(GetDriftBottleP)),
            /*71*/new MessageRouteInfo(MsgSetEnum.ParallelWorld, 3, typeof(NoticeParallelWorldRefreshP)),
            /*72*/new MessageRouteInfo(MsgSetEnum.Wallpaper, 0, typeof(GetWallpaperInfoP)),
            /*73*/new MessageRouteInfo(MsgSetEnum.Wallpaper, 1, typeof(ChangeWallpaperP)),
            /*74*/new MessageRouteInfo(MsgSetEnum.Music, 0, typeof(GetMusicInfoP)),
            /*75*/new MessageRouteInfo(MsgSetEnum.Music, 1, typeof(GetRewardP)),
            /*76*/new MessageRouteInfo(MsgSetEnum.Player, 0, typeof(LoginInfoP)),
            /*77*/new MessageRouteInfo(MsgSetEnum.Player, 1, typeof(DayRefreshP)),
            /*78*/new MessageRouteInfo(MsgSetEnum.Player, 2, typeof(RecoveryStaminaP)),
            /*79*/new MessageRouteInfo(MsgSetEnum.Hatch, 0, typeof(GetHatchInfoP)),
            /*80*/new MessageRouteInfo(MsgSetEnum.Hatch, 1, typeof(GetHatchEggInfoP)),
            /*81*/new MessageRouteInfo(MsgSetEnum.Hatch, 2, typeof(IdentifyP)),
            /*82*/new MessageRouteInfo(MsgSetEnum.Hatch, 3, typeof(AnalyzeP)),
            /*83*/new MessageRouteInfo(MsgSetEnum.Hatch, 4, typeof(NoticeNewEggsP)),
            /*84*/new MessageRouteInfo(MsgSetEnum.Food, 0, typeof(GetFoodInfoP)),
            /*85*/new MessageRouteInfo(MsgSetEnum.Food, 1, typeof(NoticeNewFoodP)),
            /*86*/new MessageRouteInfo(MsgSetEnum.Task, 0, typeof(GetTasksP)),
            /*87*/new MessageRouteInfo(MsgSetEnum.Task, 1, typeof(NewTaskP)),
            /*88*/new MessageRouteInfo(MsgSetEnum.Task, 2, typeof(CompleteTaskP)),
            /* FightMsg */
            /*89*/new MessageRouteInfo(MsgSetEnum.CardAction, 0,typeof(ActionEnterBattlefieldP)),
            /*90*/new MessageRouteInfo(MsgSetEnum.CardAction, 1,typeof(ActionBeginPickP)),
            /*91*/new MessageRouteInfo(MsgSetEnum.CardAction, 2,typeof(ActionPickUpEndP)),
            /*92*/new MessageRouteInfo(MsgSetEnum.CardAction, 3,typeof(ActionTurnBeginP)),
            /*93*/new MessageRouteInfo(MsgSetEnum.CardAction, 4,typeof(ActionTurnBeginEndP)),
            /*94*/new MessageRouteInfo(MsgSetEnum.CardAction, 5,typeof(ActionEnterTurnP)),
            /*95*/new MessageRouteInfo(MsgSetEnum.CardAction, 6,typeof(ActionAutoFightP)),
            /*96*/new MessageRouteInfo(MsgSetEnum.CardAction, 7,typeof(ActionAutoFightEndP)),
            /*97*/new MessageRouteInfo(MsgSetEnum.CardAction, 8,typeof(ActionPickUpSP)),
            /*98*/new MessageRouteInfo(MsgSetEnum.CardAction, 9,typeof(ActionPickUpEP)),
            /*99*/new MessageRouteInfo(MsgSetEnum.CardAction,10,typeof(ActionPutOnP)),
            /*100*/new MessageRouteInfo(MsgSetEnum.CardAction,11,typeof(ActionAttackP)),
            /*101*/new MessageRouteInfo(MsgSetEnum.CardAction,12,typeof(ActionPropertyChangeP)),
            /*102*/new MessageRouteInfo(MsgSetEnum.CardAction,13,typeof(ActionSetPropertyP)),
            /*103*/new MessageRouteInfo(MsgSetEnum.CardAction,14,typeof(ActionDeadP)),
            /*104*/new MessageRouteInfo(MsgSetEnum.CardAction,15,typeof(ActionReviveSP)),
            /*105*/new MessageRouteInfo(MsgSetEnum.CardAction,16,typeof(ActionReviveEP)),
            /*106*/new MessageRouteInfo(MsgSetEnum.CardAction,17,typeof(ActionBackP)),
            /*107*/new MessageRouteInfo(MsgSetEnum.CardAction,18,typeof(ActionMoveP)),
            /*108*/new MessageRouteInfo(MsgSetEnum.CardAction,19,typeof(ActionModifyStaminaLimitP)),
            /*109*/new MessageRouteInfo(MsgSetEnum.CardAction,20,typeof(ActionModifyStaminaP)),
            /*110*/new MessageRouteInfo(MsgSetEnum.CardAction,21,typeof(ActionUseSkillP)),
            /*111*/new MessageRouteInfo(MsgSetEnum.CardAction,22,typeof(ActionAddBuffP)),
            /*112*/new MessageRouteInfo(MsgSetEnum.CardAction,23,typeof(ActionTriggerBuffP)),
            /*113*/new MessageRouteInfo(MsgSetEnum.CardAction,24,typeof(ActionRmvBuffP)),
            /*114*/new MessageRouteInfo(MsgSetEnum.CardAction,25,typeof(ActionMatchOverP)),
           		};
        }

        /// <summary>
        /// Returns the route at index msgId; for example, 69 gives ParallelWorld, 1,
        /// SendDriftBottleP. Only reply ids belong here. Request PackableIds are a separate
        /// numbering, and GetParallelWorldQ's 89 would land on the unrelated
        /// ActionEnterBattlefieldP.
        /// </summary>
        public static MessageRouteInfo GetRouteInfo(UInt32 msgId)
        {
            // msgId is unsigned and Length is an int, so C# compares them as long; there is no
            // negative case and no wraparound, and this one bound covers every out-of-range id.
            if (msgId < _routes.Length)
            {
                return _routes[msgId];
            }
            // Ids of 115 and above return null instead of throwing IndexOutOfRangeException, so
            // callers must check the result before reading Type.
            return null;
        }
    }
}
