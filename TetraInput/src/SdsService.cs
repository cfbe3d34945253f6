/*
 * Sends and receives short data messages through the device behind a TetraSource, and turns them
 * into telegrams. Start subscribes OnDeviceRequest to the dispatcher and starts a timer. Incoming
 * call setups become text, location or status telegrams raised through MessageReceived. Received
 * segments wait in ReceivedMessageRegistry until they are complete or the timer expires them.
 * Outgoing text and status messages are built into OutgoingBatch objects and queued behind
 * LifecycleTask, so only one batch sends at a time. A PDU that gets a message reference becomes
 * ActiveRequest and blocks the next PDU until a matching status report arrives or ReferenceTimeout
 * passes; up to 16 SentRecords are kept to match later reports.
 */
#pragma warning disable CS0219

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BosMon;
using BosMon.Data.Location;
using BosMon.Data.Telegrams;
using BosMon.Log;
using BosMon.Utils;
using BosMon.Exceptions;
using TetraInput;
using TetraInput.Communication;
using TetraInput.Models;
using TetraInput.Utils;

#nullable enable

internal sealed partial class SdsService: ITetraSdsHandler
{
  /// <summary>
  /// Period of the timer created in Start; each tick runs ProcessTimeouts, which delivers cached
  /// segments whose wait has expired.
  /// </summary>
  private static readonly TimeSpan PROCESS_INTERVAL = TimeSpan.FromSeconds (5);
  /// <summary>
  /// Starting value of ReferenceTimeout, which is how long WatchTimeoutAsync holds the send chain
  /// waiting for a status report.
  /// </summary>
  internal static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds (20);

  /// <summary>
  /// Used when there is no device, then divided by 8 in GetMaxSdsLengthInternal: 1120 / 8 = 140
  /// bytes, minus 4 gives 136.
  /// </summary>
  private const int DEFAULT_PDU_LENGTH = 1120;
  private const int MAX_SDS_LENGTH = 140;
  private const int PDU_OVERHEAD_BYTES = 4;
  /// <summary>
  /// Taken off the single-message length for each segment, e.g. 136 - 6 = 130 characters per
  /// segment.
  /// </summary>
  private const int SEGMENT_HEADER_BYTES = 6;
  /// <summary>
  /// Serves two purposes: it is the length of the leading prefix FormatTextMessage strips from
  /// received text, and it is the amount GetSegmentedSdsOverhead subtracts from the sending limits
  /// in Excc mode.
  /// </summary>
  private const int MSG_TYPE_AND_SDS_ID_LENGTH = 24;
  /// <summary>
  /// Bound on SentRecords; when a 17th record is added, RecordSent drops the oldest.
  /// </summary>
  private const int MAX_SENT_RECORDS = 16;

  private const LogSeverity LOG_EXCEPTION = LogSeverity.Error;
  private const LogSeverity LOG_NOTICE = LogSeverity.Warning;
  private const LogSeverity LOG_FAILURE = LogSeverity.Info;
  private const LogSeverity LOG_WARNING = LogSeverity.Debug;
  private const BosMon.Utils.MessageType USER_MESSAGE = BosMon.Utils.MessageType.Message;

  /// <summary>
  /// Log category passed to every BosMonLog call in this class.
  /// </summary>
  private static string NamespaceName => StringTable.GetString2 (444650262);

  readonly TetraSource Manager;
  readonly CommandDispatcher Dispatcher;
  readonly MessageDispatcher Scheduler;

  /// <summary>
  /// Shared by SendMessageAsync and PrepareOversizedUnformattedDataMessage, always through
  /// Interlocked.Increment; values are cast to byte where used, so identifiers wrap after 255.
  /// </summary>
  private int SegmentSequenceNumber = 0;
  /// <summary>
  /// Source of the message reference written into every segment header of an oversized message; the
  /// byte cast wraps it after 255.
  /// </summary>
  private int ShortDataTypeIdentifier = 0;

  // Recently sent messages awaiting a delivery status report
  private readonly LinkedList<SentRecord> SentRecords = new ();

  /// <summary>
  /// Set only by Start and Stop; StartSend refuses to queue a batch while it is false.
  /// </summary>
  private bool Running = false;
  private System.Threading.Timer? ProcessTimer = null;
  /// <summary>
  /// Holds received segments keyed by their ExtensionBlock until Lookup completes them or
  /// TakeExpired releases them.
  /// </summary>
  private readonly ResponseCache ReceivedMessageRegistry = new ();
  private TimeSpan ReferenceTimeout = DefaultTimeout;
  private readonly object LifecycleLock = new ();
  /// <summary>
  /// Tail of the send chain. RunSerialized replaces it under LifecycleLock with a continuation that
  /// never faults, so each queued action waits for the one before it.
  /// </summary>
  private Task LifecycleTask = Task.CompletedTask;

  // Synchronize all access to ActiveRequest
  private readonly object ActiveRequestLock = new ();
  /// <summary>
  /// At most one sent PDU waits for its status report. SendPduAsync sets this field, and
  /// CompleteRequest clears it only if it still holds the same instance.
  /// </summary>
  private PendingRequest? ActiveRequest = null;

  private MessageReceivedEventHandler? MessageReceived;
  /// <summary>
  /// Raised with a telegram for each message this service has sent, while MessageReceived carries
  /// incoming ones.
  /// </summary>
  private MessageReceivedEventHandler? TelegramProduced;
  private LogPublisher? Listener;

  internal TimeSpan GetTimeout () { return ReferenceTimeout; }
  internal void SetTimeout (TimeSpan value) { ReferenceTimeout = value; }

  /// <summary>
  /// Lock-free subscription: the loop retries the CompareExchange until no other thread changed the
  /// field between the read and the write, so concurrent Add and Remove calls lose no handler.
  /// </summary>
  public void AddMessageReceived (MessageReceivedEventHandler value)
  {
    MessageReceivedEventHandler? current = MessageReceived;
    while (true)
    {
      MessageReceivedEventHandler? initialValue = current;
      MessageReceivedEventHandler? newValue = (MessageReceivedEventHandler?)Delegate.Combine (initialValue, value);
      // CompareExchange returns the value it found; equal to initialValue means the new delegate
      // was stored, otherwise the loop runs again with that fresher value.
      current = Interlocked.CompareExchange (ref MessageReceived, newValue, initialValue);
      if (current == initialValue)
      {
        break;
      }
    }
  }

