/*
 * Music tracks with audio and cover paths, a play time and a FoodCfgs reward id, held by MusicCfgs
 * in its own serialized array and read through a 1-based indexer.
 */
using System;
using UnityEngine;
using Config.Untils;
using Auxiliary.Attribute;

namespace Config.Script
{
    [Serializable]
    public class MusicCfg
    {
        [AutoIncLabel("", 1)]
        public int Id;
        [FieldLabel("名称")]
        public string Name;
        [FieldAssociate(typeof(AudioClip))]
        [FieldLabel("音乐")]
        public string Music;
        [FieldAssociate(typeof(Sprite))]
        [FieldLabel("封面")]
        public string Cover;
        [FieldLabel("需要播放的时间")]
        public int PlayTime;
        [FieldLabel("奖励的食物")]
        [ConfigAssociate(typeof(FoodCfgs))]
        public int RewardId;
    }

    [ConfigLabel("音乐")]
    public class MusicCfgs : ScriptCfgBase
    {
        [SerializeField]
        [ListElement("音乐", "{0}-{1}", "Id, Name")]
        protected MusicCfg[] _table;

        [FieldLabel("状态栏背景颜色")]
        public UnityEngine.Color FixedLayerColor;

        /// <summary>
        /// Length reports the serialized array size, which is also the largest valid index.
        /// </summary>
        public int Length
        {
            get 
            {
                return _table.Length;
            }
        }
        /// <summary>
        /// Ids are 1-based: index 1 returns _table[0], and 0 or anything above Length returns null
        /// instead of throwing.
        /// </summary>
        public virtual MusicCfg this[int index]
        {
            get 
            {
                if (index < 1 || index > _table.Length)
                {
                    return null;
                }
                return _table[index - 1];
            }
        }
    }
}
