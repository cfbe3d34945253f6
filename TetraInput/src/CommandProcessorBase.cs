using System;
using BosMon.Exceptions;
using BosMon.Utils;
using BosMon.Data;
using BosMon.Data.Telegrams;
using BosMon.Data.Serialization;

/// <summary>
/// Base class for operations that process terminal responses.
/// </summary>
internal abstract class CommandProcessorBase : OperationBase
{
    /// <summary>
    /// Value of <see cref="IsLastFailed"/>.
    /// </summary>
    private bool m_lastFailed;

    /// <summary>
    /// Value of <see cref="IsErrorLatched"/>.
    /// </summary>
    private bool m_errorLatched;

    /// <summary>
    /// Value of <see cref="IsAlternateModeSet"/>.
    /// </summary>
    private bool m_alternateMode;

    /// <summary>
    /// Returns the prefix a response must carry to be handled by <see cref="ExecuteCommand"/>,
    /// or <c>null</c> / empty if any response is accepted.
    /// </summary>
    protected CommandProcessorBase(bool retained = false) : base(retained)
    {
    }

    protected abstract string GetRequiredPrefix();

    /// <summary>
    /// Processes a single response line.
    /// </summary>
    /// <param name="input">Raw string.</param>
    /// <returns><see cref="OperationStatus"/></returns>
    protected abstract OperationStatus ExecuteCommand(string input);

    /// <summary>
    /// Gets the flag set while further lines are expected.
    /// </summary>
    protected bool IsLastFailed()
    {
        return m_lastFailed;
    }

    /// <summary>
    /// Sets <see cref="IsLastFailed"/> to the specified value.
    /// </summary>
    /// <param name="value">Value to apply.</param>
    private void SetLastFailed(bool value)
    {
        m_lastFailed = value;
    }

    /// <summary>
    /// Gets a value indicating whether an error has been latched.
    /// </summary>
    protected bool IsErrorLatched()
    {
        return m_errorLatched;
    }

    /// <summary>
    /// Sets <see cref="IsErrorLatched"/> to the specified value.
    /// </summary>
    /// <param name="value"><see cref="IsErrorLatched"/></param>
    protected void SetErrorLatched(bool value)
    {
        m_errorLatched = value;
    }

    /// <summary>
    /// Gets a value indicating whether the alternate completion mode is set.
    /// </summary>
    protected bool IsAlternateModeSet()
    {
        return m_alternateMode;
    }

    /// <summary>
    /// Sets <see cref="IsAlternateModeSet"/> to the specified value.
    /// </summary>
    /// <param name="value">Value to apply.</param>
    protected void SetAlternateMode(bool value)
    {
        m_alternateMode = value;
    }

    /// <summary>
    /// Handles a response after an error has been latched.
    /// </summary>
    /// <param name="input">Raw response.</param>
    /// <returns><see cref="OperationStatus"/></returns>
    private OperationStatus ProcessAfterError(string input)
    {
        // After an error, lines are swallowed until an empty line or a final result ends the
        // exchange, then the flag for expected lines is cleared.
        if (AtResponseBase.IsEmpty(input))
        {
            SetLastFailed(false);
            return Connect();
        }
        else if (AtResponseBase.TryDispatch(input, CompleteFailure, CompleteFailure))
        {
            SetLastFailed(false);
            return Connect();
        }
        else
            return MarkNotForMe();
    }

    /// <summary>
    /// Adds the given error to the latched error state and marks the line as processed.
    /// </summary>
    protected OperationStatus AccumulateErrorAndContinue(bool result)
    {
        // OR keeps a latched error set; a false result never clears it.
        SetErrorLatched(IsErrorLatched() | result);
        return MarkProcessed();
    }

    /// <inheritdoc />
    public override OperationStatus SendCommand(string input)
    {
        OperationStatus retVal;
        // Empty lines do not overwrite the last stored payload.
        if (!AtResponseBase.IsEmpty(input))
            SetPayload(input);

        if (IsErrorLatched())
            return ProcessAfterError(input);

        try
        {
            // The begin time is taken from the first line processed, not from when the operation
            // was created.
            if (UtcTimestampBegin == 0)
                MarkBeginNow();

            if (AtResponseBase.IsEmpty(input))
                retVal = Connect();

            else
                if (AtResponseBase.TryDispatch(input,
                    IsAlternateModeSet()
                        ? new Func<OperationStatus>(CompleteSuccess)
                        : (Func<OperationStatus>)(() =>
                        {
                            MarkEndNow();

                            if (Connect() ==
                                OperationStatus.Processed)
                                SetStatus(OperationStatus.Success);
                            else
                                SetStatus(OperationStatus.Fail);

                            return
                            Connect();
                        }),
                    CompleteFailure))
            {
                SetLastFailed(false);

                retVal = Connect();
            }

            else
                if (IsLastFailed() || string.IsNullOrEmpty(GetRequiredPrefix()))
            {
                if (input.StartsWith(StringTable.GetString2(444650068)))
                    retVal = MarkNotForMe();
                else
                {
                    // Only a final Success or Fail ends the continuation; any other result keeps
                    // expecting more lines.
                    OperationStatus result = ExecuteCommand(input);
                    if (result == OperationStatus.Fail || result == OperationStatus.Success)
                        SetLastFailed(false);
                    else
                        SetLastFailed(true);

                    retVal = result;
                }
            }

            else
            {
                string input2;
                // Only lines carrying the prefix are handled; a Processed result switches to
                // accepting continuation lines without it.
                if (AtResponseBase.TryStripPrefix(input, GetRequiredPrefix(), out input2))
                {
                    OperationStatus result = ExecuteCommand(input2);
                    if (result == OperationStatus.Processed)
                        SetLastFailed(true);
                    retVal = result;
                }
                else
                    retVal = MarkNotForMe();
            }
        }
        catch (Exception ex)
        {
            // Any exception latches the error, so later lines run through ProcessAfterError until
            // the exchange ends.
            AtResponseBase.LogError(input, ex);
            SetErrorLatched(true);
            retVal = Connect();
        }

        return retVal;
    }
}
