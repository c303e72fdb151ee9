/*
 * Holds a contact's name, player id, head index and online flag. It can be built from a
 * ContactInfo message, which carries its own online flag, or from a PlayerSummary.
 */
using NetMsg;
using StringMsg;
using UnityEngine;
using NetWorkMsg;
using Logics.Gates;

namespace Logics.Players
{
    public class ContactInfos
    {
        public string Name;
        public long PlayerId;
        public int HeadIndex;
        public bool IsOnline;

        public ContactInfos()
        {
        }

        public ContactInfos(ContactInfo info)
        {
            Name = info.Name;
            PlayerId = (long)info.PlayerId;
            HeadIndex = (int)info.HeadIndex;
            IsOnline = info.IsOnline;
        }

        /// <summary>
        /// IsOnline is not read from the summary, so every contact built this way counts as online.
        /// </summary>
        public ContactInfos(PlayerSummary info)
        {
            Name = info.Name;
            PlayerId = (long)info.PlayerId;
            HeadIndex = (int)info.HeadIndex;
            IsOnline = true;
        }
    }
}