  /// <summary>
  /// Same retry pattern as AddMessageReceived; Delegate.Remove leaves the list unchanged when the
  /// handler was never added.
  /// </summary>
  public void RemoveMessageReceived (MessageReceivedEventHandler value)
  {
    MessageReceivedEventHandler? current = MessageReceived;
    while (true)
    {
      MessageReceivedEventHandler? initialValue = current;
      MessageReceivedEventHandler? newValue = (MessageReceivedEventHandler?)Delegate.Remove (initialValue, value);
      current = Interlocked.CompareExchange (ref MessageReceived, newValue, initialValue);
      if (current == initialValue)
      {
        break;
      }
    }
  }

  /// <summary>
  /// Same compare-and-swap subscription loop as AddMessageReceived, applied to TelegramProduced.
  /// </summary>
  public void AddTelegramProduced (MessageReceivedEventHandler value)
  {
    MessageReceivedEventHandler? current = TelegramProduced;
    while (true)
    {
      MessageReceivedEventHandler? initialValue = current;
      MessageReceivedEventHandler? newValue = (MessageReceivedEventHandler?)Delegate.Combine (initialValue, value);
      current = Interlocked.CompareExchange (ref TelegramProduced, newValue, initialValue);
      if (current == initialValue)
      {
        break;
      }
    }
  }

  /// <summary>
  /// Same compare-and-swap removal loop, applied to TelegramProduced.
  /// </summary>
  public void RemoveTelegramProduced (MessageReceivedEventHandler value)
  {
    MessageReceivedEventHandler? current = TelegramProduced;
    while (true)
    {
      MessageReceivedEventHandler? initialValue = current;
      MessageReceivedEventHandler? newValue = (MessageReceivedEventHandler?)Delegate.Remove (initialValue, value);
      current = Interlocked.CompareExchange (ref TelegramProduced, newValue, initialValue);
      if (current == initialValue)
      {
        break;
      }
    }
  }

  public LogPublisher? GetListener ()
  {
    return Listener;
  }

  public void SetListener (LogPublisher? value)
  {
    Listener = value;
  }

  public SdsService (TetraSource source, MessageDispatcher scheduler, CommandDispatcher dispatcher)
  {
    // Each dependency is required; a null argument throws before any field is used.
    Manager = source ?? throw new BosMonArgumentNullException (nameof (source));
    Dispatcher = dispatcher ?? throw new BosMonArgumentNullException (nameof (dispatcher));
    Scheduler = scheduler ?? throw new BosMonArgumentNullException (nameof (scheduler));
  }

  public void Start ()
  {
    // Calling Start again while running does nothing; the first timer tick comes one interval (5
    // seconds) after the call.
    if (!Running)
    {
      Dispatcher.AddSessionClosed (OnDeviceRequest);
      ProcessTimer = new System.Threading.Timer (BeginProcess, null, PROCESS_INTERVAL, PROCESS_INTERVAL);
      Running = true;
      GetListener ()?.LogSuspended ();
    }
  }

  public void Stop ()
  {
    if (Running)
    {
      // Running is cleared first so StartSend rejects new batches while the rest is torn down.
      // CompleteActiveRequest(null) then releases any PDU still waiting for a report, and the sent
      // records are dropped.
      Running = false;
      Dispatcher.RemoveSessionClosed (OnDeviceRequest);
      ProcessTimer?.Dispose ();
      ProcessTimer = null;
      CompleteActiveRequest (null);

      lock(SentRecords)
      {
        SentRecords.Clear ();
      }
      GetListener ()?.LogResumed ();
    }
  }

  // Determine the maximum supported message length
  public int GetMaxSdsLength ()
  {
    // Single-message limit minus the Excc prefix, never below zero. With no device this is 136, or
    // 136 - 24 = 112 in Excc mode.
    return Math.Max (0, GetMaxSdsLengthInternal () - GetSegmentedSdsOverhead ());
  }

  // Calculate the specific maximum data length for a specified SDS message type
  public int GetMaxSdsLength (SDS_MESSAGE_TYPE type)
  {
    // Only TEXT_MESSAGE may exceed one PDU, and the return below allows up to five segments. With
    // 130-byte segments that is max(136, 650) = 650, or max(112, 626) = 626 in Excc mode.
    if (type != SDS_MESSAGE_TYPE.TEXT_MESSAGE)
    {
      return GetMaxSdsLength ();
    }

    // In the event of an exceptionally large text message that exceeds the per-index limits, we additionally accommodate the larger size of the total segmented message.
    return Math.Max (GetMaxSdsLength (), 5 * GetMaxSegmentDataLength () - GetSegmentedSdsOverhead ());
  }

  // Calculate the maximum data length without implied knowledge about the specific type of SDS message.
  // Limited by pSDU size of 140 bytes
  private int GetMaxSdsLengthInternal ()
  {
    TetraDevice? device = Manager.GetDevice ();

    // The device value is taken as a bit count and divided by 8; the device profile may then
    // adjust the byte count. The result is capped at 140 after the 4-byte overhead, so the
    // fallback 1120 gives 136.
    int pSduBytes = (device?.GetSubscriptionId () ?? DEFAULT_PDU_LENGTH) / 8;
    if (device != null)
    {
      pSduBytes = device.GetDeviceProfile ().Adjust (pSduBytes);
    }
    return Math.Min (MAX_SDS_LENGTH, pSduBytes - PDU_OVERHEAD_BYTES);
  }

  // Maximum payload length of a single segment of a segmented message
  private int GetMaxSegmentDataLength ()
  {
    // Clamped at zero so a very small PDU never yields a negative segment length.
    return Math.Max (0, GetMaxSdsLengthInternal () - SEGMENT_HEADER_BYTES);
  }

  // The address prefix reduces the data length by this much
  private int GetSegmentedSdsOverhead ()
  {
    // The prefix only counts when IsExccMode is true; otherwise no length is reserved.
    return IsExccMode () ? MSG_TYPE_AND_SDS_ID_LENGTH : 0;
  }

  // Both position values being zero means that the position is not known
  private static bool IsPositionUnknown (uint firstValue, uint secondValue)
  {
    return firstValue == 0 && secondValue == 0;
  }

  // Create a copy of the text message with its leading number locator information removed
  private static string FormatTextMessage (string text, bool clearLeadingIsi)
  {
    // The prefix is removed only when requested and the text holds at least 24 characters. A
    // 30-character text keeps its last 6 characters, while a 20-character text is kept whole;
    // either way the result is trimmed.
    if (clearLeadingIsi && text.Length >= MSG_TYPE_AND_SDS_ID_LENGTH)
    {
      text = text.Remove (0, MSG_TYPE_AND_SDS_ID_LENGTH);
    }
    return text.Trim ();
  }

