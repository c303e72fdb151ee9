namespace NetMsg
{
    public enum AppType
    {
        /// <summary>
        /// Invalid is 0; the later values follow in order.
        /// </summary>
        Invalid = 0,    //无效
        Map,            //游戏
        Egg,            //孵蛋
        Chat,           //聊天
        AppStore,       //应用商城
        Upgrade,        //进化
        Phone,          //电话
        Breed,          //养殖
        Duel,           //决斗
        SIMSet,         //SIM卡设置
        Buy,            //花费
        Music,          //音乐
        Wallpaper,      //壁纸
        ParallelWorld,  //平行世界
        Hatch,          //银行
        /// <summary>
        /// End marks the count of app types.
        /// </summary>
        End,
    }
}
