/*
 * Holds the signed-in player's profile, currencies, stamina and feature modules behind the single
 * Instance. StartPlayer creates an empty Instance. Its fields and modules are set only when
 * Dispatch receives LoginInfoP and runs Initialize, which then raises PlayerInitFinish. Currency
 * properties raise a Notifier notice on each write, and the Check… methods deduct only when the
 * balance covers the amount. The Stamina setter also starts or resets the recovery timer against
 * the configured maximums.
 */
namespace Logics.Players
{
    using Auxiliary;
    using Config.Script;
    using Config.Untils;
    using Gates;
    using NetMsg;
    using NetWorkMsg;

    /// <summary>
    /// 玩家本人
    /// </summary>
    public class Player : IServer
    {
        #region 私有字段

        /// <summary>
        /// Backing fields for Gold, Diamond and Stamina; writing through the properties raises the
        /// notices, while writing a field directly does not.
        /// </summary>
        private int _gold;
        private int _diamond;
        private int _stamina;

        #endregion 私有字段

        #region 公开属性

        /// <summary>
        /// 玩家ID
        /// </summary>
        public long PlayerId { get; private set; }

        /// <summary>
        /// 名字
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 性别
        /// </summary>
        public Sex Sex { get; private set; }

        /// <summary>
        /// 头像
        /// </summary>
        public int Head { get; set; }

        #region [脚本部分]

        /// <summary>
        /// Built from the login message's AppSetInfo in Initialize.
        /// </summary>
        public ApplicationSets AppSets { get; private  set; }

        #endregion [脚本部分]

        public int Gold
        {
            get { return this._gold; }
            private set
            {
                // Every write, including each deduction and addition, sends UpdateGold, so the UI
                // stays in step with this value.
                this._gold = value;
                Notifier.Dispatch(Notice.UpdateGold);
            }
        }

        public int Diamond
        {
            get { return this._diamond; }
            private set
            {
                // Raises UpdateDiamond on every write, just as Gold raises its own notice.
                this._diamond = value;
                Notifier.Dispatch(Notice.UpdateDiamond);
            }
        }

        /// <summary>
        /// 体力值
        /// </summary>
        public int Stamina
        {
            get { return this._stamina; }
            private set
            {
                // The value is stored, capped to StaminaMax, and then the notice is raised.
                this._stamina = value;
                // Disposes the config accessor when the block ends, so the config is only held for
                // this one update.
                using (LazyScriptCfg<PlayerCfg> lazy = new LazyScriptCfg<PlayerCfg>())
                {
                    // For example, with StaminaMax of 100, adding 30 to 90 stores 120, clamps to
                    // 100, and then raises the notice.
                    int staminaMax = lazy.Cont.StaminaMax;
                    if (this._stamina > staminaMax) this._stamina = staminaMax;
                    Notifier.Dispatch(Notice.UpdateStamina);
                    // Once stamina is full there is nothing to recover, so no timer is started.
                    if (this._stamina >= staminaMax)
                    {
                        // The timer is reset to 0 only when stamina also reaches StaminRecoverMax;
                        // otherwise its current start time is kept.
                        if (this._stamina >= lazy.Cont.StaminRecoverMax) this.RecoveryStaminaStartTime = 0;

                        return;
                    }

                    // A start time other than 0 means recovery is already being timed, so an
                    // earlier start time is not pushed back.
                    if (this.RecoveryStaminaStartTime != 0) return;

                    // Below the maximum with no timer running, recovery is timed from the current
                    // server time; for example, spending 10 of 100 stamina starts the timer.
                    this.RecoveryStaminaStartTime = Gate.ServerTime;
                }
            }
        }

        /// <summary>
        /// 科技点
        /// </summary>
        public int DataExp { get; private set; }

        /// <summary>
        /// 引导进度
        /// </summary>
        public PlayerGuideFlag GuideProcess { get; private set; }

        public Food Food { get; private set; }

        public Equip Equip { get; private set; }
        
        /// <summary>
        /// 数码兽模块
        /// </summary>
        public Dragons Dragons { get; private set; }

        /// <summary>
        /// 地图模块
        /// </summary>
        public Map Map { get; private set; }

        /// <summary>
        /// 手机
        /// </summary>
        public Phone Phone { get; private set; }

        /// <summary>
        /// 手机聊天
        /// </summary>
        public Chat Chat { get; private set; }