  // Create a telegram that has already been determined to actually represent a text message
  private static SdsMessageTelegram CreateTextTelegram (TetraSource manager, string sender, string receiver, string clearText)
  {
    // Each telegram takes a fresh unique timestamp from the host and the source's Id; the other
    // arguments are fixed at 0 and null.
    return new SdsMessageTelegram (BosMon.Instance.Host.GetUniqueTimestamp (), sender, receiver, 0, manager.Id, clearText, null);
  }

  // Create a telegram for LIP payloads
  private static SdsTelegram? CreateLocationTelegram (TetraSource manager, string sender, string receiver, MessageEnvelope envelope)
  {
    // Two payload shapes carry a position: a PacketHeader, or a PrimaryFrame whose Primary is a
    // PairedFlagsRecord. Any other inner type returns null without logging. A flag or kind value
    // of 7 marks the payload as unusable.
    bool requiredFlags;
    uint firstValue = 0;
    uint secondValue = 0;
    IDataReceiver inner = envelope.Inner;
    if (inner is PacketHeader packetHeader)
    {
      requiredFlags = packetHeader.FlagBits != 7;
      firstValue = packetHeader.TimeBits;
      secondValue = packetHeader.SequenceBits;
    }
    else if (inner is PrimaryFrame primaryFrame)
    {
      PairedFlagsRecord? pairedFlags = primaryFrame.Primary as PairedFlagsRecord;
      if (pairedFlags != null)
      {
        ExtendedHeader? extendedHeader = pairedFlags as ExtendedHeader;
        // A PairedFlagsRecord that is not an ExtendedHeader is always accepted here; note that
        // firstValue comes from secondFlag and secondValue from firstFlag, and they go to FromLIP
        // in that order.
        requiredFlags = extendedHeader == null || extendedHeader.kind != 7;
        firstValue = pairedFlags.secondFlag;
        secondValue = pairedFlags.firstFlag;
      }
      else
      {
        // A PrimaryFrame without a paired record is rejected by the check below, with a log entry.
        requiredFlags = false;
      }
    }
    else
    {
      return null;
    }

    // Rejected positions are logged at debug level and produce no telegram, so the caller raises
    // nothing for them.
    if (!requiredFlags || IsPositionUnknown (firstValue, secondValue))
    {
      BosMonLog.WriteLine (LOG_WARNING, NamespaceName, StringTable.GetString2 (444653269), "Received an invalid position payload for " + sender + " (flags not set or 'Not known' value present)");
      return null;
    }

    GeoCoordinates location = GeoCoordinates.FromLIP (firstValue, secondValue);
    return new SdsLocationTelegram (BosMon.Instance.Host.GetUniqueTimestamp (), sender, receiver, 0, manager.Id, location, null);
  }

  // Create the appropriate telegram for the specified payload
  internal static SdsTelegram? CreateTelegram (TetraSource manager, string sender, string receiver, IMessageSink? sdu, bool exccMode)
  {
    // A null payload throws rather than returning null; unrecognised payloads return null at the
    // end.
    if (sdu == null)
    {
      throw new BosMonArgumentNullException (nameof (sdu));
    }

    // Three body types are text. For ExtensionBlock the Excc prefix is only stripped when
    // IsSingleBound is true. A MessageEnvelope goes to location decoding, and any other body
    // returns null.
    if (sdu is MessageFrame frame)
    {
      IDataReceiver body = frame.Body;
      if (body is NamedText namedText)
      {
        return CreateTextTelegram (manager, sender, receiver, FormatTextMessage (namedText.Text, exccMode));
      }
      if (body is ExtendedResponse response)
      {
        return CreateTextTelegram (manager, sender, receiver, FormatTextMessage (response.Text (), exccMode));
      }
      if (body is ExtensionBlock block)
      {
        return CreateTextTelegram (manager, sender, receiver, FormatTextMessage (block.Text (), exccMode && block.IsSingleBound ()));
      }
      if (body is MessageEnvelope envelope)
      {
        return CreateLocationTelegram (manager, sender, receiver, envelope);
      }
      return null;
    }

    // A ShortAddress payload becomes a status telegram that carries its address value.
    if (sdu is ShortAddress status)
    {
      BosMonLog.WriteLine (LOG_WARNING, NamespaceName, StringTable.GetString2 (444653269), "The received SDS type was 'External Interface Interworking' (-> 'SDS Status' converted to 'Status' telegram; Its payload will not be visualized correctly)");
      return new SdsStatusTelegram (BosMon.Instance.Host.GetUniqueTimestamp (), sender, receiver, 0, manager.Id, status.address, null);
    }

    return null;
  }

  // Deliver the messages whose waiting time has expired
  internal void ProcessTimeouts (DateTime now)
  {
    // Exceptions are logged here so the timer callback never throws on the timer's thread; one
    // failing delivery stops the rest of that tick's batch.
    try
    {
      foreach (EntryInfo entry in ReceivedMessageRegistry.TakeExpired (now))
      {
        DeliverEntry (entry);
      }
    }
    catch (Exception e)
    {
      BosMonLog.WriteException (LOG_EXCEPTION, NamespaceName, StringTable.GetString2 (444645980), e);
    }
  }

  // Publish a completed received message and acknowledge it if requested
  private void DeliverEntry (EntryInfo entry)
  {
    // A disabled entry is still delivered; it only gets a notice in the log first.
    if (!entry.IsEnabled)
    {
      BosMonLog.WriteLine (LOG_NOTICE, NamespaceName, StringTable.GetString2 (444645813), StringTable.GetString2 (444645771) + entry.PrimaryName + StringTable.GetString2 (444645863));
    }
    // For cached messages the prefix is stripped only in Excc mode and only when the entry is
    // marked hidden.
    string text = FormatTextMessage (entry.Tag, IsExccMode () && entry.IsHidden);
    MessageReceived?.Invoke (this, CreateTextTelegram (Manager, entry.PrimaryName, entry.SecondaryName, text));
    // An entry that carries a priority is answered with a report to its FallbackName, using kind
    // 138, status 2 and the priority as the reference byte.
    if (entry.Priority.HasValue)
    {
      SendReport (entry.FallbackName, 138, 2, entry.Priority.Value);
    }
  }

  /// <summary>
  /// Handler for the dispatcher's session-closed event, attached in Start. Status records go to
  /// report matching, call setups to message handling, and other requests are ignored. Exceptions
  /// are logged so they never reach the dispatcher.
  /// </summary>
  private void OnDeviceRequest (object sender, IDeviceRequest request)
  {
    try
    {
      if (request is SdsStatusRecord status)
      {
        OnStatusReport (status);
      }
      else if (request is CallSetupHandler call)
      {
        OnIncomingMessage (call);
      }
    }
    catch (Exception e)
    {
      BosMonLog.WriteException (LOG_EXCEPTION, NamespaceName, StringTable.GetString2 (444653269), e);
    }
  }

