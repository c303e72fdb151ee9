/*
 * Row for a player's latest chat in one conversation. TypeId encodes the chat type and the partner
 * or room Id as "type_id". The constructor sets PlayerId to the current player and Content to
 * empty.
 */
using System;
using Logics.Players;
using UI.Chats;
using UnityEngine;

namespace DataBases.Defines {
    public class LastChatInfo {
        public long PlayerId;
        public string TypeId;
        public string Name;
        public int Head;
        public string Content;
        public long Time;

        public LastChatInfo() {
            PlayerId = Player.Instance.PlayerId;
            Content = String.Empty;
        }

        public static string MakeTypeId(ChatType type, long id) {
            // The type is written as its integer value, so a type of 1 and an Id of 42 give
            // "1_42".
            return $"{(int) type}_{id}";
        }

        public (ChatType, long) GetTypeId() {
            // Reverses MakeTypeId. A TypeId not in "int_long" form makes the parse throw.
            var typeAndId = TypeId.Split(new[] {'_'});
            return ((ChatType) int.Parse(typeAndId[0]), long.Parse(typeAndId[1]));
        }
    }
}
