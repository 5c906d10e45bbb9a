// Stand-in for the MiniJSON plug-in (Hashtable flavour), written from the game's calls: jsonDecode only.
// Objects -> Hashtable, arrays -> ArrayList, numbers -> double, strings, bools, null; bad JSON -> null.
using System;
using System.Collections;
using System.Globalization;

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
                string key = SimpleJSON.JSONNode.ParseString(s, ref p);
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
        if (c == '"') return SimpleJSON.JSONNode.ParseString(s, ref p);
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
}