  private void OnIncomingMessage (CallSetupHandler call)
  {
    // A call without a payload produces no telegram and no acknowledgement.
    if (call.GetPayload () == null)
    {
      return;
    }

    // Status values in the network range are only logged or shown to the user; they never become
    // telegrams.
    if (call.GetPayload () is ShortAddress networkStatus && IsNetworkStatus (networkStatus.address))
    {
      LogNetworkStatus (call.GetAddress (), networkStatus.address);
      return;
    }

    // An invalid address is replaced by a placeholder string and logged, so telegrams always carry
    // some address.
    string sender = ValidateAddress (call.GetAddress (), StringTable.GetString2 (444645850));
    string receiver = ValidateAddress (call.GetSsi (), StringTable.GetString2 (444645669));
    // An acknowledgement is considered only when the original sender address is valid, the
    // settings and AI service allow it, and the payload is a MessageFrame; otherwise
    // acknowledgeFrame stays null.
    MessageFrame? acknowledgeFrame = SdsTelegram.IsAddressValid (call.GetAddress ()) && IsAcknowledgementRequired (call) ? call.GetPayload () as MessageFrame : null;

    // Segments the cache recognises are acknowledged with delivered=false, so only the first
    // report kind goes out. Lookup then returns any messages this segment completed, and they are
    // delivered at once; incomplete ones wait for the timer.
    if (call.GetPayload () is MessageFrame frame && frame.Body is ExtensionBlock block && ResponseCache.HasKey (block))
    {
      if (acknowledgeFrame != null)
      {
        SendAcknowledgements (call.GetReplyAddress (), acknowledgeFrame, false);
      }
      foreach (EntryInfo entry in ReceivedMessageRegistry.Lookup (sender, receiver, block, DateTime.UtcNow, acknowledgeFrame != null, call.GetReplyAddress ()))
      {
        DeliverEntry (entry);
      }
      return;
    }

    // The telegram is built before acknowledging, and acknowledgements go out even when
    // CreateTelegram returned null.
    SdsTelegram? telegram = CreateTelegram (Manager, sender, receiver, call.GetPayload (), IsExccMode ());
    if (acknowledgeFrame != null)
    {
      SendAcknowledgements (call.GetReplyAddress (), acknowledgeFrame, true);
    }
    if (telegram != null)
    {
      MessageReceived?.Invoke (this, telegram);
    }
  }

  private bool IsAcknowledgementRequired (CallSetupHandler call)
  {
    // Without auto-connect nothing is acknowledged; the two AI services named below are also
    // excluded, and any other service requires an acknowledgement.
    if (!Manager.GetSettings ().GetAutoConnect ())
    {
      return false;
    }
    if (call.GetAiService () == AI_SERVICE.SdsTL108)
    {
      return false;
    }
    return call.GetAiService () != AI_SERVICE.SDSTL140;
  }

  private static bool IsNetworkStatus (ushort status)
  {
    // Inclusive range of 16 values, 65024 to 65039.
    return status >= 65024 && status <= 65039;
  }

  private static string DescribeNetworkStatus (ushort status)
  {
    // Values in the range without their own text, such as 65025 or 65033, fall to the formatted
    // default.
    switch (status)
    {
      case 65024: return StringTable.GetString2 (444645680);
      case 65026: return StringTable.GetString2 (444645633);
      case 65027: return StringTable.GetString2 (444645656);
      case 65028: return StringTable.GetString2 (444645744);
      case 65029: return StringTable.GetString2 (444645711);
      case 65030: return StringTable.GetString2 (444645547);
      case 65031: return StringTable.GetString2 (444645511);
      case 65032: return StringTable.GetString2 (444645530);
      default: return string.Format (StringTable.GetString2 (444645570), status);
    }
  }

  private static void LogNetworkStatus (string sender, ushort status)
  {
    string text = StringTable.GetString2 (444645589) + sender + StringTable.GetString2 (444649922) + DescribeNetworkStatus (status);
    // 65024 is only written to the debug log; every other network status is logged and also shown
    // to the user.
    if (status == 65024)
    {
      BosMonLog.WriteLine (LOG_WARNING, NamespaceName, StringTable.GetString2 (444645427), text);
      return;
    }
    BosMonLog.WriteLine (LOG_FAILURE, NamespaceName, StringTable.GetString2 (444645427), text);
    BosMon.Instance.Host.AddMessage (USER_MESSAGE, text + StringTable.GetString2 (444645379));
  }

  private static string ValidateAddress (string address, string role)
  {
    // Returns the address unchanged when valid, otherwise logs it with its role and returns the
    // placeholder.
    if (SdsTelegram.IsAddressValid (address))
    {
      return address;
    }
    BosMonLog.WriteLine (LOG_WARNING, NamespaceName, StringTable.GetString2 (444653269), role + StringTable.GetString2 (444645387) + address + StringTable.GetString2 (444645392));
    return StringTable.GetString2 (444645443);
  }

  private void SendAcknowledgements (string address, MessageFrame frame, bool delivered)
  {
    // Only ProtocolElement bodies with code 0 ask for reports; anything else is silently skipped.
    if (!(frame.Body is ProtocolElement element) || element.code != 0)
    {
      return;
    }
    // Bit 0 of variant requests an immediate report (status 0), and bit 1 requests a second one
    // (status 2) only once delivered. Variant 3 therefore sends two reports when delivered is true
    // and one when false. element.length is echoed as the reference.
    if ((element.variant & 1) != 0)
    {
      SendReport (address, frame.Kind, 0, element.length);
    }
    if (delivered && (element.variant & 2) != 0)
    {
      SendReport (address, frame.Kind, 2, element.length);
    }
  }

  private void SendReport (string address, byte kind, byte status, byte reference)
  {
    // The called party type is derived from the address text itself.
    CALLED_PARTY_IDENTITY_TYPE type = TsiUtils.GetCalledPartyType (address);
    ServiceRequest request = CreateScheduleOption (AI_SERVICE.SdsTL12, type);
    SdsMessage message = new SdsMessage (address, new MessageFrame (kind, new SerializedHeader (status, reference)));
    // The report joins the same send chain as user messages, so its PDUs never interleave with a
    // running batch. It is recorded with NeedsFallback set, so a later failure is only logged.
    Task sendTask = RunSerialized (async () =>
    {
      await SendPduAsync (request, message, CancellationToken.None).ConfigureAwait (false);
      RecordSentWithAck (message);
    });
    // The task goes to RunLoggedAsync instead of being awaited, so SendReport returns immediately.
    TetraInput.Utils.Misc.RunLoggedAsync (StringTable.GetString2 (444645458), () => sendTask);
  }

