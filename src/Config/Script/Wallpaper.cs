/*
 * Wallpaper configuration: each entry stores its icon and background sprites as name strings,
 * along with the level that unlocks it and an effect name. WallpaperCfgs keeps the entries as an
 * id-based list.
 */
using System;
using Auxiliary.Attribute;
using Config.Untils;
using UnityEngine;

namespace Config.Script
{
    [Serializable]
    public class WallpaperCfg
    {
        [AutoIncLabel] public int Id;

        [FieldLabel("图标")]
        [FieldAssociate(typeof(Sprite))]
        public string Wallpaper;

        [FieldLabel("解锁需要的LV")]
        public int Lv;

        [FieldLabel("背景图")]
        [FieldAssociate(typeof(Sprite))]
        public string Background;

        [FieldLabel("壁纸效果")]
        public string Effect;
    }

    [ConfigLabel("壁纸")]
    [ListElement("壁纸", "{0}", "")]
    public class WallpaperCfgs : ScriptIdCfg<WallpaperCfg>
    {
    }
}