        public Card Card { get; private set; }

        /// <summary>
        /// 平行世界模块
        /// </summary>
        public ParallelWorld ParallelWorld { get; private set; }

        /// <summary>
        /// 壁纸模块
        /// </summary>
        public Wallpaper Wallpaper { get; private set; }

        /// <summary>
        /// 音乐模块
        /// </summary>
        public Music Music { get; private set; }

        /// <summary>
        /// 孵化模块
        /// </summary>
        public Hatch Hatch { get; private set; }

        /// <summary>
        /// 任务模块
        /// </summary>
        public Mission Mission { get; private set; }

        /// <summary>
        /// 恢复体力计时开始时间
        /// </summary>
        public int RecoveryStaminaStartTime { get; private set; }

        /// <summary>
        /// 玩家单例
        /// </summary>
        public static Player Instance { get; private set; }

        #endregion 公开属性

        #region 构造析构

        /// <summary>
        /// 本构造函数不可以！
        /// 本构造函数不可以！
        /// 本构造函数不可以！
        /// </summary>
        private Player()
        {
        }

        /// <summary>
        /// 玩家更新
        /// </summary>
        public void Update()
        {
        }

        /// <summary>
        /// 开始玩家
        /// </summary>
        public static void StartPlayer()
        {
            // Replaces any earlier Instance with a blank player whose modules stay null until
            // LoginInfoP is dispatched.
            Instance = new Player();
        }

        #endregion 构造析构

        #region [改名]

        /// <summary>
        /// 改名请求
        /// </summary>
        /// <param name="name">名字</param>
        public void ChangeName(string name)
        {
            // Name is not changed locally; it has a private setter and is set only from login
            // info.
            Gate.Send(new ChangeNameQ() { Name = name });
        }

        #endregion [改名]

        #region [引导]

        /// <summary>
        /// 升级引导请求
        /// </summary>
        public void UpgragdeGuideReq()
        {
            // Moves the enum to the next value locally before the server confirms it; Phone's
            // NpcReq flag reads this value.
            this.GuideProcess = this.GuideProcess + 1;
            Gate.Send(new UpgradeGuideQ());
        }

        #endregion [引导]

        #region [修改属性]

        #region [金钱]

        /// <summary>
        /// 是否足够扣除金钱
        /// </summary>
        /// <param name="gold">扣除金钱</param>
        /// <returns>True:足够 False:不够</returns>
        public bool CheckDeductGold(int gold)
        {
            // An amount larger than the balance leaves Gold unchanged and returns false; for
            // example, Gold 100 and gold 30 leaves 70 and returns true.
            if (this.Gold < gold)
            {
                return false;
            }
            this.Gold -= gold;
            return true;
        }

        /// <summary>
        /// 修改金钱
        /// </summary>
        /// <param name="gold">增加：正 扣除：负</param>
        public void ModifyGold(int gold)
        {
            // Goes through the setter, so a notice is raised even when the amount is zero.
            this.Gold += gold;
        }

        #endregion [金钱]

        #region [金钞]
        /// <summary>
        /// 修改金钞
        /// </summary>
        /// <param name="diamond">增加：正 扣除：负</param>
        public void ModifyDiamond(int diamond)
        {
            this.Diamond += diamond;
        }
        #endregion [金钞]

        #region [体力]
        /// <summary>
        /// 修改体力
        /// </summary>
        /// <param name="stamina">增加：正 扣除：负</param>
        public void ModifyStamina(int stamina)
        {
            // Uses the Stamina setter, so the result is capped and the recovery timer is updated.
            this.Stamina += stamina;
        }
        #endregion [体力]

        #region [v金入]

        /// <summary>
        /// 是否足够扣除v金入
        /// </summary>
        /// <param name="diamond">扣除v金入</param>
        /// <returns>True:足够 False:不够</returns>
        public bool CheckDeductDiamond(int diamond)
        {
            // Same pattern as CheckDeductGold: deducts and returns true only when the balance
            // covers the amount.
            if (this.Diamond < diamond)
            {
                return false;
            }
            this.Diamond -= diamond;
            return true;
        }
        #endregion [v金入]