  // Match a delivery status report against the recently sent messages
  private void OnStatusReport (SdsStatusRecord report)
  {
    SDS_STATUS? status = report.GetStatus ();
    // Reports without a status, or for messages stored but not yet sent, are ignored; the waiting
    // PDU and its record stay in place.
    if (!status.HasValue || status.Value == SDS_STATUS.OUTGOING_MESSAGE_STORED_AND_UNSENT)
    {
      return;
    }
    // Releases the waiting PDU if the report's index matches its reference, or if that PDU has no
    // reference.
    CompleteActiveRequest (report.GetIndex ());

    SentRecord? record = null;
    lock (SentRecords)
    {
      // The first record with the same reference wins unless a record also matches the report's
      // length against Index, which then wins and ends the search. Given records (ref 5, index 1)
      // and (ref 5, index 2), a report with ref 5 and length 2 removes the second; without a
      // length it removes the first.
      LinkedListNode<SentRecord>? match = null;
      for (LinkedListNode<SentRecord>? node = SentRecords.First; node != null; node = node.Next)
      {
        if (node.Value.Reference == report.GetIndex ())
        {
          if (match == null)
          {
            match = node;
          }
          if (report.GetLength ().HasValue && node.Value.Index == report.GetLength ())
          {
            match = node;
            break;
          }
        }
      }
      if (match != null)
      {
        record = match.Value;
        SentRecords.Remove (match);
      }
    }

    // Only the two failure statuses produce output; for any other status a matched record is just
    // removed. Records that need a fallback are logged, while all others are also shown to the
    // user.
    if (record != null && (status.Value == SDS_STATUS.OUTGOING_MESSAGE_TRANSMISSION_FAILED || status.Value == SDS_STATUS.OUTGOING_MESSAGE_DELETED_AND_UNSENT))
    {
      if (record.NeedsFallback)
      {
        BosMonLog.WriteLine (LOG_FAILURE, NamespaceName, StringTable.GetString2 (444647339), string.Format (StringTable.GetString2 (444647352), record.Text, (int) status.Value));
        return;
      }
      BosMonLog.WriteLine (LOG_NOTICE, NamespaceName, StringTable.GetString2 (444647339), string.Format (StringTable.GetString2 (444647418), record.Text, (int) status.Value));
      BosMon.Instance.Host.AddMessage (USER_MESSAGE, StringTable.GetString2 (444646347) + record.Text + StringTable.GetString2 (444647209));
    }
  }

  private void RecordSent (SdsMessage message, bool needsFallback)
  {
    int? reference = message.GetMessageReference ();
    // Messages without a reference are not tracked, since reports are matched by reference.
    if (!reference.HasValue)
    {
      return;
    }

    // The index comes from a ProtocolElement's length or a SerializedHeader's fieldD; when it
    // stays null, only the reference can match.
    byte? index = null;
    IDataReceiver? body = (message.Message as MessageFrame)?.Body;
    if (body is ProtocolElement element)
    {
      index = element.length;
    }
    else if (body is SerializedHeader header)
    {
      index = header.fieldD;
    }

    lock (SentRecords)
    {
      SentRecords.AddLast (new SentRecord (message.GetMessageReference ().Value, message.Recipient, index, needsFallback));
      // Keeps the list at 16 entries by dropping the oldest, so a report for an older message
      // finds no record.
      if (SentRecords.Count > MAX_SENT_RECORDS)
      {
        SentRecords.RemoveFirst ();
      }
    }
  }

  internal void RecordSentWithAck (SdsMessage message)
  {
    // Used for reports, whose failures are only logged in OnStatusReport.
    RecordSent (message, true);
  }

  internal void RecordSentNoAck (SdsMessage message)
  {
    // Records the message and announces it at once, without passing a text to NotifySent.
    RecordSent (message, false);
    NotifySent (message, null);
  }

  private void NotifySent (SdsMessage message, string? text)
  {
    // Shows the user a sent notice and publishes a telegram for the message.
    BosMon.Instance.Host.AddMessage (USER_MESSAGE, StringTable.GetString2 (444646347) + message.Recipient + StringTable.GetString2 (444647168));
    PublishSentTelegram (message, text);
  }

  private void NotifyPartialSent (OutgoingBatch batch, int sentCount)
  {
    // With nothing sent, nothing is published. Otherwise the last sent part is published with the
    // text its segments cover.
    if (sentCount > 0)
    {
      PublishSentTelegram (batch.Parts[sentCount - 1], batch.GetPartText (sentCount));
    }
  }

  private void PublishSentTelegram (SdsMessage message, string? text)
  {
    // The sender is the device's own ISSI, or the placeholder address when there is none.
    string? sender = Manager.GetDevice ()?.DeviceItsi?.Issi;
    if (string.IsNullOrEmpty (sender))
    {
      sender = StringTable.GetString2 (444645443);
    }
    try
    {
      // Without a text the payload is decoded again through CreateTelegram with Excc stripping
      // off; with a text, a plain text telegram is built. Failures are logged and not rethrown.
      SdsTelegram? telegram = text == null ? CreateTelegram (Manager, sender, message.Recipient, message.Message, false) : CreateTextTelegram (Manager, sender, message.Recipient, FormatTextMessage (text, false));
      TelegramProduced?.Invoke (this, telegram);
    }
    catch (Exception e)
    {
      BosMonLog.WriteException (LOG_EXCEPTION, NamespaceName, StringTable.GetString2 (444647191), e);
    }
  }

