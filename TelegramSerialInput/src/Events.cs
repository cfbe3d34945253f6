/*
 * Event-argument carriers that each hold read-only values fixed at construction: a text, a title,
 * or a command outcome with an optional context.
 */
using System;
using BosMon.Exceptions;

internal sealed class NameEventArgs : EventArgs{
    public readonly String Text;

    public NameEventArgs(String text){
        this.Text = text;
    }
}

internal sealed class ResultEventArgs : EventArgs{
    public readonly RadioController.CommandType Outcome;
    public readonly RecordBase2 Context;

    /// <summary>
    /// Context stays null here. The other constructor rejects null, so a null Context means this
    /// overload was used.
    /// </summary>
    public ResultEventArgs(RadioController.CommandType outcome){
        this.Outcome = outcome;
        this.Context = null;
    }

    public ResultEventArgs(RadioController.CommandType outcome, RecordBase2 context){
        if(context == null){
            throw new BosMonArgumentNullException();
        }
        this.Outcome = outcome;
        this.Context = context;
    }
}

internal sealed class TitleEventArgs : EventArgs{
    public readonly String Title;

    public TitleEventArgs(String title){
        this.Title = title;
    }
}
