/*
 * Holds a fixed number of strings and renders them as quoted fields; both constructors copy at
 * most size items and leave missing slots null. ToStringParams wraps each item in quotes and
 * doubles any embedded quote, so a"b becomes "a""b", while a null or empty item becomes two
 * quotes. ToString passes these with "," to ArrayEx.Concat.
 */
using System;
using System.Collections.Generic;

class QuotedList : IRecord
{
    const string NONAME = "\"\"";

    public readonly string[] Items;
    
    public QuotedList(int size, IList<string> list)
    {
        Items = new String[size];
        
        for(int i = 0; i < list.Count && i < Items.Length; i++)
        {
            Items[i] = list[i];
        }
    }

    public QuotedList(int size, params string[] s)
    {
        Items = new String[size];

        for(int i = 0; i < s.Length && i < Items.Length; i++)
        {
            Items[i] = s[i];
        }
    }

    public override string ToString()
    {
        string result = ",";
        return BosMon.Utils.ArrayEx.Concat(result, ToStringParams(), false);
    }

    IEnumerable<string> ToStringParams()
    {
        foreach (string i in Items)
        {
            if (String.IsNullOrEmpty(i))
            {
                yield return NONAME;
            }
            else
            {
                yield return "\"" + i.Replace("\"", NONAME) + "\"";
            }
            
        }
    }
}
