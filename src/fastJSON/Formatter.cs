/*
 * Re-indents a JSON string in one pass, without parsing it. Depth rises at each opening bracket
 * and falls at each closing one. Whitespace outside string literals is dropped and fresh line
 * breaks and indents are written, so input that is already indented is indented again the same
 * way.
 */
using System;
using System.Text;

namespace fastJSON
{
    static class Formatter
    {
        /// <summary>
        /// Text written once per depth level, three spaces by default; it is a public static field,
        /// so changing it affects every caller.
        /// </summary>
        public static string Indent = "   ";

        public static void AppendIndent(StringBuilder sb, int count)
        {
            for (; count > 0; --count) sb.Append(Indent);
        }

        public static string PrettyPrint(string input)
        {
            StringBuilder output = new StringBuilder();
            int depth = 0;

            int c = input.Length;
            char[] cc = input.ToCharArray();
            for (int i = 0; i < c; ++i)
            {
                char ch = cc[i];
                // Copies a string literal verbatim. A backslash makes the next character copy
                // without ending the literal, so an escaped quote stays inside. The closing quote
                // then falls through to the switch default and is appended there.
                if (ch == '"')// string start
                {
                    bool b = true;
                    while (b)
                    {
                        output.Append(ch);
                        ch = cc[++i];
                        if (ch == '\\')
                        {
                            output.Append(ch);
                            ch = cc[++i];
                        }
                        else if (ch == '"')
                            b = false;
                    }
                }
                // For example {"a":1} becomes a brace, a new line, three spaces and "a" : 1, then
                // a new line and the closing brace.
                switch (ch)
                {
                    case '{':
                    case '[':
                        output.Append(ch);
                        output.AppendLine();
                        AppendIndent(output, ++depth);
                        break;
                        
                    case '}':
                    case ']':
                        output.AppendLine();
                        AppendIndent(output, --depth);
                        output.Append(ch);
                        break;
                        
                    case ',':
                        output.Append(ch);
                        output.AppendLine();
                        AppendIndent(output, depth);
                        break;
                        
                    case ':':
                        output.Append(" : ");
                        break;
                        
                    default:
                        // Whitespace outside literals is dropped here, so the only spacing in the
                        // output is what the cases above add.
                        if (!Char.IsWhiteSpace(ch))
                            output.Append(ch);
                        break;
                }
            }

            return output.ToString();
        }
    }
}