  // Send all parts of a batch one after another
  private async Task SendBatchAsync (OutgoingBatch batch, CancellationToken token)
  {
    // Only the first PDU observes the caller's token, so cancellation can stop a batch before it
    // starts but never between parts. Later parts each get a copy of Header.
    int sentCount = 0;
    try
    {
      foreach (SdsMessage part in batch.Parts)
      {
        if (sentCount == 0)
        {
          await SendPduAsync (batch.Header, part, token).ConfigureAwait (false);
        }
        else
        {
          await SendPduAsync (batch.Header.Copy (), part, CancellationToken.None).ConfigureAwait (false);
        }
        // Each part is recorded with NeedsFallback false, so its failure report is shown to the
        // user.
        RecordSent (part, false);
        sentCount++;
      }
    }
    catch (DeviceIoException e)
    {
      // An I/O failure tells the user which part failed, publishes what was already sent, and
      // rethrows as TimeoutException with the original as inner exception.
      BosMon.Instance.Host.AddMessage (USER_MESSAGE, StringTable.GetString2 (444646347) + batch.Address + StringTable.GetString2 (444646357) + DescribePart (batch, sentCount) + StringTable.GetString2 (444646191));
      NotifyPartialSent (batch, sentCount);
      throw new TimeoutException (StringTable.GetString2 (444646207), e);
    }
    catch (DeviceLoadException e)
    {
      // A refused command gives the same notice, naming the device, and is rethrown unchanged.
      BosMon.Instance.Host.AddMessage (USER_MESSAGE, StringTable.GetString2 (444646347) + batch.Address + StringTable.GetString2 (444646357) + DescribePart (batch, sentCount) + StringTable.GetString2 (444649922) + e.GetDevice ().GetName ());
      NotifyPartialSent (batch, sentCount);
      throw;
    }
    catch (OperationCanceledException e) when (!token.IsCancellationRequested)
    {
      // A cancellation that did not come from the caller's token is turned into an illegal-state
      // error; the caller's own cancellation passes through unchanged.
      throw new BosMonIllegalStateException (StringTable.GetString2 (444646264), e);
    }
    // Reached only after every part succeeded; the last part is announced with the full original
    // text.
    NotifySent (batch.Parts[batch.Parts.Count - 1], batch.Text);
  }

  private static string DescribePart (OutgoingBatch batch, int index)
  {
    // Single-part batches get no position text; for part index 1 of 3 the format receives 2 and 3.
    if (batch.Parts.Count > 1)
    {
      return string.Format (StringTable.GetString2 (444647265), index + 1, batch.Parts.Count);
    }
    return string.Empty;
  }

  private Task StartSend (OutgoingBatch batch, CancellationToken token)
  {
    // These checks throw before anything is queued; SendMessageAsync and SendStatusAsync turn the
    // exception into a faulted task.
    if (!Running)
    {
      throw new BosMonIllegalStateException (StringTable.GetString2 (444647295));
    }
    if (!Manager.GetDevice ().IsRunning ())
    {
      throw new BosMonIllegalStateException (StringTable.GetString2 (444652713));
    }
    return RunSerialized (() => SendBatchAsync (batch, token));
  }