        #region [科技点]
        /// <summary>
        /// 是否足够扣除科技点
        /// </summary>
        /// <param name="dataExp">扣除科技点</param>
        /// <returns>True:足够 False:不够</returns>
        public bool CheckDataExp(int dataExp)
        {
            // DataExp has no notice, so deducting it does not raise any event.
            if (this.DataExp < dataExp)
            {
                return false;
            }
            this.DataExp -= dataExp;
            return true;
        }
        /// <summary>
        /// 增加扣除科技点
        /// </summary>
        /// <param name="dataExp">增加：正 扣除：负</param>
        public void ModifyDataExp(int dataExp)
        {
            this.DataExp += dataExp;
        }
        #endregion [科技点]
        #region [体力]

        /// <summary>
        /// 是否足够扣除体力
        /// </summary>
        /// <param name="val">扣除体力</param>
        /// <returns>True:足够 False:不够</returns>
        public bool CheckStamina(int val)
        {
            // Deduction goes through the setter, so spending from a full bar starts the recovery
            // timer.
            if (this.Stamina < val) return false;
            this.Stamina -= val;
            return true;
        }

        /// <summary>
        /// 获取体力最大值
        /// </summary>
        /// <returns>体力最大值</returns>
        public int GetMaxStamina()
        {
            // Reads StaminaMax from the same config the Stamina setter uses for capping.
            using (LazyScriptCfg<PlayerCfg> lazy = new LazyScriptCfg<PlayerCfg>())
            {
                return lazy.Cont.StaminaMax;
            }
        }
        #endregion [体力]
        #endregion [修改属性]

        /// <summary>
        /// 登入信息
        /// </summary>
        /// <param name="info">登入信息</param>
        private void Initialize(LoginInfoP info)
        {
            this.PlayerId = (long) info.PlayerId;
            this.Name = info.Name;
            this.Sex = info.Sex;
            this.Head = (int) info.Head;
            this.AppSets = new ApplicationSets(info.AppSetInfo);
            // Gold and Diamond go through their setters here, so each raises its update notice
            // during login.
            this.Gold = (int)info.Gold;
            this.DataExp = (int)info.DataExp;
            this.Diamond = (int)info.Diamond;
            // Stamina is written to the field, skipping the setter, so login neither caps it,
            // raises a notice, nor changes the recovery timer read from the login info below.
            this._stamina = (int) info.Stamina;
            this.GuideProcess = info.GuideProcess;
            this.RecoveryStaminaStartTime = (int)info.RecoveryStaminaStartTime;

            // The modules are created only after the profile fields are set, and they are
            // recreated on every LoginInfoP.
            this.Phone = new Phone();
            this.Chat = new Chat();
            this.Card = new Card();
            this.ParallelWorld = new ParallelWorld();
            this.Wallpaper = new Wallpaper();
            this.Music = new Music();
            this.Hatch = new Hatch();
            this.Map = new Map();
            this.Dragons = new Dragons();
            this.Food = new Food();
            this.Equip = new Equip();
            this.Mission= new Mission();


            // Raised last, so listeners see a fully populated player with every module created.
            Notifier.Dispatch(Notice.PlayerInitFinish);
        }

        #region 消息处理

        /// <summary>
        /// 玩家消息分发处理
        /// </summary>
        /// <param name="tag">玩家消息标识</param>
        /// <param name="unPack">返回的消息内容</param>
        public void Dispatch(PlayerEnum tag, IUnPackable unPack)
        {
            switch (tag)
            {
                case PlayerEnum.LoginInfoP:
                {
                    LoginInfoP msg = (LoginInfoP) unPack;

                    this.Initialize(msg);

                    // Uploads the logger only after Initialize has finished.
                    Logic.Instance.Logger.UploadLogger();
                }
                break;

                case PlayerEnum.DayRefreshP:
                {
                    // Of the modules, only Chat is refreshed on the daily reset.
                    this.Chat.DayRefresh();
                }
                    break;
                case PlayerEnum.RecoveryStaminaP:
                {
                    RecoveryStaminaP msg = (RecoveryStaminaP) unPack;
                    // Goes through the setter, so the server's value is capped and the recovery
                    // timer is started or reset.
                    this.Stamina = (int)msg.Stamina;
                }
                    break;

                default:
                {
                    // Unknown player tags are logged and otherwise ignored.
                    Logic.Instance.Logger.Log($"未处理的Player消息类型:{tag}");
                }
                    break;
            }
        }

        #endregion 消息处理
    }
}
