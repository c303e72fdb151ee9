/*
 * Estimates the wrapped size of a string in a font. It walks the characters and adds each glyph's
 * advance to the current line. A new line starts at '\n' or when the next advance would reach the
 * limit, and the widest line and tallest glyph are recorded.
 */
using UnityEngine;

namespace Auxiliary.Utils
{
    public class TextHelper
    {
        /// <summary>
        /// maxWidth is only ever raised, so the caller's incoming value acts as a minimum.
        /// </summary>
        public static void CalculateSize(Font font, int fontSize, FontStyle style, string info, float limitWidth, float reserveWidth, ref float maxWidth, ref float height)
        {
            int line = 1;
            int curLength = 0;
            float lineHeight = 0.0f;

            // Example: limit 300, reserve 20 and font size 24 leave 256 for glyphs.
            limitWidth -= reserveWidth + fontSize;
            // Characters must be in the font texture before GetCharacterInfo returns metrics for
            // them.
            font.RequestCharactersInTexture(info, fontSize, style);

            for (int i = 0; i < info.Length; ++i)
            {
                if (info[i] == '\n')
                {
                    ++line;
                    maxWidth = maxWidth > curLength ? maxWidth : curLength;
                    curLength = 0;
                }
                else
                {
                    CharacterInfo textInfo;
                    font.GetCharacterInfo(info[i], out textInfo, fontSize, style);
                    lineHeight = lineHeight > textInfo.glyphHeight ? lineHeight : textInfo.glyphHeight;

                    if ((curLength + textInfo.advance) < limitWidth)
                    {
                        curLength += textInfo.advance;
                    }
                    else
                    {
                        ++line;
                        maxWidth = maxWidth > curLength ? maxWidth : curLength;
                        curLength = textInfo.advance;
                    }
                }
            }

            if (curLength != 0)
            {
                ++line;
                maxWidth = maxWidth > curLength ? maxWidth : curLength;
            }

            height = ((line - 1) * (lineHeight + font.lineHeight)) + lineHeight;
        }
    }
}
