/*
 * Log record that adds a caption and an exception to NumberPair's time and type. ToStringList
 * appends the caption and then the exception's ToString() text after the base fields.
 */
using System;
using System.Collections.Generic;

internal sealed class ErrorLogEntry : NumberPair
{
    public readonly string Caption;

    public readonly Exception Error;

    public ErrorLogEntry(long time, int type, string caption, Exception error)
        : base(time, type)
    {
        Caption = caption;
        Error = error;
    }

    public override List<string> ToStringList()
    {
        List<string> list = base.ToStringList();
        list.Add(Caption);
        list.Add(Error.ToString());
        return list;
    }
}
