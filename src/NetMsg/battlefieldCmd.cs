/*
 * Defines the battle event messages the client unpacks, each with a Sid between 89 and 114 and an
 * UnPack that reads fields in a fixed order. Several events share small nested records,
 * ActionTarget, ActionBuff and ActionSkillTarget, which have no Sid and are unpacked inline from
 * the same stream at the point where the parent reaches them. An IsOffensive flag together with a
 * position identifies a card on one side of the field in many of these events. Some events have
 * empty bodies and are told apart only by their Sid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NetWorkMsg;
  namespace NetMsg
  {

    //攻防目标
    public class ActionTarget: IUnPackable
    {
      /// <summary>
      /// Read in place inside ActionAttackP, ActionPropertyChangeP and ActionSetPropertyP, so the
      /// size of this block decides where each parent's later fields begin.
      /// </summary>
      public bool IsOffensive;        //攻防
      public ActionTargetType Type;   //目标类型
      public UInt32 Position;         //目标站台

      public void UnPack(MemoryStream stream)
      {   
         UnPackAuxiliary.Read(stream, out IsOffensive);
         // The target type comes as a UInt32 cast to ActionTargetType, and Position is read right
         // after it on the same line.
         UInt32 tem = 0;UnPackAuxiliary.Read(stream, out tem); Type = (ActionTargetType)tem;;UnPackAuxiliary.Read(stream, out Position);
      }
    }

    //进场
    public class ActionEnterBattlefieldP: IUnPackable
    {
      public const uint Sid = 89;   
      public PlayerSummary Enemy;
      /// <summary>
      /// Read as a UInt64, unlike the bool IsOffensive flags the other events carry.
      /// </summary>
      public UInt64 Offensive;

      public void UnPack(MemoryStream stream)
      {   
         // Enemy is created and unpacked first, so PlayerSummary's own layout decides where
         // Offensive starts in the stream.
         Enemy = new PlayerSummary();
         Enemy.UnPack(stream);
         UnPackAuxiliary.Read(stream, out Offensive);
      }
    }

    //抽卡开始
    public class ActionBeginPickP: IUnPackable
    {
      public const uint Sid = 90;   
      public UInt32 TimeStamp;

      public void UnPack(MemoryStream stream)
      {   
         UnPackAuxiliary.Read(stream, out TimeStamp);
      }
    }

    //抽卡结束
    public class ActionPickUpEndP: IUnPackable
    {
      public const uint Sid = 91;   
      public List<uint> Hand;
      public List<uint> Deck;

      public void UnPack(MemoryStream stream)
      {   
         // Hand is read before Deck, so the sender has to write them in that order.
         UnPackAuxiliary.Read(stream, out Hand);
         UnPackAuxiliary.Read(stream, out Deck);
      }
    }

    //回合开始摸牌阶段开始
    public class ActionTurnBeginP: IUnPackable
    {
      public const uint Sid = 92;   
      public bool IsOffensive;

      public void UnPack(MemoryStream stream)
      {   
         UnPackAuxiliary.Read(stream, out IsOffensive);
      }
    }

    //回合开始摸牌阶段结束
    public class ActionTurnBeginEndP: IUnPackable
    {
      public const uint Sid = 93;   

      /// <summary>
      /// Reads nothing; this event is fully described by its Sid.
      /// </summary>
      public void UnPack(MemoryStream stream)
      {   
      }
    }  

    //游戏等待回合轮转
    public class ActionEnterTurnP: IUnPackable
    {
      public const uint Sid = 94;   

      public UInt32 TimeStamp;

      public void UnPack(MemoryStream stream)
      {   
         UnPackAuxiliary.Read(stream, out TimeStamp);
      }
    }     

    //自动战斗
    public class ActionAutoFightP: IUnPackable
    {
      public const uint Sid = 95;  

      /// <summary>
      /// Empty body, like ActionTurnBeginEndP and ActionAutoFightEndP; only Sid 95 marks it.
      /// </summary>
      public void UnPack(MemoryStream stream)
      {   
      }
    }    

    //自动战斗结束
    public class ActionAutoFightEndP: IUnPackable
    {
      public const uint Sid = 96;  

      public void UnPack(MemoryStream stream)
      {   
      }
    }

    //抽卡的同时会告诉大家
    public class ActionPickUpSP: IUnPackable
    {
      public const uint Sid = 97;   
      public List<uint> Picks;

      public void UnPack(MemoryStream stream)
      {   
         // Carries just the list of picked cards.
         UnPackAuxiliary.Read(stream, out Picks);
      }
    }     

    //去抽卡
    public class ActionPickUpEP: IUnPackable
    {
      public const uint Sid = 98; 
      public UInt32 Number;
    
      public void UnPack(MemoryStream stream)
      {   
      
         // A single count read through the UInt32 overload.
         UnPackAuxiliary.Read(stream, out Number);
      }
    }

    //放下宠物
    public class ActionPutOnP: IUnPackable
    {
      public const uint Sid = 99;   

      public bool IsOffensive; //攻防
      public UInt32 Position;  //站位
      public uint CardId;      //卡牌Id
      public void UnPack(MemoryStream stream)
      {   
        UnPackAuxiliary.Read(stream, out IsOffensive);
        UnPackAuxiliary.Read(stream, out Position);
        // Side, then position, then card id; CardId is declared uint, the same type as UInt32, so
        // it goes through the same overload as Position.
        UnPackAuxiliary.Read(stream, out CardId);
      }
    }

    //攻击
    public class ActionAttackP: IUnPackable
    {
      public const uint Sid = 100;   

      public bool IsOffensive; //攻防
      public UInt32 Position;  //站位
      public ActionTarget Target;//目标
      public void UnPack(MemoryStream stream)
      {   
        UnPackAuxiliary.Read(stream, out IsOffensive);
        UnPackAuxiliary.Read(stream, out Position);
        // Target is unpacked after the attacker's side and position, so the nested ActionTarget
        // bytes follow those two fields.
        Target = new ActionTarget();
        Target.UnPack(stream);
      }
    }  

    //属性变化
    public class ActionPropertyChangeP: IUnPackable
    {
      public const uint Sid = 101;   
      public ActionTarget Target;
      public ActionPropertyType Type;
      public Int32 Value;

      public void UnPack(MemoryStream stream)
      {   
        Target = new ActionTarget();
        Target.UnPack(stream);
        // Reads Target first, then the property type as a UInt32 cast to ActionPropertyType, then
        // Value; Value is an Int32, so a decrease can be sent directly as a negative number such
        // as -3.
        UInt32 tem = 0;UnPackAuxiliary.Read(stream, out tem); Type = (ActionPropertyType)tem;;UnPackAuxiliary.Read(stream, out Value);
      }
    }       

    //设置属性
    public class ActionSetPropertyP: IUnPackable
    {
      public const uint Sid = 102;   
      public ActionTarget Target;
      public ActionPropertyType Type;
      public Int32 Value;

      /// <summary>
      /// Same layout as ActionPropertyChangeP; only the Sid, 102 rather than 101, tells the two
      /// apart.
      /// </summary>
      public void UnPack(MemoryStream stream)
      {   
        Target = new ActionTarget();
        Target.UnPack(stream);
        UInt32 tem = 0;UnPackAuxiliary.Read(stream, out tem); Type = (ActionPropertyType)tem;;UnPackAuxiliary.Read(stream, out Value);
      }
    }         

    //卡牌死亡
    public class ActionDeadP: IUnPackable
    {
      public const uint Sid = 103;   

      public bool IsOffensive; //攻防
      public UInt32 Position;  //站位
      public void UnPack(MemoryStream stream)
      {   
        UnPackAuxiliary.Read(stream, out IsOffensive);
        // Only side and position are sent; the card itself is not named.
        UnPackAuxiliary.Read(stream, out Position);
      }
    }

    //复活开始
    public class ActionReviveSP: IUnPackable
    {
      public const uint Sid = 104;   
      public UInt32 CardId;      //卡牌Id
      public void UnPack(MemoryStream stream)
      {   
        // Holds just the card id and no side or position.
        UnPackAuxiliary.Read(stream, out CardId);
      }
    }

    //复活结束
    public class ActionReviveEP: IUnPackable
    {
      public const uint Sid = 105;

      /// <summary>
      /// Reads nothing; only Sid 105 marks the end of a revive.
      /// </summary>
      public void UnPack(MemoryStream stream)
      {
      }
    }       

    //返回宠物
    public class ActionBackP: IUnPackable
    {
      public const uint Sid = 106;   

      public bool IsOffensive; //攻防
      public UInt32 Position;  //站位
      public void UnPack(MemoryStream stream)
      {   
        UnPackAuxiliary.Read(stream, out IsOffensive);
        UnPackAuxiliary.Read(stream, out Position);
      }
    }      

    //移动宠物
    public class ActionMoveP: IUnPackable
    {
      public const uint Sid = 107;   

      public bool IsOffensive; //攻防
      public UInt32 CurrentPos;  //当前站位
      public UInt32 NewPos;  //新站位
      public void UnPack(MemoryStream stream)
      {   
        UnPackAuxiliary.Read(stream, out IsOffensive);
        UnPackAuxiliary.Read(stream, out CurrentPos);
        // CurrentPos is read before NewPos; reversing them would move the card the wrong way.
        UnPackAuxiliary.Read(stream, out NewPos);
      }
    }     

    //修改体力上限
    public class ActionModifyStaminaLimitP: IUnPackable
    {
      public const uint Sid = 108;   

      public bool IsOffensive; //攻防
      public UInt32 Value; 
      public void UnPack(MemoryStream stream)
      {   
        UnPackAuxiliary.Read(stream, out IsOffensive);
        // Value is unsigned here, while ActionModifyStaminaP's Value is an Int32, so the two are
        // read through different UnPackAuxiliary overloads.
        UnPackAuxiliary.Read(stream, out Value);
      }
    }

    //修改体力
    public class ActionModifyStaminaP: IUnPackable
    {
      public const uint Sid = 109;   

      public bool IsOffensive; //攻防
      public Int32 Value; 
      public void UnPack(MemoryStream stream)
      {   
        UnPackAuxiliary.Read(stream, out IsOffensive);
        // Signed Value, read through the Int32 overload.
        UnPackAuxiliary.Read(stream, out Value);
      }
    }     

    //技能牌的buff
    public class ActionBuff: IUnPackable
    {
      public bool IsOffensive;//攻防
      public UInt32 SkillId;  //技能Id
      public ActionBuffType Type;    //目标类型
      public UInt32 Position; //目标站位

      public void UnPack(MemoryStream stream)
      {   
         UnPackAuxiliary.Read(stream, out IsOffensive);
         UnPackAuxiliary.Read(stream, out SkillId);
         // Layout is side, SkillId, buff type as a UInt32 cast to ActionBuffType, then Position;
         // the three buff events read this block as their whole body.
         UInt32 tem = 0;UnPackAuxiliary.Read(stream, out tem); Type = (ActionBuffType)tem;;UnPackAuxiliary.Read(stream, out Position);
      }
    }

    //使用技能目标
    public class ActionSkillTarget: IUnPackable
    {
      public bool IsOffensive;      //攻防
      public ActionSkillType Type;  //目标类型
      public UInt32 Position;       //目标站位

      public void UnPack(MemoryStream stream)
      {   
         UnPackAuxiliary.Read(stream, out IsOffensive);
        // Type is cast from a UInt32, and Position is read right after it on the same line.
        UInt32 tem = 0;UnPackAuxiliary.Read(stream, out tem); Type = (ActionSkillType)tem;;UnPackAuxiliary.Read(stream, out Position);
      }
    }

    //使用技能
    public class ActionUseSkillP: IUnPackable
    {
      public const uint Sid = 110;   

      public bool IsOffensive; //攻防
      public UInt32 Position;  //站位
      public List<ActionSkillTarget> Targets; //目标
      public void UnPack(MemoryStream stream)
      {   
         UnPackAuxiliary.Read(stream, out IsOffensive);
         UnPackAuxiliary.Read(stream, out Position);

        // The target count comes first as a uint, then that many ActionSkillTarget blocks; a count
        // of 0 gives an empty list, and with 2 the loop unpacks two blocks of side, type and
        // Position back to back.
        uint len = 0;UnPackAuxiliary.Read(stream, out len);
         // The count is cast to int and used only as the starting capacity; Add still appends each
         // target.
         Targets = new List<ActionSkillTarget>((int)len);
        for(int i = 0 ; i < len; ++i)
        {
          var act = new ActionSkillTarget();
          act.UnPack(stream);
          Targets.Add(act);
        }
      }      
    }  

    //添加技能buff和卡牌身上
    public class ActionAddBuffP: IUnPackable
    {
      public const uint Sid = 111;   

      public ActionBuff Buff; //buff
      public void UnPack(MemoryStream stream)
      {   
        // ActionAddBuffP, ActionTriggerBuffP and ActionRmvBuffP share this body of one ActionBuff;
        // only their Sids 111, 112 and 113 differ.
        Buff = new ActionBuff();
        Buff.UnPack(stream);
      }
    }   

    //触发技能buff
    public class ActionTriggerBuffP: IUnPackable
    {
      public const uint Sid = 112;   

      public ActionBuff Buff; //buff
      public void UnPack(MemoryStream stream)
      {   
        Buff = new ActionBuff();
        Buff.UnPack(stream);
      }
    }    

    //移除技能buff和卡牌身上
    public class ActionRmvBuffP: IUnPackable
    {
      public const uint Sid = 113;   

      public ActionBuff Buff; //buff
      public void UnPack(MemoryStream stream)
      {   
        Buff = new ActionBuff();
        Buff.UnPack(stream);
      }
    }     

    //对局结束
    public class ActionMatchOverP: IUnPackable
    {
      public const uint Sid = 114;   

      public ActionMatchOverType Type; //结束类型
      public ulong WinnerId; //赢家ID id为0是平局
      public void UnPack(MemoryStream stream)
      {   
        // The end type is read as a UInt32 and cast, and WinnerId is read as a UInt64 right after
        // it on the same line.
        UInt32 tem = 0;UnPackAuxiliary.Read(stream, out tem); Type = (ActionMatchOverType)tem;;UnPackAuxiliary.Read(stream, out WinnerId);
      }
    }          
    

  }
