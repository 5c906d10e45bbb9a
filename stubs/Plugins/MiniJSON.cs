// Stand-in for the MiniJSON plug-in (Hashtable flavour), written from the game's calls: jsonDecode only.
// Objects -> Hashtable, arrays -> ArrayList, numbers -> double, strings, bools, null; bad JSON -> null.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

public class MiniJSON
{
    public static object jsonDecode(string json)
    {
        if (json == null) return null;
        try
        {
            int p = 0;
            object v = Value(json, ref p);
            Ws(json, ref p);
            return p == json.Length ? v : null;
        }
        catch (FormatException) { return null; }
    }

    static void Ws(string s, ref int p) { while (p < s.Length && char.IsWhiteSpace(s[p])) p++; }

    static void Expect(string s, ref int p, char c)
    {
        Ws(s, ref p);
        if (p >= s.Length || s[p] != c) throw new FormatException();
        p++;
    }

    static bool Next(string s, ref int p, char c)
    {
        Ws(s, ref p);
        if (p < s.Length && s[p] == c) { p++; return true; }
        return false;
    }

    static object Value(string s, ref int p)
    {
        Ws(s, ref p);
        if (p >= s.Length) throw new FormatException();
        char c = s[p];
        if (c == '{')
        {
            p++;
            Hashtable h = new Hashtable();
            if (Next(s, ref p, '}')) return h;
            do
            {
                Ws(s, ref p);
                if (p >= s.Length || s[p] != '"') throw new FormatException();
                string key = Str(s, ref p);
                Expect(s, ref p, ':');
                h[key] = Value(s, ref p);
            } while (Next(s, ref p, ','));
            Expect(s, ref p, '}');
            return h;
        }
        if (c == '[')
        {
            p++;
            ArrayList a = new ArrayList();
            if (Next(s, ref p, ']')) return a;
            do a.Add(Value(s, ref p)); while (Next(s, ref p, ','));
            Expect(s, ref p, ']');
            return a;
        }
        if (c == '"') return Str(s, ref p);
        int start = p;
        while (p < s.Length && (char.IsLetterOrDigit(s[p]) || s[p] == '-' || s[p] == '+' || s[p] == '.')) p++;
        string tok = s.Substring(start, p - start);
        if (tok == "true") return true;
        if (tok == "false") return false;
        if (tok == "null") return null;
        double d;
        if (tok.Length > 0 && double.TryParse(tok, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
        throw new FormatException();
    }

    static string Str(string s, ref int p)
    {
        StringBuilder sb = new StringBuilder();
        p++;
        while (p < s.Length)
        {
            char c = s[p++];
            if (c == '"') return sb.ToString();
            if (c != '\\') { sb.Append(c); continue; }
            if (p >= s.Length) break;
            char e = s[p++];
            if (e == 'n') sb.Append('\n');
            else if (e == 'r') sb.Append('\r');
            else if (e == 't') sb.Append('\t');
            else if (e == 'b') sb.Append('\b');
            else if (e == 'f') sb.Append('\f');
            else if (e == 'u')
            {
                int code;
                if (p + 4 > s.Length || !int.TryParse(s.Substring(p, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                    throw new FormatException();
                sb.Append((char)code);
                p += 4;
            }
            else sb.Append(e);
        }
        throw new FormatException();
    }
}
