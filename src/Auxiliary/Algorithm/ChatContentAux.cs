/*
 * Splits a chat message string into typed segments. Parse walks the string once and collects
 * characters in one shared StringBuilder. A newline or a tag flushes the pending text through
 * ReturnNew, which yields a segment only when the builder is non-empty and then clears it. A slash
 * starts an escape: "//" is a literal slash, and "/URL", "/VOL" or "/PRL" opens a URL, Voice or
 * Picture segment. That segment's content runs to the next slash or to the end of the string.
 * Parse is a lazy iterator, so parsing and any error logging happen only while the result is
 * enumerated.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Logics;

namespace Auxiliary.Algorithm {
    public class ChatContentAux {
        
        public enum ContextType {
            Text,
            Voice,
            URL,
            Picture,
        }

        /// <summary>
        /// One parsed segment: its kind and its text, with the tag and delimiter slashes removed.
        /// </summary>
        public class ContextInfo {
            public ContextType Type;
            public string Context;
        }

        /// <summary>
        /// Example: "hi/URLa.com/ ok" yields Text "hi", URL "a.com" and Text " ok". Newlines end a
        /// segment and are not kept, and consecutive newlines produce no empty segment.
        /// </summary>
        public static IEnumerable<ContextInfo> Parse(string str) {
            var build = new StringBuilder(str.Length);
            
            var type = ContextType.Text;
            for (int i = 0; i < str.Length; ++i)
            {
                var c = str[i];
                switch (c)
                {
                    case '\n':
                        foreach (var info in ReturnNew(type, build)) yield return info;
                        type = ContextType.Text;
                        break;
                    case '/':
                        // Looks at the character after '/'. A '/' as the very last character keeps
                        // only the '/'.
                        ++i;
                        if (i >= str.Length)
                        {
                            build.Append('/');
                            break;
                        }
                        c = str[i];
                        switch (c)
                        {
                            case '/':
                            {
                                build.Append(c);
                            }
                                break;
                            case 'U':
                            {
                                // On a match, CheckTag leaves i on the tag's last letter, so
                                // ExtractContext starts reading just after it. On a mismatch the
                                // message is logged and nothing is yielded for the tag. The
                                // letters after it are then read as plain text.
                                if (!CheckTag(str, ref i, "RL"))
                                {
                                    foreach (var info in ParseError(str)) yield return info;
                                    break;
                                }
                                // Flushes the text gathered before the tag as its own segment, so
                                // it does not merge with the tagged content.
                                foreach (var info in ReturnNew(type, build)) yield return info;
                                type = ContextType.URL;
                                ExtractContext(str, ref i, build);
                                foreach (var info in ReturnNew(type, build)) yield return info;
                                type = ContextType.Text;
                            }
                                break;
                            case 'V':
                            {
                                if (!CheckTag(str, ref i, "OL"))
                                {
                                    foreach (var info in ParseError(str)) yield return info;
                                    break;
                                }
                                foreach (var info in ReturnNew(type, build)) yield return info;
                                type = ContextType.Voice;
                                ExtractContext(str, ref i, build);
                                foreach (var info in ReturnNew(type, build)) yield return info;
                                type = ContextType.Text;
                            }
                                break;
                            case 'P':
                            {
                                if (!CheckTag(str, ref i, "RL"))
                                {
                                    foreach (var info in ParseError(str)) yield return info;
                                    break;
                                }
                                foreach (var info in ReturnNew(type, build)) yield return info;
                                type = ContextType.Picture;
                                ExtractContext(str, ref i, build);
                                foreach (var info in ReturnNew(type, build)) yield return info;
                                type = ContextType.Text;
                            }
                                break;
                            default:
                            {
                                build.Append('/');
                            }
                                break;
                        }
                        break;
                    default:
                        build.Append(c);
                        break;
                }
            }
            
            foreach (var info in ReturnNew(type, build)) yield return info;
        }
        
        /// <summary>
        /// Compares the characters right after start with toCheck. On success it moves start
        /// forward by toCheck.Length, onto the tag's last letter.
        /// </summary>
        private static bool CheckTag(string str, ref int start, string toCheck)
        {
            for (int i = start + 1,j = 0; i < str.Length && j < toCheck.Length; ++i,++j)
            {
                if (str[i] != toCheck[j])
                    return false;
            }
            start += toCheck.Length;
            return true;
        }

        /// <summary>
        /// Logs the whole message and yields no segment. Because it is an iterator, the logging
        /// runs only when it is enumerated, which Parse does with foreach.
        /// </summary>
        private static IEnumerable<ContextInfo> ParseError(string str)
        {
            Logic.Instance.Logger.LogError("非法的聊天信息", str);
            yield break;
        }

        /// <summary>
        /// Yields the pending text as one segment of the given type, then clears the builder once
        /// the consumer moves on. Parse's foreach makes sure the clear runs before more characters
        /// are appended. An empty builder yields nothing, so no segment is ever empty.
        /// </summary>
        private static IEnumerable<ContextInfo> ReturnNew(ContextType type, StringBuilder build)
        {
            if (build.Length > 0)
            {
                yield return new ContextInfo{Type = type,Context = build.ToString()};
                build.Length = 0;
            }
        }

        /// <summary>
        /// Starts one past i and copies characters until a slash. It leaves i on that slash, so the
        /// caller's loop steps past it. With no closing slash it copies to the end of the string.
        /// </summary>
        private static void ExtractContext(string str,ref int i,StringBuilder build) {
            ++i;
            for (char c; i < str.Length; ++i) {
                c = str[i];
                if (c == '/')
                    break;
                build.Append(c);
            }
        }
    }
}
