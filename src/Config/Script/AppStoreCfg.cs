/*
 * App store configuration: a table of store items that link to app configs, plus a status bar
 * colour and a comment refresh interval.
 */
using System;
using Auxiliary.Attribute;
using UnityEngine;

namespace Config.Script {
    [Serializable]
    public class AppStoreCfg {
        [AutoIncLabel("商品Id")]
        public int Id;

        /// <summary>
        /// Holds an Id into AppCfgs, where lookup is 1-based.
        /// </summary>
        [FieldLabel("App配置Id"), ConfigAssociate(typeof(AppCfgs))]
        public int AppCfgId;


        [FieldLabel("图片1"), FieldAssociate(typeof(Sprite))]
        public string PictureOne;

        [FieldLabel("图片2"), FieldAssociate(typeof(Sprite))]
        public string PictureTwo;

        [FieldLabel("图标3"), FieldAssociate(typeof(Sprite))]
        public string PictureThree;

        [FieldLabel("App简介"), TextArea]
        public string Info;
        
        [FieldLabel("升级需要金币")]
        public int Gold;
    }

    [ConfigLabel("应用商店")]
    public class AppStoreCfgs : Untils.ScriptCfgBase {
        [SerializeField, ListElement("应用", "{0}-{1}", "Id, Name")]
        protected AppStoreCfg[] _table;

        [FieldLabel("状态栏背景颜色")]
        public Color FixedLayerColor;

        [FieldLabel("评论刷新间隔(秒)")]
        public float RefreshInterval;
        
        public int Length => _table.Length;
        /// <summary>
        /// The lookup is 1-based and out-of-range indexes return null rather than throw. For
        /// example, index 1 gives _table[0], while 0 or Length + 1 gives null.
        /// </summary>
        public virtual AppStoreCfg this[int index] {
            get {
                if (index < 1 || index > _table.Length) {
                    return null;
                }
                return _table[index - 1];
            }
        }
    }
}
