/*
 * Works out who is talking on the radio from device requests that reach OnRequest once Start
 * subscribes it to the dispatcher. Incoming-call, status and settings messages are collected per
 * call id in the nested CallRecord dictionary. Grant messages later read that record to resolve
 * the called party, identity type and priority and to begin a talk. Other messages pause, resume,
 * relabel or end the one active talk, and the started, updated and ended events fire as it
 * changes. Stop or FinishTracking ends the active talk and flags the per-call state to be cleared
 * at the start of the next request.
 */
using BosMon.Data;
using BosMon.Exceptions;
using BosMon.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TetraInput.Models;

internal sealed class TalkingTracker
{
    private readonly TetraSource source;
    private readonly CommandDispatcher dispatcher;
    /// <summary>
    /// Keyed by call id. Holds the nested CallRecord, not global::CallRecord: it gathers the
    /// messages seen for a call before its grant arrives.
    /// </summary>
    private readonly Dictionary<int, CallRecord> calls = new Dictionary<int, CallRecord>();
    /// <summary>
    /// Set to 1 by FinishTracking and swapped back to 0 by ResetIfPending, so the clearing is
    /// requested in one place and done on the request path.
    /// </summary>
    private int resetPending;
    /// <summary>
    /// Last ShortLogRecord or ResourceLabel seen. UpdateTalkingParty and the ValueParser branch
    /// read its call id and UtcTimestampEnd.
    /// </summary>
    private ITransmissionGrant currentGrant;
    /// <summary>
    /// Read with Volatile.Read and taken with Interlocked.Exchange in EndTalk, so a given talk is
    /// ended and reported once.
    /// </summary>
    private global::CallRecord activeTalk;
    /// <summary>
    /// Not cleared when a talk ends, so every comparison against it is paired with a non-null
    /// active talk.
    /// </summary>
    private int activeCallId;
    /// <summary>
    /// Talk ended by a matching TxPermissionParser. It is kept with its call id so a StatusResponse
    /// carrying the same id can resume it.
    /// </summary>
    private global::CallRecord pausedTalk;
    private int pausedCallId;
    private EventHandler<TalkingEventArgs> talkStarted;
    private EventHandler<TalkingEventArgs> talkUpdated;
    private EventHandler<TalkingEventArgs> talkEnded;
    private LogPublisher monitor;
    private bool started = false;

    public TalkingTracker(TetraSource source, CommandDispatcher dispatcher)
    {
        // Both dependencies are required: the source supplies the device, settings and groups, and
        // the dispatcher delivers the requests.
        if (source == null) throw new BosMonArgumentNullException(StringTable.GetString2(444650471));
        if (dispatcher == null) throw new BosMonArgumentNullException(StringTable.GetString2(444650169));
        this.source = source;
        this.dispatcher = dispatcher;

    }

    public ITransmissionGrant GetCurrentGrant()
    {
        return currentGrant;

    }

    private void SetCurrentGrant(ITransmissionGrant grant)
    {
        currentGrant = grant;

    }

    public global::CallRecord GetActiveTalk()
    {
        global::CallRecord talk = Volatile.Read(ref activeTalk);
        return talk;

    }

