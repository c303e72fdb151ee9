/*
 * Chat configuration data: ChatContentCfg maps NPC ids to NpcChatContent, whose ChatContent
 * entries are addressed by one-based ids.
 */
using System.Collections.Generic;
using Auxiliary.Attribute;
using Config.Untils;
using UnityEngine;

public class ContentInfo
{
    public ContentType Type;
    public string Info;
}

public class ChatContent
{
    public ContentInfo[] Infos;
    public int OfflineTime;
    public int OfflineTimeAfterChose;
    public string Left;
    public string Right;
}

public class NpcChatContent
{
    public int NpcId;
    public ChatContent[] Content;

    public ChatContent this[uint id]
    {
        get { return Content[id - 1]; }
    }

    public bool IsValidId(uint id)
    {
        // An id is valid only when it lies in 1..Content.Length and its entry has a non-empty
        // Left. The range test runs first, so the indexer never sees an out-of-range id.
        return id > 0 && (id <= Content.Length) && this[id].Left != "";
    }
}

public class ChatContentCfg
{
    public Dictionary<int, NpcChatContent> Dict;

    public NpcChatContent this[int index]
    {
        // A missing NPC id throws KeyNotFoundException, as with any Dictionary indexer.
        get { return Dict[index]; }
    }
}
