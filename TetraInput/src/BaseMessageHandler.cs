/*
 * Drives a line-by-line parse of a multi-line AT response as a small state machine. Submit routes
 * each incoming line by the faulted and pending flags, and subclasses supply the query command and
 * ParseText. A line that matches the query command sets pending, and its remainder is parsed.
 * Later lines go to ParseText until an empty line ends the exchange. ParseText is expected to
 * return through FinishWith, Succeed, FailMessage or RejectMessage, which share the status field.
 */
using BosMon;
using BosMon.Exceptions;
using BosMon.Log;
using System;
using TetraInput.Models;

abstract class BaseMessageHandler : AtResponseBase, IDeviceRequest, IATBase
{
    bool pending;
    bool faulted;

    public abstract string GetResponsePrefix();

    protected abstract OperationStatus ParseText(string text);

    protected abstract string GetQueryCommand();



    /// <summary>
    /// Stays Begin while the exchange is open. Succeed and FailMessage move it to Success or Fail,
    /// and their guards then throw on any further terminal call.
    /// </summary>
    OperationStatus status = OperationStatus.Begin;

    protected BaseMessageHandler()
    {
    }

    public OperationStatus GetResult()
    {
        return status;
    }

    private void SetStatus(OperationStatus value)
    {
        status = value;
    }

    protected bool IsPending()
    {
        return (pending != false);
    }

    private void SetPending(bool value)
    {
        pending = value;
    }

    protected bool IsFaulted()
    {
        return (faulted != false);
    }

    protected void SetFaulted(bool value)
    {
        faulted = value;
    }

    public void SetBeginTimestamp(long ticks)
    {
        SetBeginTicks(ticks);
    }

    public virtual OperationStatus Submit(string text)
    {
        OperationStatus result;

        try
        {
            // The first submitted line stamps the start time, unless SetBeginTimestamp already set
            // one.
            if (UtcTimestampBegin == 0)
            {
                MarkBeginNow();
            }

            // A faulted handler ignores content and only waits for the closing empty line, which
            // turns the result into Fail.
            if (IsFaulted())
            {
                if (AtResponseBase.IsEmpty(text))
                {
                    return FailMessage();
                }
                else
                {
                    return GetResult();
                }
            }

            if (IsPending())
            {
                if (AtResponseBase.IsEmpty(text))
                {
                    return Succeed();
                }
                else
                {
                    return ParseText(text);
                }
            }

            string remainder;

            // Example: once the query line is matched, ParseText returns FinishWith(false) and
            // status stays Begin; a following empty line then reaches Succeed.
            if (AtResponseBase.TryStripPrefix(text, GetQueryCommand(), out remainder))
            {
                SetPending(true);
                return ParseText(remainder);
            }

            return RejectMessage();
        }
        catch (Exception e)
        {
            // Any exception, including the guards' BosMonIllegalStateException, marks the handler
            // faulted instead of propagating, so a later empty line ends it with Fail.
            AtResponseBase.LogError(text, e);
            SetFaulted(true);
            return GetResult();
        }
    }

    /// <summary>
    /// Records a parse failure without ending the exchange. Faulted is combined with OR, so once
    /// true it stays true, and the returned status is still Begin.
    /// </summary>
    protected OperationStatus FinishWith(bool failed)
    {
        if (GetResult() != OperationStatus.Begin)
        {
            throw new BosMonIllegalStateException("På fel ställe");
        }

        SetFaulted(IsFaulted() | failed);

        return GetResult();
    }

    protected OperationStatus RejectMessage()
    {
        if (GetResult() != OperationStatus.Begin)
        {
            throw new BosMonIllegalStateException("På fel ställe");
        }

        return OperationStatus.NotForMe;
    }

    protected OperationStatus Succeed()
    {
        if (GetResult() != OperationStatus.Begin)
        {
            throw new BosMonIllegalStateException("På fel ställe");
        }

        MarkEndNow();
        SetPending(false);
        SetStatus(OperationStatus.Success);

        return GetResult();
    }

    protected OperationStatus FailMessage()
    {
        if (GetResult() != OperationStatus.Begin)
        {
            throw new BosMonIllegalStateException("På fel ställe");
        }

        MarkEndNow();
        SetPending(false);
        SetStatus(OperationStatus.Fail);

        return GetResult();
    }

    public override string ToString()
    {
        return GetResponsePrefix();
    }
}