    /// <summary>
    /// Lock-free subscribe: combine onto a snapshot and publish it with CompareExchange. If another
    /// thread changed the field in between, the returned value becomes the new snapshot and the
    /// loop retries. The other five add and remove methods use the same loop.
    /// </summary>
    public void AddTalkStarted(EventHandler<TalkingEventArgs> handler)
    {
        EventHandler<TalkingEventArgs> current = talkStarted;
        EventHandler<TalkingEventArgs> previous;
        do
        {
            previous = current;
            EventHandler<TalkingEventArgs> combined = (EventHandler<TalkingEventArgs>)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref talkStarted, combined, previous);
        } while (current != previous);
    }

    /// <summary>
    /// Same retry loop as AddTalkStarted, using Delegate.Remove. Removing a handler that is not
    /// subscribed leaves the list as it is.
    /// </summary>
    public void RemoveTalkStarted(EventHandler<TalkingEventArgs> handler)
    {
        EventHandler<TalkingEventArgs> current = talkStarted;
        EventHandler<TalkingEventArgs> previous;
        do
        {
            previous = current;
            EventHandler<TalkingEventArgs> remaining = (EventHandler<TalkingEventArgs>)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref talkStarted, remaining, previous);
        } while (current != previous);
    }

    public void AddTalkUpdated(EventHandler<TalkingEventArgs> handler)
    {
        EventHandler<TalkingEventArgs> current = talkUpdated;
        EventHandler<TalkingEventArgs> previous;
        do
        {
            previous = current;
            EventHandler<TalkingEventArgs> combined = (EventHandler<TalkingEventArgs>)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref talkUpdated, combined, previous);
        } while (current != previous);
    }

    public void RemoveTalkUpdated(EventHandler<TalkingEventArgs> handler)
    {
        EventHandler<TalkingEventArgs> current = talkUpdated;
        EventHandler<TalkingEventArgs> previous;
        do
        {
            previous = current;
            EventHandler<TalkingEventArgs> remaining = (EventHandler<TalkingEventArgs>)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref talkUpdated, remaining, previous);
        } while (current != previous);
    }

    public void AddTalkEnded(EventHandler<TalkingEventArgs> handler)
    {
        EventHandler<TalkingEventArgs> current = talkEnded;
        EventHandler<TalkingEventArgs> previous;
        do
        {
            previous = current;
            EventHandler<TalkingEventArgs> combined = (EventHandler<TalkingEventArgs>)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref talkEnded, combined, previous);
        } while (current != previous);
    }

    public void RemoveTalkEnded(EventHandler<TalkingEventArgs> handler)
    {
        EventHandler<TalkingEventArgs> current = talkEnded;
        EventHandler<TalkingEventArgs> previous;
        do
        {
            previous = current;
            EventHandler<TalkingEventArgs> remaining = (EventHandler<TalkingEventArgs>)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref talkEnded, remaining, previous);
        } while (current != previous);
    }

    public LogPublisher GetMonitor()
    {
        return monitor;

    }

    public void SetMonitor(LogPublisher publisher)
    {
        monitor = publisher;

    }

    /// <summary>
    /// The started flag makes repeated calls no-ops, so OnRequest is subscribed at most once
    /// between Stop calls.
    /// </summary>
    public void Start()
    {
        if (!started)
        {
            GetMonitor()?.LogRegistered();
            started = true;
            dispatcher.AddSessionClosed(OnRequest);
        }

    }

    public void Stop()
    {
        if (started)
        {
            GetMonitor()?.LogUnregistered();
            started = false;
            // Unsubscribes before FinishTracking, so requests that arrive afterwards no longer
            // reach OnRequest.
            dispatcher.RemoveSessionClosed(OnRequest);
            FinishTracking();
        }

    }

    /// <summary>
    /// Ends the active talk at the current UTC ticks. A failure here, for example from a talkEnded
    /// handler, is logged rather than thrown, so the grant is still cleared and the reset is still
    /// flagged.
    /// </summary>
    public void FinishTracking()
    {
        try
        {
            DateTime now = DateTime.UtcNow;
            long ticks = now.Ticks;
            EndTalk(ticks);
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, StringTable.GetString2(444658659), StringTable.GetString2(444658676), ex);
        }

        SetCurrentGrant(null);
        // The dictionary and the paused talk are not cleared here. They are cleared by
        // ResetIfPending when the next request is handled.
        Interlocked.Exchange(ref resetPending, 1);
    }

    private void ResetIfPending()
    {
        // Exchange reads and clears the flag in one step, so each flag setting causes exactly one
        // clear. The active talk and grant are left alone because FinishTracking already dropped
        // them.
        if (Interlocked.Exchange(ref resetPending, 0) != 0)
        {
            calls.Clear();
            pausedTalk = null;
        }

    }

    /// <summary>
    /// Dispatches by concrete request type. The first matching type is handled and returns, and
    /// unmatched types are ignored. Any exception is logged here instead of reaching the
    /// dispatcher.
    /// </summary>
    private void OnRequest(object sender, IDeviceRequest request)
    {
        try
        {
            // Runs before any lookup, so a reset flagged by FinishTracking never lets stale
            // per-call state feed a new grant.
            ResetIfPending();
            IncomingCall incomingCall = request as IncomingCall;
            if (incomingCall != null)
            {
                CallRecord call = GetOrCreateCall(incomingCall.CallConnectInstance);
                // A repeated incoming call for the same id is merged with the stored one through
                // MergeFrom before it replaces it.
                if (call.GetIncomingCall() != null)
                {
                    incomingCall.MergeFrom(call.GetIncomingCall());
                }

                call.SetIncomingCall(incomingCall);
                return;
            }

            CallStatusRecord statusRecord = request as CallStatusRecord;
            if (statusRecord != null)
            {
                GetOrCreateCall(statusRecord.GetResourceId()).SetAssignment(statusRecord);
                return;
            }

            SettingsMessageParser settingsMessage = request as SettingsMessageParser;
            if (settingsMessage != null)
            {
                // Settings messages are filed under the value their GetVersion returns and kept as
                // the call's binding.
                GetOrCreateCall(settingsMessage.GetVersion()).SetBinding(settingsMessage);
                return;
            }

            CallIdentityRecord identityRecord = request as CallIdentityRecord;
            if (identityRecord != null)
            {
                // The call is finished: its collected state is dropped, any paused talk for it is
                // discarded unused, and its active talk is ended at the record's begin time.
                calls.Remove(identityRecord.GetCallId());
                TakePausedTalk(identityRecord.GetCallId());
                EndTalkIfActive(identityRecord.GetCallId(), identityRecord.UtcTimestampBegin);
                return;
            }

            ShortLogRecord shortLog = request as ShortLogRecord;
            if (shortLog != null)
            {
                // A fresh grant for the call discards a paused talk, so a later StatusResponse can
                // no longer resume it. The grant is stored before HandleGrant, which may start a
                // new talk.
                if (shortLog.TxGrant == TX_GRANT.Granted || shortLog.TxGrant == TX_GRANT.GrantedToAnother)
                {
                    TakePausedTalk(shortLog.CallConnectInstance);
                }

                SetCurrentGrant(shortLog);
                HandleGrant(shortLog);
                return;
            }

            ResourceLabel resourceLabel = request as ResourceLabel;
            if (resourceLabel != null)
            {
                // Unlike ShortLogRecord, a resource label ends the call's active talk first and
                // discards its paused talk whatever the grant value, before the grant is handled.
                EndTalkIfActive(resourceLabel.CallConnectInstance, resourceLabel.UtcTimestampBegin);
                TakePausedTalk(resourceLabel.CallConnectInstance);
                SetCurrentGrant(resourceLabel);
                HandleGrant(resourceLabel);
                return;
            }

            TxPermissionParser permission = request as TxPermissionParser;
            if (permission != null)
            {
                HandleTxPermission(permission);
                return;
            }

            StatusResponse statusResponse = request as StatusResponse;
            if (statusResponse != null)
            {
                HandleStatus(statusResponse);
                return;
            }

            TxGrantStatus grantStatus = request as TxGrantStatus;
            if (grantStatus != null)
            {
                // Relabels the active talker's opta only when UpdateTalkingParty's checks on call
                // id, grant time and own device all pass.
                UpdateTalkingParty(grantStatus.GetGrantLabel(), grantStatus.GetGrantId(), grantStatus.UtcTimestampEnd);
                return;
            }

            ValueParser valueParser = request as ValueParser;
            if (valueParser != null)
            {
                if (valueParser.GetKey() == StringTable.GetString2(444658624))
                {
                    // With no current grant the call id is null, and a null never equals
                    // activeCallId, so nothing is updated.
                    UpdateTalkingParty(valueParser.GetValue(), GetCurrentGrant()?.CallConnectInstance, valueParser.UtcTimestampEnd);
                    return;
                }

                return;
            }

            TxPermissionReply permissionReply = request as TxPermissionReply;
            if (permissionReply != null)
            {
                // A permission reply ends the active talk of the session it names; other sessions
                // are unaffected.
                EndTalkIfActive(permissionReply.GetSessionId(), permissionReply.UtcTimestampBegin);
                return;
            }
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, StringTable.GetString2(444658659), StringTable.GetString2(444653269), ex);
        }

    }

    /// <summary>
    /// Resolves the comms type from the incoming call, then the assignment, then the binding,
    /// taking the first that has one. The call record may be missing, since TryGetValue leaves it
    /// null. Grant values other than Granted and GrantedToAnother change nothing here.
    /// </summary>
    private void HandleGrant(ITransmissionGrant grant)
    {
        calls.TryGetValue(grant.CallConnectInstance, out CallRecord call);
        COMMS_TYPE? assignmentType;
        bool individual;
        COMMS_TYPE? incomingType = call?.GetIncomingCall()?.CommsType;
        COMMS_TYPE? resolvedType;
        if (!incomingType.HasValue)
        {
            assignmentType = call?.GetAssignment()?.GetCommsType();
            if (!assignmentType.HasValue)
            {
                resolvedType = call?.GetBinding()?.GetCommsType();
            }
            else
            {
                resolvedType = assignmentType;
            }

        }
        else
        {
            resolvedType = incomingType;
        }

        COMMS_TYPE? commsType = resolvedType;
        // individual is true for PointToPoint or IndividualCallWithoutPresenceCheck. It decides
        // both how parties are resolved and how the called type is set.
        individual = (commsType.GetValueOrDefault() == COMMS_TYPE.PointToPoint & commsType.HasValue) || (commsType.GetValueOrDefault() == COMMS_TYPE.IndividualCallWithoutPresenceCheck);
        if (grant.TxGrant == TX_GRANT.GrantedToAnother)
        {
            HandleGrantedToAnother(grant, call, individual);
            return;
        }

        if (grant.TxGrant == TX_GRANT.Granted)
        {
            HandleGranted(grant, call, individual);
            return;
        }

    }

    /// <summary>
    /// Another party holds the grant, so grant.TPI becomes the calling party. For an individual
    /// call the called party is this device's own ISSI. For a group call it is the incoming call's
    /// called party, else the assignment's called SSI, else the default group with priority 0.
    /// </summary>
    private void HandleGrantedToAnother(ITransmissionGrant grant, CallRecord call, bool individual)
    {
        string calledParty;
        CALLED_PARTY_IDENTITY_TYPE calledType;
        int priority;
        bool external;
        int? callPriority;
        if (individual)
        {
            string ownIssi = source.GetDevice()?.DeviceItsi?.Issi;
            calledParty = ownIssi;
            calledType = CALLED_PARTY_IDENTITY_TYPE.SSI;
            IIncomingCallNotification incoming = call.GetIncomingCall();
            int? incomingPriority;
            if (incoming == null)
            {
                incomingPriority = default(int?);
            }
            else
            {
                incomingPriority = incoming.Priority;
            }

            // Priority falls back from the incoming call to the assignment's GetSequence, and to 0
            // when neither gives one.
            callPriority = incomingPriority;
            int resolvedPriority;
            if (!callPriority.HasValue)
            {
                CallStatusRecord assignment = call.GetAssignment();
                int? assignmentPriority;
                if (assignment == null)
                {
                    assignmentPriority = default(int?);
                }
                else
                {
                    assignmentPriority = assignment.GetSequence();
                }

                resolvedPriority = assignmentPriority.GetValueOrDefault();
            }
            else
            {
                resolvedPriority = callPriority.GetValueOrDefault();
            }

            priority = resolvedPriority;
        }
        else if (call?.GetIncomingCall() != null)
        {
            calledParty = call.GetIncomingCall().CalledParty;
            // A missing called type falls back to the enum's default value.
            calledType = call.GetIncomingCall().CalledPartyType.GetValueOrDefault();
            callPriority = call.GetIncomingCall().Priority;
            priority = callPriority.GetValueOrDefault();
        }
        else if (call != null && (call.GetAssignment()?.GetCalledSsi() != null))
        {
            calledParty = call.GetAssignment().GetCalledSsi();
            calledType = call.GetAssignment().GetCalledPartyIdentityType().GetValueOrDefault();
            callPriority = call.GetAssignment().GetSequence();
            priority = callPriority.GetValueOrDefault();
        }
        else
        {
            calledParty = GetDefaultGroup();
            calledType = CALLED_PARTY_IDENTITY_TYPE.SSI;
            priority = 0;
        }

        // A talker given as an external subscriber number is logged and never starts a talk; it
        // falls through to ending the call's active talk.
        external = (grant.TPIType.GetValueOrDefault() == TPI_TYPE.ExternalSubscriberNumber);
        if (external)
        {
            BosMonLog.WriteLine(LogSeverity.Debug, StringTable.GetString2(444658659), StringTable.GetString2(444653269), StringTable.GetString2(444658633) + grant.TPI + StringTable.GetString2(444658477));
        }

        // A talk starts only when both addresses pass IsValidAddress. Otherwise any active talk on
        // this call is ended at the grant's begin time, so a stale talker is not left active.
        if (global::CallRecord.IsValidAddress(calledParty) && global::CallRecord.IsValidAddress(grant.TPI) && !external)
        {
            BeginTalk(grant, calledParty, calledType, grant.TPI, priority);
            return;
        }

        EndTalkIfActive(grant.CallConnectInstance, grant.UtcTimestampBegin);
    }

    /// <summary>
    /// This device holds the grant, so its own ISSI becomes the calling party. For a group call the
    /// other party is the incoming called party, else the assignment's called SSI, else the default
    /// group. For an individual call it is the incoming caller, else the assignment's called SSI.
    /// </summary>
    private void HandleGranted(ITransmissionGrant grant, CallRecord call, bool individual)
    {
        string otherParty;
        CALLED_PARTY_IDENTITY_TYPE? noType;
        int? assignmentPriority;
        string ownIssi = source.GetDevice()?.DeviceItsi?.Issi;
        string resolvedParty;
        if (!individual)
        {
            resolvedParty = call?.GetIncomingCall()?.CalledParty ?? call?.GetAssignment()?.GetCalledSsi() ?? GetDefaultGroup();
        }
        else
        {
            resolvedParty = call.GetIncomingCall()?.CallingParty ?? call.GetAssignment()?.GetCalledSsi();
        }

        otherParty = resolvedParty;
        // A non-empty but invalid party is only logged at debug level. The check below then ends
        // the call's active talk instead of starting one.
        if (!string.IsNullOrEmpty(otherParty) && !global::CallRecord.IsValidAddress(otherParty))
        {
            BosMonLog.WriteLine(LogSeverity.Debug, StringTable.GetString2(444658659), StringTable.GetString2(444653269), StringTable.GetString2(444658437) + otherParty + StringTable.GetString2(444658477));
        }

        if (global::CallRecord.IsValidAddress(ownIssi) && global::CallRecord.IsValidAddress(otherParty))
        {
            CALLED_PARTY_IDENTITY_TYPE calledType;
            int priority;
            CALLED_PARTY_IDENTITY_TYPE? incomingType;
            CALLED_PARTY_IDENTITY_TYPE resolvedType;
            // A group call takes the called type from the incoming call, then from the assignment,
            // and otherwise the enum's default value. An individual call is always SSI.
            if (!individual)
            {
                CALLED_PARTY_IDENTITY_TYPE? incomingCalledType;
                if (call == null)
                {
                    noType = default(CALLED_PARTY_IDENTITY_TYPE?);
                    incomingCalledType = noType;
                }
                else
                {
                    IIncomingCallNotification incoming = call.GetIncomingCall();
                    if (incoming == null)
                    {
                        noType = default(CALLED_PARTY_IDENTITY_TYPE?);
                        incomingCalledType = noType;
                    }
                    else
                    {
                        incomingCalledType = incoming.CalledPartyType;
                    }

                }

                incomingType = incomingCalledType;
                if (!incomingType.HasValue)
                {
                    CALLED_PARTY_IDENTITY_TYPE? assignmentType;
                    if (call == null)
                    {
                        noType = default(CALLED_PARTY_IDENTITY_TYPE?);
                        assignmentType = noType;
                    }
                    else
                    {
                        CallStatusRecord assignment = call.GetAssignment();
                        if (assignment == null)
                        {
                            noType = default(CALLED_PARTY_IDENTITY_TYPE?);
                            assignmentType = noType;
                        }
                        else
                        {
                            assignmentType = assignment.GetCalledPartyIdentityType();
                        }

                    }

                    resolvedType = assignmentType.GetValueOrDefault();
                }
                else
                {
                    resolvedType = incomingType.GetValueOrDefault();
                }

            }
            else
            {
                resolvedType = CALLED_PARTY_IDENTITY_TYPE.SSI;
            }

            calledType = resolvedType;
            // Priority uses the same fallback as the other grant path: incoming call, then the
            // assignment's GetSequence, then 0.
            int? incomingPriority = call?.GetIncomingCall()?.Priority;
            int resolvedPriority;
            if (!incomingPriority.HasValue)
            {
                assignmentPriority = call?.GetAssignment()?.GetSequence();
                resolvedPriority = assignmentPriority.GetValueOrDefault();
            }
            else
            {
                resolvedPriority = incomingPriority.GetValueOrDefault();
            }

            priority = resolvedPriority;
            BeginTalk(grant, otherParty, calledType, ownIssi, priority);
            return;
        }

        EndTalkIfActive(grant.CallConnectInstance, grant.UtcTimestampBegin);
    }

    /// <summary>
    /// Prefers the GSSI of the first SELECT-type group, else the first group's GSSI. Example:
    /// groups [type X with GSSI 100, SELECT with GSSI 200] gives "200". Returns null with no
    /// device, no list or an empty list. A SELECT group whose GSSI is null also falls through to
    /// the first group.
    /// </summary>
    private string GetDefaultGroup()
    {
        IReadOnlyList<IGroupData> groups = source.GetDevice()?.ActiveGroups;
        string gssi;
        if (groups == null)
        {
            gssi = null;
        }
        else
        {
            IGroupData selectGroup = groups.FirstOrDefault(group => group.GroupType == TETRA_GROUP_TYPE.SELECT);
            gssi = selectGroup?.Gssi;
        }

        if (gssi == null)
        {
            if (groups == null)
            {
                return null;
            }

            IGroupData firstGroup = groups.FirstOrDefault();
            if (firstGroup == null)
            {
                return null;
            }

            gssi = firstGroup.Gssi;
        }

        return gssi;
    }

    private void BeginTalk(ITransmissionGrant grant, string calledParty, CALLED_PARTY_IDENTITY_TYPE calledType, string callingParty, int priority)
    {
        TPI_TYPE? tpiType;
        global::CallRecord talk = new global::CallRecord(source.GetSettings().GetUid());
        talk.SetUtcTimestampBegin(grant.UtcTimestampBegin);
        talk.SetCalledParty(calledParty);
        talk.SetCalledPartyType(calledType);
        talk.SetCallingParty(callingParty);
        talk.SetPriority(priority);
        tpiType = grant.TPIType;
        // The calling type is SSI only when TPIType is exactly SSI. A missing TPIType or any other
        // value gives TSI.
        talk.SetCallingPartyType((tpiType.GetValueOrDefault() == TPI_TYPE.SSI & tpiType.HasValue) ? CALLING_PARTY_IDENTITY_TYPE.SSI : CALLING_PARTY_IDENTITY_TYPE.TSI);
        // The grant's call id becomes the active call id that later end, pause and relabel
        // messages are matched against.
        StartTalk(talk, grant.CallConnectInstance);
    }

    /// <summary>
    /// When the permission's request id matches the active call, the talk is kept as paused under
    /// that id and then ended at the permission's begin time. talkEnded fires, and a matching
    /// StatusResponse may resume the talk later.
    /// </summary>
    private void HandleTxPermission(TxPermissionParser permission)
    {
        global::CallRecord talk = GetActiveTalk();
        if (talk != null && (activeCallId == permission.GetRequestId()))
        {
            pausedTalk = talk;
            pausedCallId = activeCallId;
            EndTalk(permission.UtcTimestampBegin);
        }

    }

    private void HandleStatus(StatusResponse status)
    {
        // TakePausedTalk clears the paused talk whenever the id matches, so a status with any mode
        // other than Continue discards it.
        global::CallRecord paused = TakePausedTalk(status.GetSequenceNumber());
        if (paused != null && (status.GetContinueMode() == TX_CONTINUE.Continue))
        {
            // Resumes with a new record rather than reopening the paused one, so the record
            // already reported through talkEnded keeps its end time. The new record copies the
            // parties, types, opta, priority and source id, and starts at the status time.
            global::CallRecord talk = new global::CallRecord(paused.SourceId);
            talk.SetUtcTimestampBegin(status.UtcTimestampBegin);
            talk.SetCalledParty(paused.CalledParty);
            talk.SetCalledPartyType(paused.GetCalledPartyType());
            talk.SetCallingParty(paused.CallingParty);
            talk.SetCallingPartyType(paused.GetCallingPartyType());
            talk.SetCallingOpta(paused.CallingOpta);
            talk.SetPriority(paused.Priority);
            StartTalk(talk, status.GetSequenceNumber());
        }

    }

    private void StartTalk(global::CallRecord talk, int callId)
    {
        global::CallRecord current = GetActiveTalk();
        if (current != null)
        {
            // The same call and the same caller means a repeated grant: the new record is dropped
            // and no event fires. Otherwise the current talk is ended at the new talk's begin time
            // before the new one takes over.
            if ((activeCallId == callId) && (current.CallingParty == talk.CallingParty))
            {
                return;
            }

            EndTalk(talk.UtcTimestampBegin);
        }

        IOperationMode operationMode = source.GetDevice()?.OperationMode;
        bool directMode;
        if (operationMode == null)
        {
            directMode = false;
        }
        else
        {
            // The flag passed to SetEmergencyFlag is whether the device's operation mode is
            // compatible with DMO. It is false when no device or mode is known.
            directMode = TetraDevice.IsModeCompatible(operationMode.Mode, OPERATION_MODE.DMO);
        }

        talk.SetEmergencyFlag(directMode);
        // The call id is written before the talk is published with Volatile.Write. A reader whose
        // Volatile.Read sees the new talk also sees this id.
        activeCallId = callId;
        Volatile.Write(ref activeTalk, talk);
        talkStarted?.Invoke(this, new TalkingEventArgs(talk));
    }

    /// <summary>
    /// Changes the calling opta only when all of these hold: a talk is active, the opta is non-null
    /// and differs, a grant exists, the call id matches the active call, the message is not earlier
    /// than the grant's UtcTimestampEnd, and the talker is not this device. Only then does
    /// talkUpdated fire.
    /// </summary>
    private void UpdateTalkingParty(string opta, int? callId, long timestamp)
    {
        global::CallRecord talk = GetActiveTalk();
        ITransmissionGrant grant = GetCurrentGrant();
        if (talk != null)
        {
            if (opta != null && (opta != talk.CallingOpta) && (grant != null))
            {
                if (activeCallId == callId)
                {
                    if (grant.UtcTimestampEnd <= timestamp && !IsOwnDevice(talk))
                    {
                        talk.SetCallingOpta(opta);
                        talkUpdated?.Invoke(this, new TalkingEventArgs(talk));
                    }
                }

            }

        }

    }

    private bool IsOwnDevice(global::CallRecord talk)
    {
        string ownIssi = source.GetDevice()?.DeviceItsi?.Issi;
        // An unknown or empty own ISSI counts as not this device.
        return !string.IsNullOrEmpty(ownIssi) && (talk.CallingParty == ownIssi);
    }

    private void EndTalkIfActive(int callId, long timestamp)
    {
        if (GetActiveTalk() != null && activeCallId == callId)
        {
            EndTalk(timestamp);
        }

    }

    private void EndTalk(long timestamp)
    {
        // Exchange takes the talk and clears it in one step, so concurrent callers cannot both end
        // it and raise talkEnded twice.
        global::CallRecord talk = Interlocked.Exchange(ref activeTalk, null);
        if (talk != null)
        {
            // The end time is clamped to the begin time: a talk that began at 1000 and is ended at
            // 900 gets end 1000.
            talk.SetUtcTimestampEnd(Math.Max(talk.UtcTimestampBegin, timestamp));
            talkEnded?.Invoke(this, new TalkingEventArgs(talk));
        }

    }

    /// <summary>
    /// Returns the paused talk and clears it only for a matching id. A different id leaves it
    /// stored and returns null.
    /// </summary>
    private global::CallRecord TakePausedTalk(int callId)
    {
        if (pausedTalk == null || pausedCallId != callId)
        {
            return null;
        }

        global::CallRecord talk = pausedTalk;
        pausedTalk = null;
        return talk;
    }

    /// <summary>
    /// The first message seen for an id creates an empty record, so every message kind for that id
    /// fills the same record.
    /// </summary>
    private CallRecord GetOrCreateCall(int callId)
    {
        CallRecord call;
        if (!calls.TryGetValue(callId, out call))
        {
            call = new CallRecord();
            calls[callId] = call;
        }

        return call;
    }

    /// <summary>
    /// Latest incoming-call, status and settings message for one call. Each setter replaces the
    /// previous value, and any of them may still be null when a grant is handled.
    /// </summary>
    private sealed class CallRecord
    {
        private IIncomingCallNotification incomingCall;
        private CallStatusRecord assignment;
        private SettingsMessageParser binding;

        public IIncomingCallNotification GetIncomingCall()
        {
            return incomingCall;

        }

        public void SetIncomingCall(IIncomingCallNotification value)
        {
            incomingCall = value;

        }

        public CallStatusRecord GetAssignment()
        {
            return assignment;

        }

        public void SetAssignment(CallStatusRecord value)
        {
            assignment = value;

        }

        public SettingsMessageParser GetBinding()
        {
            return binding;

        }

        public void SetBinding(SettingsMessageParser value)
        {
            binding = value;

        }

    }
}
