/*
 * Message-set identifiers as bit flags, one power of two each from 1 to 32768. Several sets can be
 * combined with | and tested with & or HasFlag. Each new set needs the next unused power of two.
 */
using System;
using NetWorkMsg;

namespace NetMsg
{
    [Flags]
    public enum MsgSetEnum {
        CardAction     = 1,
        Task           = 2,
        Food           = 4,
        Hatch          = 8,
        Player         = 16,
        Music          = 32,
        Wallpaper      = 64,
        ParallelWorld  = 128,
        Card           = 256,
        Chat           = 512,
        Phone          = 1024,
        Dragon         = 2048,
        Equip          = 4096,
        Map            = 8192,
        App            = 16384,
        Gate           = 32768,
    }
}
