/*
 * Converts bytes or UTF-8 text to and from the URL-safe Base64 alphabet. Encode replaces + and /
 * with - and _ and strips the = padding. Decode reverses the swap and restores the padding from
 * the length mod 4. A remainder of 1 cannot come from Base64, so it throws.
 */
using System;
using System.Text;

namespace Auxiliary.Algorithm {
    public static class UrlSafeBase64 {

        public static string Encode(byte[] arg) {
            return Convert.ToBase64String(arg).Split('=')[0].Replace('+', '-').Replace('/', '_');
        }

        public static string Encode(string arg) {
            return Encode(Encoding.UTF8.GetBytes(arg));
        }
        
        public static byte[] Decode(string arg) {
            var s = arg;
            s = s.Replace('-', '+');
            s = s.Replace('_', '/');
            switch (s.Length % 4) {
                case 0: break;
                case 2: s += "=="; break;
                case 3: s += "=";  break;
                default: throw new Exception("Illegal base64url string!");
            }
            return Convert.FromBase64String(s);
        }
        
        public static string Decode2Str(string arg) {
            var bytes = Decode(arg);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