  // Queue the action behind all previously queued actions
  private Task RunSerialized (Func<Task> action)
  {
    // The lock makes reading and replacing the tail one step, so concurrent callers are chained in
    // the order they enter.
    lock (LifecycleLock)
    {
      Task task = RunAfterAsync (LifecycleTask, action);
      // The new tail completes normally even when the action faults or is cancelled, so one failed
      // send does not fail every later one; the returned task still carries the fault for its
      // caller.
      LifecycleTask = task.ContinueWith (_ => { }, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
      return task;
    }
  }

  private static async Task RunAfterAsync (Task previous, Func<Task> action)
  {
    // previous is always a tail continuation and never throws; Task.Run then starts the action off
    // the caller's thread.
    await previous.ConfigureAwait (false);
    await Task.Run (action).ConfigureAwait (false);
  }

  // Send one PDU in a transfer of its own: the delivery settings, then the message; a refused command throws
  // DeviceLoadException. A message the terminal gave a reference becomes the active request, which a status report
  // or the timeout completes before the next PDU goes out.
  private async Task SendPduAsync (ServiceRequest header, SdsMessage message, CancellationToken token)
  {
    // The transfer is disposed after both commands are sent, before the wait for the status report
    // begins.
    using (PendingTransfer transfer = await Scheduler.EnqueueAsync (false, token).ConfigureAwait (false))
    {
      // The delivery settings are always sent before the message; a false result names the refused
      // command in the DeviceLoadException.
      foreach (IDeviceSession command in new IDeviceSession[] { header, message })
      {
        if (!await transfer.SendOneAsync (command, token).ConfigureAwait (false))
        {
          throw new DeviceLoadException (command);
        }
      }
    }
    // Without a message reference no report can be matched, so there is no wait.
    if (!message.GetMessageReference ().HasValue)
    {
      return;
    }
    // The new request replaces any previous ActiveRequest; its Started time is taken when it is
    // constructed.
    var request = new PendingRequest { RequestId = message.GetMessageReference () };
    lock (ActiveRequestLock)
    {
      ActiveRequest = request;
    }
    // Returns once a report completes the request or the timeout passes, which holds the send
    // chain for that long.
    await WatchTimeoutAsync (token).ConfigureAwait (false);
  }

  // Wait until the active request is completed or its timeout has passed
  private async Task WatchTimeoutAsync (CancellationToken token)
  {
    // The request may already be null here if a status report arrived in the meantime.
    PendingRequest? request;
    lock (ActiveRequestLock)
    {
      request = ActiveRequest;
    }
    if (request == null)
    {
      return;
    }

    // remaining = Started + timeout - now: a request started 3 seconds ago with a 20-second
    // timeout waits at most 17 seconds, and one already past its timeout completes at once.
    TimeSpan remaining = request.Started + GetTimeout () - DateTime.UtcNow;
    if (remaining > TimeSpan.Zero)
    {
      Task delay = Task.Delay (remaining, token);
      // When the delay finishes first, a cancelled caller gets OperationCanceledException;
      // otherwise the timeout is logged and the request completed.
      if (await Task.WhenAny (request.Completion.Task, delay).ConfigureAwait (false) == delay)
      {
        token.ThrowIfCancellationRequested ();
        BosMonLog.WriteLine (LOG_FAILURE, NamespaceName, StringTable.GetString2 (444646070), string.Format (StringTable.GetString2 (444646027), GetTimeout ().TotalSeconds));
      }
    }
    CompleteRequest (request);
  }

  /// <summary>
  /// A null reference completes whatever is active, which Stop uses. A given reference is ignored
  /// when the active request has a different id.
  /// </summary>
  private void CompleteActiveRequest (int? reference)
  {
    PendingRequest? request;
    lock (ActiveRequestLock)
    {
      request = ActiveRequest;
      if (request == null)
      {
        return;
      }
      if (reference.HasValue && request.RequestId.HasValue && request.RequestId != reference)
      {
        return;
      }
    }
    CompleteRequest (request);
  }

  /// <summary>
  /// ActiveRequest is cleared only if it still holds this request, since a newer PDU may already
  /// have replaced it. TrySetResult makes a second completion harmless.
  /// </summary>
  private void CompleteRequest (PendingRequest request)
  {
    lock (ActiveRequestLock)
    {
      if (ActiveRequest == request)
      {
        ActiveRequest = null;
      }
    }
    request.Completion.TrySetResult (true);
  }

  private bool IsExccMode ()
  {
    // Excc mode requires both the profile switch and a non-empty Opta value on the device; without
    // a device it is off.
    TetraDevice? device = Manager.GetDevice ();
    if (device != null && device.GetDeviceProfile ().DisplayPerformanceInformations ())
    {
      return !string.IsNullOrEmpty (device.OptaInformation?.Opta);
    }
    return false;
  }

  // Validate the semantic content of the SSI and ISSI values
  private static void CheckAddressIssi (string receiver, CALLED_PARTY_IDENTITY_TYPE type)
  {
    // For these three types the receiver must parse and yield exactly the stated type; other types
    // are not checked here.
    if (type == CALLED_PARTY_IDENTITY_TYPE.SSI || type == CALLED_PARTY_IDENTITY_TYPE.TSI || type == CALLED_PARTY_IDENTITY_TYPE.ExtendedTSI)
    {
      // Validate that the target and the ISSI has the same type
      if (!TsiUtils.TryParseCalledParty (receiver, out _, out var effectiveType) || effectiveType != type)
      {
        throw new BosMonArgumentException ("The Issi '" + receiver + "' was specified with type " + type + ", but SW/MI requires external numbers to use ExtendedTsi");
      }
    }
  }

  // Specify the default low-priority delivery schedule configuration
  private static ServiceRequest CreateScheduleOption (AI_SERVICE service, CALLED_PARTY_IDENTITY_TYPE type)
  {
    // Every delivery request uses slot 0, low access priority and end-to-end encryption; only the
    // service and party type vary.
    int? slotNumber = 0;
    ACCESS_PRIORITY? accessPriorityLevel = ACCESS_PRIORITY.Low;
    END_TO_END_ENCRYPTION? encryption = END_TO_END_ENCRYPTION.Encrypted;

    return new ServiceRequest (service, type, slotNumber, accessPriorityLevel, encryption);
  }

  // Determine if the message type uses simple text messaging
  private static bool IsSimpleMessageType (SDS_MESSAGE_TYPE value)
  {
    // Only these two types carry plain text without a message identifier.
    return value switch
    {
      SDS_MESSAGE_TYPE.SIMPLE_MESSAGE or SDS_MESSAGE_TYPE.SIMPLE_IMMEDIATE_TEXTMESSAGE => true,
      _ => false
    };
  }

  // Split the payload into segments if it exceeds the length limit of a single message
  private OutgoingBatch PrepareMessageCandidate (string receiver, CALLED_PARTY_IDENTITY_TYPE type, SDS_MESSAGE_TYPE messageType, string text, int identifier)
  {
    // Checks run in order: address, null text, then length against the type's limit, where length
    // counts characters. Only after that is a builder chosen.
    CheckAddressIssi (receiver, type);
    if (text == null)
    {
      throw new BosMonArgumentNullException (nameof (text));
    }

    int maxLength = GetMaxSdsLength (messageType);
    int length = text.Length;
    if (length > maxLength)
    {
      throw new BosMonArgumentException ("The provided plaintext message is too large (" + length + " bytes; needs to be <= " + maxLength + ")");
    }

    bool exccMode = IsExccMode ();
    // With no device and no Excc mode, a 200-character TEXT_MESSAGE exceeds 136 and is split into
    // 130-character segments.
    if (messageType == SDS_MESSAGE_TYPE.TEXT_MESSAGE && length > GetMaxSdsLength ())
    {
      return PrepareOversizedUnformattedDataMessage (receiver, type, text, exccMode, (byte) identifier);
    }
    if (IsSimpleMessageType (messageType))
    {
      return PrepareStandardUnformattedDataMessage (receiver, type, messageType, text, exccMode);
    }
    // Remaining types use the formatted builder, which throws for any type it does not support.
    return PrepareFormattedMessage (receiver, type, messageType, text, exccMode, (byte) identifier);
  }

  public Task SendMessageAsync (string receiver, CALLED_PARTY_IDENTITY_TYPE type, SDS_MESSAGE_TYPE messageType, string text, CancellationToken token)
  {
    // Message identifiers and segment identifiers share a common counter
    int identifier = Interlocked.Increment (ref SegmentSequenceNumber);
    // The identifier is consumed even when preparation fails. Any error, including StartSend's,
    // comes back as a faulted task instead of being thrown.
    try
    {
      OutgoingBatch candidate = PrepareMessageCandidate (receiver, type, messageType, text, identifier);
      return StartSend (candidate, token);
    }
    catch (Exception e)
    {
      return Task.FromException (e);
    }
  }

  // Build a status message and schedule it for delivery
  public Task SendStatusAsync (string receiver, CALLED_PARTY_IDENTITY_TYPE type, ushort status, CancellationToken token)
  {
    try
    {
      // Errors from preparation and StartSend come back as a faulted task, as in SendMessageAsync.
      OutgoingBatch candidate = PrepareStatusMessageCandidate (receiver, type, status);
      return StartSend (candidate, token);
    }
    catch (Exception e)
    {
      return Task.FromException (e);
    }
  }

  // Create a status message candidate
  private OutgoingBatch PrepareStatusMessageCandidate (string receiver, CALLED_PARTY_IDENTITY_TYPE type, ushort status)
  {
    CheckAddressIssi (receiver, type);

    // Status messages skip length checks, use the Status13 service and pass a null text, so
    // PublishSentTelegram decodes the payload.
    ServiceRequest deliverySchedule = CreateScheduleOption (AI_SERVICE.Status13, type);
    ShortAddress networkPayload = new ShortAddress (status);
    SdsMessage message = new SdsMessage (receiver, networkPayload);
    return new OutgoingBatch (receiver, deliverySchedule, message, null);
  }

  // Simple text messages carry no segment number
  private static OutgoingBatch PrepareStandardUnformattedDataMessage (string receiver, CALLED_PARTY_IDENTITY_TYPE type, SDS_MESSAGE_TYPE messageType, string text, bool exccMode)
  {
    // Passing 0 satisfies PrepareFormattedMessage's rule that simple types carry no identifier.
    return PrepareFormattedMessage (receiver, type, messageType, text, exccMode, 0);
  }

  // Create one message per segment, each with a supplemental header holding the message reference, the segment count and the segment number
  private OutgoingBatch PrepareOversizedUnformattedDataMessage (string receiver, CALLED_PARTY_IDENTITY_TYPE type, string text, bool exccMode, byte identifier)
  {
    ServiceRequest deliverySchedule = CreateScheduleOption (AI_SERVICE.SdsTL12, type);
    // The Excc prefix is added before splitting, so it counts toward the segments. For 200
    // characters and 130-character segments, (200 + 129) / 130 = 2 segments of 130 and 70.
    string payloadText = exccMode ? StringTable.GetString2 (444646973) + text : text;
    int segmentLength = GetMaxSegmentDataLength ();
    int segmentsRequired = (payloadText.Length + segmentLength - 1) / segmentLength;
    // One reference is shared by all segments of this message, while each segment gets its own
    // identifier: the first uses the caller's identifier and the rest draw new ones from
    // SegmentSequenceNumber.
    byte messageReference = (byte) Interlocked.Increment (ref ShortDataTypeIdentifier);
    var segmentPayloads = new List<SdsMessage> ();
    for (int segmentCount = 0; segmentCount < segmentsRequired; ++segmentCount)
    {
      // The header carries the shared reference, the total count and a 1-based segment number, all
      // cast to byte.
      TypedPayload supplementalHeader = new TypedPayload (0, new TripleCodeRecord (messageReference, (byte) segmentsRequired, (byte) (segmentCount + 1)));
      string segment = payloadText.Substring (segmentCount * segmentLength, Math.Min (segmentLength, payloadText.Length - segmentCount * segmentLength));
      byte segmentIdentifier = (segmentCount == 0) ? identifier : (byte) Interlocked.Increment (ref SegmentSequenceNumber);
      ExtensionBlock payload = new ExtensionBlock (13, new[] { supplementalHeader }, segment, segmentIdentifier);

      segmentPayloads.Add (new SdsMessage (receiver, new MessageFrame (138, payload)));
    }
    // The text without the prefix is kept, which GetPartText relies on.
    return new OutgoingBatch (receiver, deliverySchedule, segmentPayloads, text);
  }

  // Create a single text message
  private static OutgoingBatch PrepareFormattedMessage (string receiver, CALLED_PARTY_IDENTITY_TYPE type, SDS_MESSAGE_TYPE messageType, string text, bool exccMode, byte identifier)
  {
    ServiceRequest deliverySchedule = CreateScheduleOption (AI_SERVICE.SdsTL12, type);
    IDataReceiver? networkPayload = null;
    byte sdsProtocol = 0;
    if (IsSimpleMessageType (messageType))
    {
      // A simple type given a nonzero identifier is rejected.
      if (identifier != 0)
      {
        throw new BosMonArgumentException ("This message type does not support specifying a segment number.");
      }

      // Simple messages use protocol 2 or 9; text types below use 130 or 137. The Excc prefix is
      // prepended in either case.
      networkPayload = new NamedText (13, exccMode ? StringTable.GetString2 (444646973) + text : text);
      if (messageType == SDS_MESSAGE_TYPE.SIMPLE_MESSAGE)
      {
        sdsProtocol = 2;
      }
      else
      {
        sdsProtocol = 9;
      }
    }
    else if (messageType == SDS_MESSAGE_TYPE.TEXT_MESSAGE || messageType == SDS_MESSAGE_TYPE.IMMEDIATE_TEXTMESSAGE)
    {
      networkPayload = new ExtendedResponse (13, exccMode ? StringTable.GetString2 (444646973) + text : text, identifier, null);
      if (messageType == SDS_MESSAGE_TYPE.TEXT_MESSAGE)
      {
        sdsProtocol = 130;
      }
      else
      {
        sdsProtocol = 137;
      }
    }

    // Any type outside the four handled above leaves the payload null and is rejected.
    if (networkPayload == null || sdsProtocol == 0)
    {
      throw new BosMonArgumentException ("This SDS type is not supported jet by this application.");
    }

    MessageFrame frame = new MessageFrame (sdsProtocol, networkPayload);
    SdsMessage message = new SdsMessage (receiver, frame);
    return new OutgoingBatch (receiver, deliverySchedule, message, text);
  }

  private void BeginProcess (object? state)
  {
    // Timer callback; the state argument is unused.
    ProcessTimeouts (DateTime.UtcNow);
  }

  private sealed partial class OutgoingBatch
  {
    /// <summary>
    /// A batch holds the target, the delivery settings shared by all parts, at least one PDU and
    /// the original text, which is null for status messages.
    /// </summary>
    public readonly string Address;
    public readonly ServiceRequest Header;
    public readonly IReadOnlyList<SdsMessage> Parts;
    public readonly string? Text;

    public OutgoingBatch (string address, ServiceRequest header, SdsMessage part, string? text)
      : this (address, header, new[] { part }, text)
    {
    }

    public OutgoingBatch (string address, ServiceRequest header, IReadOnlyList<SdsMessage> parts, string? text)
    {
      Address = address ?? throw new BosMonArgumentNullException (StringTable.GetString2 (444646096));
      Header = header ?? throw new BosMonArgumentNullException (StringTable.GetString2 (444645920));
      Parts = parts ?? throw new BosMonArgumentNullException (StringTable.GetString2 (444645944));
      // An empty part list is rejected, so SendBatchAsync can always announce the last part.
      if (parts.Count == 0)
      {
        throw new BosMonArgumentException (StringTable.GetString2 (444645944));
      }
      Text = text;
    }

    // The part of the original text covered by the first count segments
    public string GetPartText (int count)
    {
      // Every part is expected to hold an ExtensionBlock, as oversized batches do. prefixLength is
      // the prefix added before splitting: with a prefix of P characters and a first segment of
      // 130, one sent part yields the first 130 - P characters of Text.
      List<string> texts = Parts.Select (part => ((ExtensionBlock) ((MessageFrame) part.Message).Body).Text ()).ToList ();
      int prefixLength = texts.Sum (text => text.Length) - Text!.Length;
      int length = texts.Take (count).Sum (text => text.Length) - prefixLength;
      // Clamped at zero for the case where the sent segments hold nothing beyond the prefix.
      return Text.Substring (0, Math.Max (0, length));
    }
  }

  /// <summary>
  /// A sent PDU awaiting its report: the reference and optional index used for matching, the text
  /// that failure messages show, and whether a failure is only logged.
  /// </summary>
  private sealed class SentRecord
  {
    public readonly int Reference;
    public readonly string Text;
    public readonly byte? Index;
    public readonly bool NeedsFallback;

    public SentRecord (int reference, string text, byte? index, bool needsFallback)
    {
      Reference = reference;
      Text = text;
      Index = index;
      NeedsFallback = needsFallback;
    }
  }

  /// <summary>
  /// The PDU currently holding the send chain. Completion runs its continuations asynchronously, so
  /// whoever completes it does not resume the send on its own thread.
  /// </summary>
  private sealed class PendingRequest
  {
    public int? RequestId;
    public readonly TaskCompletionSource<bool> Completion = new TaskCompletionSource<bool> (TaskCreationOptions.RunContinuationsAsynchronously);
    public readonly DateTime Started = DateTime.UtcNow;
  }
}
