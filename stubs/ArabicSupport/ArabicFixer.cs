// Stands in for the ArabicSupport library: shapes Arabic letters and orders each line for left-to-right display.
using System.Collections.Generic;
using System.Text;

namespace ArabicSupport
{
    /// <summary>
    /// Fix splits text at newlines and fixes each line on its own. Digits may become Arabic-Indic,
    /// and a line with no Arabic character comes back otherwise unchanged. Lam followed by alef
    /// becomes one ligature, each letter takes the form its neighbours call for, and the line is
    /// reversed while runs of Latin letters and digits keep their order.
    /// </summary>
    public class ArabicFixer
    {
        // Presentation forms of each letter U+0621..U+064A: 4 dual-joining, 2 right-joining, 1 non-joining, 0 none, T tatweel.
        const string Kinds = "12222424244444222244444444" + "00000T" + "4444444224";
        static readonly int[] First = new int[Kinds.Length];

        static ArabicFixer()
        {
            int next = 0xFE80;
            for (int i = 0; i < Kinds.Length; i++)
            {
                First[i] = next;
                if (Kinds[i] != 'T')
                    next += Kinds[i] - '0';
            }
        }

        public static string Fix(string text)
        {
            return Fix(text, true, true);
        }

        public static string Fix(string text, bool showTashkeel, bool useHinduNumbers)
        {
            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
                lines[i] = FixLine(lines[i], showTashkeel, useHinduNumbers);
            return string.Join("\n", lines);
        }

        // Number of forms a character takes: 4 joins both sides, 2 joins the previous letter only.
        static int Kind(char c)
        {
            if (c >= '\u0621' && c <= '\u064A')
                return Kinds[c - 0x621] == 'T' ? 4 : Kinds[c - 0x621] - '0';
            return c >= '\uFEF5' && c <= '\uFEFC' ? 2 : 0;
        }

        static int LamAlef(char c)
        {
            switch (c)
            {
                case '\u0622': return 0xFEF5;
                case '\u0623': return 0xFEF7;
                case '\u0625': return 0xFEF9;
                case '\u0627': return 0xFEFB;
                default: return 0;
            }
        }

        static bool Ltr(char c)
        {
            return (c < '\u0250' && char.IsLetterOrDigit(c)) || (c >= '\u0660' && c <= '\u0669');
        }

        static string FixLine(string line, bool showTashkeel, bool useHinduNumbers)
        {
            if (useHinduNumbers)
                for (char d = '0'; d <= '9'; d++)
                    line = line.Replace(d, (char)(d - '0' + 0x660));
            bool arabic = false;
            foreach (char c in line)
                arabic |= Kind(c) > 0;
            if (!arabic)
                return line;
            var chars = new List<char>();
            var marks = new List<string>();
            foreach (char c in line)
            {
                if (c >= '\u064B' && c <= '\u0652')
                {
                    if (!showTashkeel)
                        continue;
                    if (chars.Count > 0)
                    {
                        marks[marks.Count - 1] += c;
                        continue;
                    }
                }
                if (chars.Count > 0 && chars[chars.Count - 1] == '\u0644' && LamAlef(c) != 0)
                {
                    chars[chars.Count - 1] = (char)LamAlef(c);
                    continue;
                }
                chars.Add(c);
                marks.Add("");
            }
            var shaped = new char[chars.Count];
            for (int i = 0; i < chars.Count; i++)
            {
                char c = chars[i];
                bool before = Kind(c) >= 2 && i > 0 && Kind(chars[i - 1]) == 4;
                bool after = Kind(c) == 4 && i + 1 < chars.Count && Kind(chars[i + 1]) >= 2;
                int form = after ? (before ? 3 : 2) : (before ? 1 : 0);
                if (c == '\u0640' || Kind(c) == 0)
                    shaped[i] = c;
                else if (c >= '\uFEF5')
                    shaped[i] = (char)(c + form);
                else
                    shaped[i] = (char)(First[c - 0x621] + form);
            }
            var sb = new StringBuilder();
            for (int i = chars.Count - 1; i >= 0; )
            {
                int j = i;
                while (j > 0 && Ltr(chars[i]) && Ltr(chars[j - 1]))
                    j--;
                for (int k = j; k <= i; k++)
                    sb.Append(shaped[k]).Append(marks[k]);
                i = j - 1;
            }
            return sb.ToString();
        }
    }
}
