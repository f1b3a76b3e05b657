/*
 * Loads a text asset from Resources and splits it into rows of string fields in one pass with a
 * small character state machine. Parse is static and keeps nothing between calls: the quote flag,
 * the field-start flag and the row and field being built live only inside one call. Quoted fields
 * may hold commas, line breaks and doubled quotes. A missing asset gives null rather than an empty
 * list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class CSVFileHelper
{
    public static List<List<string>> Parse(string path, bool utf8=false)
    {
        var data = (TextAsset)Resources.Load(path);
        if (data == null)
        {
            return null;
        }

        string str;
        if (utf8)
        {
            str = System.Text.Encoding.UTF8.GetString(data.bytes);
        }
        else
        {
            str = System.Text.Encoding.Default.GetString(data.bytes);
        }
        if (str == null)
        {
            return null;
        }

        List<List<string>> ret = new List<List<string>>();
        List<string> line = new List<string>();
        string field = string.Empty;
        bool quote = false;
        bool start = true;

        for (int i = 0; i < str.Length; i++)
        {
            char current = str[i];
            if (quote)
            {
                if (current == '"')
                {
                    // A doubled quote inside quotes yields one literal quote and skips the second;
                    // a single quote ends quoted mode.
                    if (i < str.Length - 1 && str[i + 1] == '"')
                    {
                        field += '"';
                        i++;
                    }
                    else
                    {
                        quote = false;
                    }
                }
                else
                {
                    field += current;
                }
            }
            else
            {
                switch (current)
                {
                case ',':
                    line.Add(field);
                    field = string.Empty;
                    start = true;
                    break;
                case '"':
                    // A quote opens quoted mode only at the start of a field; elsewhere, as in
                    // ab"c, it stays a literal character.
                    if (start)
                    {
                        quote = true;
                    }
                    else
                    {
                        field += current;
                    }
                    break;
                case '\n':
                case '\r':
                    if (field.Length > 0 || start)
                    {
                        line.Add(field);
                        field = string.Empty;
                    }
                    ret.Add(line);
                    line = new List<string>();
                    start = true;
                    // A \r followed by \n counts as one line break; a blank line still adds a row
                    // with one empty field, because start is true there.
                    if (i < str.Length - 1 && str[i + 1] == '\n')
                        i++;
                    break;
                default:
                    start = false;
                    field += current;
                    break;
                }
            }
        }

        // Closes the last row when the text has no trailing line break: "a,b\r\nc" gives
        // [[a,b],[c]] and "a," gives [[a,""]].
        if (field.Length > 0 || (start && line.Count > 0))
        {
            line.Add(field);
        }
        if (line.Count > 0)
        {
            ret.Add(line);
        }

        return ret;
    }
}
