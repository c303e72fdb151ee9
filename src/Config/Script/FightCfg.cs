/*
 * Configures the fight mode: countdown and duration, projectile turning-point tuning, shader
 * property names for hit flash and dissolve, result messages, AR toggle icons, and per-model
 * placement and collider data. Initialize indexes the serialized ModelFightInfo array by model
 * name into _posInfo and then drops the array. After that, InitDragonActor and InitPlayerActor
 * look up a model's entry and give the actor a trigger capsule collider sized from it. The player
 * path also places and rotates the actor.
 */
using System;
using System.Collections.Generic;
using Auxiliary.Attribute;
using Config.Untils;
using UnityEngine;

namespace Config.Script
{

    [Serializable]
    public class ModelFightInfo
    {
        [FieldLabel("模型"),FieldAssociate(typeof(GameObject))]
        public string Model;
        [FieldLabel("位置")]
        public Vector3 Position;
        [FieldLabel("角度")]
        public Vector3 Rotation;
        [FieldLabel("碰撞体中心位置")]
        public Vector3 Center;
        [FieldLabel("碰撞体半径")]
        public float Radius;
        [FieldLabel("碰撞体高度")]
        public float Height;
        [FieldLabel("被击闪光")]
        public Color Flash;
    }
    [ConfigLabel("战斗配置")]
    public class FightCfg : ScriptCfgBase
    {
        [FieldLabel("倒计时(秒)")]
        public int Countdown;
        [FieldLabel("战斗时间(秒)")]
        public int FightTime;
        [FieldLabel("提示时耐力剩余数")]
        public int CautionStamina;

        [FieldLabel("消散最终值")]
        public float ElapseFinalValue;
        [FieldLabel("消散属性名")]
        public string ElapseProperty;
        [FieldLabel("闪光属性名")]
        public string FlashProperty;
        [FieldLabel("发射转折点距离玩家的位置")]
        public float LaunchOffset;
        [FieldLabel("转折点之前的加速倍速")]
        public float Acceleration;
        [FieldLabel("是否到达转折点的误差范围")]
        public float CheckOffset;
        [FieldLabel("发射时导弹出生的距离")]
        public float MonsterLanchOffset;
        [FieldLabel("被击中闪光时间")]
        public float FlashTime;

        [FieldLabel("PC被击中特效"), FieldAssociate(typeof (GameObject))]
        public string Explosion;
        [ListElement("PC导弹爆炸特效"), FieldAssociate(typeof (GameObject))]
        public string[] BattleExplosions;

        [FieldLabel("准星判定间隔(帧)")]
        public int SnipCheckFrame;
        [FieldLabel("准星判定角度")]
        public float SnipCheckAngle;

        [FieldLabel("胜利消息")]
        public string SuccessMessage;
        [FieldLabel("失败消息")]
        public string FailedMessage;
        [FieldLabel("退出战斗确认")]
        public string ExitConfirm;


        [ListElement("额外奖励Icon"), FieldAssociate(typeof(Sprite))]
        public string[] ExRewardIcon;

        [SerializeField, ListElement("玩家位置")]
        private ModelFightInfo[] Infos;
        /// <summary>
        /// Only Initialize fills this; before it runs, lookups hit a null dictionary.
        /// </summary>
        private Dictionary<string, ModelFightInfo> _posInfo;

        [FieldLabel("AR打开图标")]
        public Sprite ArOpenIcon;
        [FieldLabel("AR打开文字图片")]
        public Sprite ArOpenTextImg;
        [FieldLabel("AR关闭图标")]
        public Sprite ArCloseIcon;
        [FieldLabel("AR关闭文字图片")]
        public Sprite ArCloseTextImg;

        public override void Initialize()
        {
            _posInfo = new Dictionary<string, ModelFightInfo>();
            for (int i = 0; i < Infos.Length; i++)
            {
                ModelFightInfo info = Infos[i];
                // A repeated model name overwrites the earlier entry, so the last one in the array
                // wins.
                _posInfo[info.Model] = info;
            }
            // The array is released once it is indexed, so a second Initialize call would throw on
            // the null Infos.
            Infos = null;
        }

        /// <summary>
        /// Each call adds a new CapsuleCollider, so running it twice on one actor leaves two
        /// colliders. With isTrigger set, contacts arrive as trigger events, not physical
        /// collisions. The info is returned unchanged to the caller.
        /// </summary>
        private ModelFightInfo InitActor(GameObject actor, ModelFightInfo info)
        {
            CapsuleCollider col = actor.AddComponent<CapsuleCollider>();
            col.isTrigger = true;
            col.center = info.Center;
            col.radius = info.Radius;
            col.height = info.Height;
            return info;
        }
        public ModelFightInfo InitDragonActor(GameObject dragon, string model)
        {
            // An unknown model name throws KeyNotFoundException; on this path the actor's
            // transform is left as it is.
            ModelFightInfo info = _posInfo[model];
            return InitActor(dragon, info);
        }

        public ModelFightInfo InitPlayerActor(GameObject dragon, string model)
        {
            ModelFightInfo info = _posInfo[model];
            // Local values are set, not world values, so the placement is relative to the actor's
            // parent.
            dragon.transform.localPosition = info.Position;
            dragon.transform.localEulerAngles = info.Rotation;
            return InitActor(dragon, info);
        }
    }
}
