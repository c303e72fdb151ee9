/*
 * Holds the player's card state and sends card, deck-group and match actions to the server through
 * Gate. The state is filled only when a GetCardInfoP reply reaches Dispatch. Until then,
 * CheckSynchronized requests it. Deck groups are fetched one index at a time and cached. Most
 * actions are sent without waiting, while fetching a group, placing a card and the tutorial
 * upgrade await replies.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Logics.Gates;
using NetMsg;
using NetWorkMsg;

namespace Logics.Players
{
    /// <summary>
    /// 卡片
    /// </summary>
    public class Card : IServerModule
    {
        public List<int> Deck { get; private set; }
        public List<int> Illustrated { get; private set; }

        public int CompletedTutorial;
        /// <summary>
        /// One slot per group, sized by GroupNum. A slot stays null until GetCardGroupInfo fetches
        /// that index.
        /// </summary>
        private List<int>[] _cardGroup;
        public int GroupNum { get; private set; }

        public TutorialProgress TutorialProgress;
        public int SelectedGroupIndex;

        private bool _isInited;

        public Card()
        {
            _isInited = false;
        }

        public async Task<List<int>> GetCardGroupInfo(int index)
        {
            // Dispatch must already have created _cardGroup, and index must be between 0 and
            // GroupNum-1, or this line throws.
            if (_cardGroup[index] == null)
            {
                var packet = (GetBrandGroupP)await Gate.SendAsync(new GetBrandGroupQ()
                {
                    Index = (uint)index
                }, true);
                _cardGroup[index] = new List<uint>(packet.CardIds).ConvertAll(x => (int)x);
            }
            // The cached list is returned by reference, so a caller's edits change what
            // SetCardGroupInfo later sends.
            return _cardGroup[index];
        }

        public async Task<List<int>> GetSelectedCardGroup()
        {
            return await GetCardGroupInfo(SelectedGroupIndex);
        }

        // 设置玩家牌组信息
        public void SetCardGroupInfo(int index)
        {
            // Sends the cached list for this index, so that group must have been fetched through
            // GetCardGroupInfo first.
            Gate.Send(new SetBrandGroupQ
            {
                CardIds = _cardGroup[index].ConvertAll(x => (uint)x),
                Index = (uint)index
            });
        }

        public void SignMatch()
        {
            // Signs up with whichever group SelectedGroupIndex points at.
            Gate.Send(new SignMatchQ()
            {
                Index = (uint)SelectedGroupIndex
            });
        }

        public void CancelMatch()
        {
            Gate.Send(new CancelMatchSignQ());
        }

        public void ClientOpEnd()
        {
            Gate.Send(new ClientOpEndQ());
        }

        public void PickEnd(int[] picks, List<int> deck)
        {
            var send = new List<uint>(picks.Length);
            for (int i = 0; i < picks.Length; i++)
            {
                send.Add((uint)picks[i]);
            }

            // The int values are cast to uint, so -1 would be sent as 4294967295.
            Gate.Send(new PickUpQ { Picks = send, Deck = deck.ConvertAll(x => (uint)x) });
        }

        public void EndFightTurn()
        {
            Gate.Send(new EndFightTurnQ());
        }

        public async Task<PutOnP> PutOn(int pos, int cardId)
        {
            return (PutOnP)await Gate.SendAsync(new PutOnQ { Pos = (uint)pos, CardId = (uint)cardId }, false);
        }

        public void Surrender()
        {
            Gate.Send(new SurrenderQ());
        }

        public void SendEmoji(int index)
        {
            Gate.Send(new SendEmojiQ() { Index = (uint)index });
        }

        public void UseSkill(int pos, UseSKillTime useTime, List<int> args)
        {
            List<uint> convert = new List<uint>(args.Count);
            for (int i = 0; i < args.Count; i++)
            {
                convert.Add((uint)args[i]);
            }

            Gate.Send(new UseSkillQ { Pos = (uint)pos, UseTime = useTime, Args = convert});
        }

        public async void UpgradeCardTutoAsync(int cardId = 0)
        {
            // Callers cannot await this method. The tutorial step and the new cards are applied
            // only after the reply arrives.
            UpgradeCardProgressP result = (UpgradeCardProgressP)await Gate.SendAsync(new UpgradeCardProgressQ { Pick = (uint)cardId}, true);
            // Increments the enum's underlying value by one step.
            TutorialProgress++;
            Deck.AddRange(result.CardIds.ConvertAll(x => (int)x));
        }

        public void Dispatch(CardEnum tag, IUnPackable msg)
        {
            switch (tag)
            {
                case CardEnum.GetCardInfoP:
                    {
                        var packet = (GetCardInfoP)msg;
                        Deck = new List<int>();
                        foreach (var i in packet.Deck)
                        {
                            Deck.Add((int)i);
                        }

                        Illustrated = new List<int>();
                        foreach (var i in packet.Illustrated)
                        {
                            Illustrated.Add((int)i);
                        }

                        GroupNum = (int)packet.GroupNum;
                        // A new array discards every cached group, so a later GetCardInfoP forces
                        // each group to be fetched again.
                        _cardGroup = new List<int>[GroupNum];
                        TutorialProgress = packet.Progress;
                        _isInited = true;
                    }
                    break;
            }
        }

        public void DayRefresh()
        {
        }

        public async Task CheckSynchronized()
        {
            // The reply is not read here. _isInited becomes true only in Dispatch, so this request
            // repeats until that happens.
            if (!_isInited)
            {
                await Gate.SendAsync(new GetCardInfoQ(), true);
            }
        }
    }
}
