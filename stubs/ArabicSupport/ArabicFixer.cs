// Stands in for the ArabicSupport library (not available from a package registry), written from the
// game's callers: shapes Arabic (and Persian) letters into their presentation forms and orders a
// line for left-to-right display, as the game's Unity text components cannot do it themselves.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace ArabicSupport
{
    public static class ArabicFixer
    {
        const char Lam = '\u0644', Tatweel = '\u0640';

        // Letter -> its forms: isolated, final, initial, medial (right-joining letters have only the
        // first two, hamza only the isolated one).
        static readonly Dictionary<char, char[]> Forms = BuildForms();

        // Alef after lam -> isolated lam-alef ligature (the final form is the next code point).
        static readonly Dictionary<char, char> LamAlef = new Dictionary<char, char>
        {
            { '\u0622', '\uFEF5' }, { '\u0623', '\uFEF7' }, { '\u0625', '\uFEF9' }, { '\u0627', '\uFEFB' }
        };

        static Dictionary<char, char[]> BuildForms()
        {
            var forms = new Dictionary<char, char[]>();
            int[,] table =
            {
                { 0x0621, 0xFE80, 1 }, { 0x0622, 0xFE81, 2 }, { 0x0623, 0xFE83, 2 }, { 0x0624, 0xFE85, 2 },
                { 0x0625, 0xFE87, 2 }, { 0x0626, 0xFE89, 4 }, { 0x0627, 0xFE8D, 2 }, { 0x0628, 0xFE8F, 4 },
                { 0x0629, 0xFE93, 2 }, { 0x062A, 0xFE95, 4 }, { 0x062B, 0xFE99, 4 }, { 0x062C, 0xFE9D, 4 },
                { 0x062D, 0xFEA1, 4 }, { 0x062E, 0xFEA5, 4 }, { 0x062F, 0xFEA9, 2 }, { 0x0630, 0xFEAB, 2 },
                { 0x0631, 0xFEAD, 2 }, { 0x0632, 0xFEAF, 2 }, { 0x0633, 0xFEB1, 4 }, { 0x0634, 0xFEB5, 4 },
                { 0x0635, 0xFEB9, 4 }, { 0x0636, 0xFEBD, 4 }, { 0x0637, 0xFEC1, 4 }, { 0x0638, 0xFEC5, 4 },
                { 0x0639, 0xFEC9, 4 }, { 0x063A, 0xFECD, 4 }, { 0x0641, 0xFED1, 4 }, { 0x0642, 0xFED5, 4 },
                { 0x0643, 0xFED9, 4 }, { 0x0644, 0xFEDD, 4 }, { 0x0645, 0xFEE1, 4 }, { 0x0646, 0xFEE5, 4 },
                { 0x0647, 0xFEE9, 4 }, { 0x0648, 0xFEED, 2 }, { 0x064A, 0xFEF1, 4 },
                // Persian: peh, tcheh, jeh, keheh, gaf, farsi yeh
                { 0x067E, 0xFB56, 4 }, { 0x0686, 0xFB7A, 4 }, { 0x0698, 0xFB8A, 2 }, { 0x06A9, 0xFB8E, 4 },
                { 0x06AF, 0xFB92, 4 }, { 0x06CC, 0xFBFC, 4 }
            };
            for (int i = 0; i < table.GetLength(0); i++)
            {
                forms[(char)table[i, 0]] = Enumerable.Range(table[i, 1], table[i, 2]).Select(c => (char)c).ToArray();
            }
            // Alef maksura joins on both sides; its initial and medial forms lie in Forms-A.
            forms['\u0649'] = new[] { '\uFEEF', '\uFEF0', '\uFBE8', '\uFBE9' };
            return forms;
        }

        public static string Fix(string str)
        {
            return Fix(str, false, false);
        }

        /// <summary>Shapes and orders each line of the text on its own.</summary>
        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
        {
            string[] lines = str.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                bool cr = lines[i].EndsWith("\r");
                string line = cr ? lines[i].Substring(0, lines[i].Length - 1) : lines[i];
                lines[i] = FixLine(line, showTashkeel, useHinduNumbers) + (cr ? "\r" : "");
            }
            return string.Join("\n", lines);
        }

        static string FixLine(string line, bool showTashkeel, bool useHinduNumbers)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in line)
            {
                if (IsTashkeel(c) && !showTashkeel)
                {
                    continue;
                }
                sb.Append(useHinduNumbers && c >= '0' && c <= '9' ? (char)('\u0660' + c - '0') : c);
            }
            string text = sb.ToString();
            if (!text.Any(IsRtl))
            {
                return text;
            }
            return Reorder(Shape(text));
        }

        static string Shape(string text)
        {
            StringBuilder shaped = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char[] forms;
                if (!Forms.TryGetValue(text[i], out forms))
                {
                    shaped.Append(text[i]);
                    continue;
                }
                int prev = Neighbour(text, i, -1), next = Neighbour(text, i, 1);
                bool joinsPrev = forms.Length > 1 && prev >= 0 && JoinsBoth(text[prev]);
                char ligature;
                if (text[i] == Lam && next >= 0 && LamAlef.TryGetValue(text[next], out ligature))
                {
                    shaped.Append(joinsPrev ? (char)(ligature + 1) : ligature);
                    shaped.Append(text, i + 1, next - i - 1);   // tashkeel between lam and alef
                    i = next;
                    continue;
                }
                bool joinsNext = forms.Length == 4 && next >= 0 && (text[next] == Tatweel || (Forms.ContainsKey(text[next]) && Forms[text[next]].Length > 1));
                shaped.Append(forms[joinsPrev ? (joinsNext ? 3 : 1) : (joinsNext ? 2 : 0)]);
            }
            return shaped.ToString();
        }

        /// <summary>Index of the nearest character before (step -1) or after (1), skipping tashkeel.</summary>
        static int Neighbour(string text, int i, int step)
        {
            for (i += step; i >= 0 && i < text.Length; i += step)
            {
                if (!IsTashkeel(text[i]))
                {
                    return i;
                }
            }
            return -1;
        }

        static bool JoinsBoth(char c)
        {
            return c == Tatweel || (Forms.ContainsKey(c) && Forms[c].Length == 4);
        }

        /// <summary>
        /// Reverses the line for left-to-right display; runs of Latin letters and digits (with the
        /// spaces and signs between them) keep their order, a letter keeps its marks after it.
        /// </summary>
        static string Reorder(string s)
        {
            bool[] inRun = new bool[s.Length];
            for (int i = 0; i < s.Length; i++)
            {
                if (!IsLtr(s[i]))
                {
                    continue;
                }
                int last = i;
                for (int k = i + 1; k < s.Length && !IsRtl(s[k]); k++)
                {
                    if (IsLtr(s[k]))
                    {
                        last = k;
                    }
                }
                for (int k = i; k <= last; k++)
                {
                    inRun[k] = true;
                }
                i = last;
            }

            StringBuilder result = new StringBuilder();
            for (int i = s.Length - 1; i >= 0; )
            {
                int start = i;
                if (inRun[i])
                {
                    while (start > 0 && inRun[start - 1])
                    {
                        start--;
                    }
                    result.Append(s, start, i - start + 1);
                }
                else
                {
                    while (start > 0 && CharUnicodeInfo.GetUnicodeCategory(s[start]) == UnicodeCategory.NonSpacingMark)
                    {
                        start--;
                    }
                    result.Append(Mirror(s[start])).Append(s, start + 1, i - start);
                }
                i = start - 1;
            }
            return result.ToString();
        }

        static char Mirror(char c)
        {
            int k = "()[]{}<>".IndexOf(c);
            return k < 0 ? c : ")(][}{><"[k];
        }

        static bool IsTashkeel(char c)
        {
            return c >= '\u064B' && c <= '\u0652';
        }

        static bool IsRtl(char c)
        {
            return ((c >= '\u0600' && c <= '\u06FF') || (c >= '\uFB50' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFC'))
                && !char.IsDigit(c) && !IsTashkeel(c);
        }

        static bool IsLtr(char c)
        {
            return char.IsDigit(c) || (char.IsLetter(c) && !IsRtl(c));
        }
    }
}
