using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using TetraInput;
using TetraInput.Utils;
using TetraInput.Models;
using BosMon.Data;
using BosMon.Exceptions;
using BosMon.Gui;

/// <summary>
/// Die Info-Seite des TETRA-Geräts: Gerätedaten, Gespräche, Anfragen und angemeldete Gruppen.
/// </summary>
sealed partial class TetraMonitorForm : Form {
    /// <summary>
    /// Zugriff auf das Gerät für Datenabfrage und Steuerung (Ausgang).
    /// </summary>
    public readonly TetraSource Client;
    /// <summary>
    /// Aktuelle Gesprächsdaten, um die Gesprächsdauer aktuell anzuzeigen.
    /// </summary>
    private ITetraTalkingData currentTalking;

    public TetraMonitorForm(ITetraPort port) {
        if(port==null)
            throw new BosMonArgumentNullException(nameof(port));
        // The cast throws InvalidCastException if the port is not a TetraSource. The null check
        // above only covers null.
        Client=(TetraSource)port;
        InitializeComponent();
    }

    /// <summary>
    /// Every handler added here must be removed again in FormClosing, so the transport and the
    /// monitor do not keep the closed form alive.
    /// </summary>
    void RegisterEvents() {
        Client.GetDevice().GetTransport().AddExpired(this.OnCommandChanged);
        Client.GetDevice().GetTransport().AddExecuted(this.OnCommandChanged);
        Client.GetDevice().GetTransport().AddDropped(this.OnCommandChanged);
        Client.GetDevice().GetTransport().AddFailed(this.OnCommandChanged);
        Client.GetDevice().GetTransport().AddSessionClosed(this.OnSessionClosed);

        Client.GetTalkingMonitor().AddTalkUpdated(this.OnTalkingUpdate);
        Client.GetTalkingMonitor().AddTalkStarted(this.OnTalkingBegin);
        Client.GetTalkingMonitor().AddTalkEnded(this.OnTalkingEnd);
    }

    /// <summary>
    /// Eine abgeschlossene Anfrage in die Liste übernehmen und die Infotabelle aktualisieren.
    /// </summary>
    void OnSessionClosed(object sender, IDeviceRequest request) {
        // Transport events can arrive on a non-UI thread, so the call is marshalled back to the
        // form's thread before any list is touched. BeginInvoke does not block the raising thread.
        if(this.InvokeRequired) {
            this.BeginInvoke((Action<object, IDeviceRequest>)this.OnSessionClosed, sender, request);
        } else {
            InsertRequest(lvCalls, request);
            UpdateInfo();
        }
    }

    /// <summary>
    /// Die Ereignisbehandlung für jedes Update von jedem Befehl, sodass der User immer den aktuellen Stand sieht.
    /// </summary>
    void OnCommandChanged(object sender, IDeviceSession session) {
        if(this.InvokeRequired) {
            this.BeginInvoke((Action<object, IDeviceSession>)this.OnCommandChanged, sender, session);
        } else {
            UpdateCommandList();
            UpdateInfo();
            // The group tree is rebuilt only after a session that carries a group list, because a
            // full rebuild clears the tree.
            if(session is TetraInput.Models.IGroupList) {
                UpdateGroupList();
            }
        }
    }

    /// <summary>
    /// Zeit und Kennung des letzten Anrufers.
    /// </summary>
    void ShowCurrentTalking(ITetraTalkingData talking) {
        if(talking==null) {
            labelTalking.Text="-";
            return;
        }
        var time=TetraInput.Utils.Misc.UtcTicksToLocalTimeString(talking.UtcTimestampBegin);
        // The label text is built first and read back through text, and the duration is appended
        // to it.
        labelTalking.Text = "Talking since " + time + ", " + talking.CallingParty + ", ";
        var text=labelTalking.Text;
        // The OPTA part is added only when one is known, so no empty ", " segment appears.
        if(talking.CallingOpta != null) {
            text += talking.CallingOpta + ", ";
        }
        // The shown duration is measured against the current clock rather than an end time. The
        // refresh timer calls this every second so the count keeps advancing. For example, a call
        // that began 90 s ago shows a 90 s duration.
        text += TetraInput.Utils.Misc.TicksToDurationString(DateTime.UtcNow.Ticks - talking.UtcTimestampBegin);
        labelTalking.Text = text;
    }

    /// <summary>
    /// Füge einen neuen Datensatz in die Liste hinzu, immer zuoberst einfügen.
    /// </summary>
    void AddTalkingEntry(ITetraTalkingData talking) {
        var lvi=new System.Windows.Forms.ListViewItem(new string[] {
        TetraInput.Utils.Misc.UtcTicksToLocalTimeString(talking.UtcTimestampBegin), talking.CallingParty+" / "+ talking.CallingOpta,
        string.Empty,
        TetraInput.Utils.Misc.TicksToDurationString(talking.UtcTimestampEnd - talking.UtcTimestampBegin)
        });
        lvi.Tag = talking;
        lvTalking.Items.Insert(0, lvi);
        // The history keeps at most 1000 calls. The newest call sits on top, so the oldest rows
        // are removed from the end.
        while(lvTalking.Items.Count>1000) {
            lvTalking.Items.RemoveAt(lvTalking.Items.Count-1);
        }
    }

    void OnTalkingEnd(object sender, TalkingEventArgs e) {
        if(this.InvokeRequired) {
            this.BeginInvoke((TalkingEventHandler)this.OnTalkingEnd, sender, e);
        } else {
            // Beim Beenden den aktuellen Rufplatz wegräumen.
            ShowCurrentTalking(null);
            // Letzten Ruf anzeigen, zuoberst einfügen.
            AddTalkingEntry(e.Data);
            // Clearing this stops the refresh timer from redrawing a call that has already ended.
            currentTalking=null;
        }
    }

    void OnTalkingBegin(object sender, TalkingEventArgs e) {
        if(this.InvokeRequired) {
            this.BeginInvoke((TalkingEventHandler)OnTalkingBegin, sender, e);
        } else {
            ShowCurrentTalking(e.Data);
            // Stored so the one-second timer can keep updating the running duration between update
            // events.
            currentTalking=e.Data;
        }
    }

    void OnTalkingUpdate(object sender, TalkingEventArgs e) {
        if(this.InvokeRequired) {
            this.BeginInvoke((TalkingEventHandler)OnTalkingUpdate, sender, e);
        } else {
            ShowCurrentTalking(e.Data);
            currentTalking=e.Data;
        }
    }

    /// <summary>
    /// Lese die letzten empfangenen Nachrichten.
    /// </summary>
    void FillRequests(BosMonListView listView, IEnumerable<IDeviceRequest> requests) {
        using (new ListViewBeginEndUpdateHelper(listView)) {
            listView.Items.Clear();
            // Zuoberst einfügen.
            foreach(var i in requests) {
                // The requests are inserted at index 0 one by one, so the last element of the
                // sequence ends up at the top.
                listView.Items.Insert(0, new System.Windows.Forms.ListViewItem(new string[] {
                        TetraInput.Utils.Misc.UtcTicksToLocalTimeString(i.UtcTimestampBegin), i.ToString()
                }) { Tag = i });
            }
        }
    }

    /// <summary>
    /// Daten vom Gerät erhalten als Abfrage-Antwort.
    /// </summary>
    void InsertRequest(BosMonListView listView, IDeviceRequest request) {
        listView.Items.Insert(0, new System.Windows.Forms.ListViewItem(new string[] {
        TetraInput.Utils.Misc.UtcTicksToLocalTimeString(request.UtcTimestampBegin),
        request.ToString()
        }) { Tag = request });
        // The list is capped at the transport's MaxBatchSize, dropping the oldest rows from the
        // bottom. With a cap of 50 and 51 rows, one row is removed.
        while(listView.Items.Count>Client.GetDevice().GetTransport().MaxBatchSize) {
            listView.Items.RemoveAt(listView.Items.Count-1);
        }
    }

    int GetStatusImageIndex(OperationStatus status) {
        // The icon index follows the image order in ilStatus: Error or Timeout give 1, Success
        // gives 0, and any other status gives 2.
        return (status==OperationStatus.Fail || status==OperationStatus.Timeout) ? 1 : (status==OperationStatus.Success ? 0 : 2);
    }

    void FillCommands(BosMonListView listView, IEnumerable<IDeviceSession> sessions) {
        using (new ListViewBeginEndUpdateHelper(listView)) {
            listView.Items.Clear();
            // Bei Anfragen immer an der ersten Stelle einfügen!
            foreach(var i in sessions) {
                // Each row's Tag holds its session, and UpdateCommands keeps it matched to the
                // current list.
                listView.Items.Insert(0, new System.Windows.Forms.ListViewItem(new string[] {
                        TetraInput.Utils.Misc.UtcTicksToLocalTimeString(i.UtcTimestampBegin),
                        i.ToString(), i.Connect().ToString()
                    }, GetStatusImageIndex(i.Connect())) { Tag = i });
            }
        }
    }

    /// <summary>
    /// Zustand der Anfragen aktualisieren, daher bestehende Elemente aktualisieren.
    /// </summary>
    void UpdateCommands(BosMonListView listView, IList<IDeviceSession> sessions) {
        using (new ListViewBeginEndUpdateHelper(listView)) {
            foreach(System.Windows.Forms.ListViewItem lvi in listView.Items) {
                // FillCommands inserts every row at the top, so row k shows the session at
                // sessions.Count-1-k. The row's Tag is moved to that session.
                var ar = sessions[sessions.Count - 1 - lvi.Index];
                lvi.Tag = ar;
                lvi.SubItems[0].Text = TetraInput.Utils.Misc.UtcTicksToLocalTimeString(ar.UtcTimestampBegin);
                if(lvi.SubItems[1].Text != ar.ToString()) {
                    lvi.SubItems[1].Text = ar.ToString();
                }
                if(lvi.SubItems[2].Text != ar.Connect().ToString()) {
                    lvi.SubItems[2].Text = ar.Connect().ToString();
                }
                lvi.ImageIndex = GetStatusImageIndex(ar.Connect());
            }
        }
    }

    void InitInfoRows() {
        lvInfo.Items.Add(new System.Windows.Forms.ListViewItem(new string[] { "Connection", string.Empty }));
        lvInfo.Items.Add(new System.Windows.Forms.ListViewItem(new string[] { "Manufacturer", string.Empty }));

        lvInfo.Items.Add(new System.Windows.Forms.ListViewItem(new string[] { "Model", string.Empty }));
        lvInfo.Items.Add(new System.Windows.Forms.ListViewItem(new string[] { "Serial number", string.Empty }));
        lvInfo.Items.Add(new System.Windows.Forms.ListViewItem(new string[] { "Version", string.Empty }));
        lvInfo.Items.Add(new System.Windows.Forms.ListViewItem(new string[] { "RSSI", string.Empty }));
        lvInfo.Items.Add(new System.Windows.Forms.ListViewItem(new string[] { "ISSI", string.Empty }));
        lvInfo.Items.Add(new System.Windows.Forms.ListViewItem(new string[] { "OPTA", string.Empty }));
        lvInfo.Items.Add(new System.Windows.Forms.ListViewItem(new string[] { "Mode", string.Empty }));
        lvInfo.Items.Add(new System.Windows.Forms.ListViewItem(new string[] { "Groups", string.Empty }));
    }

    /// <summary>
    /// Die aktuellen Werte in der Infotabelle aktualisieren.
    /// </summary>
    void UpdateInfo() {
        // Row positions are fixed by the insertion order in InitInfoRows: 0 Connection, 1
        // Manufacturer, 2 Model, 3 Serial number, 4 Version, 5 RSSI, 6 ISSI, 7 OPTA, 8 Mode, 9
        // Groups. InitInfoRows must run before this, otherwise the indexer throws.
        SetSubItemText(lvInfo.Items[0], Client.GetConnectionSpec());

        SetSubItemText(lvInfo.Items[1], Client.GetDevice().ManufacturerInformation?.ManufacturerInformation);
        SetSubItemText(lvInfo.Items[2], Client.GetDevice().ModelIdentification?.ModelName);
        SetSubItemText(lvInfo.Items[3], Client.GetDevice().SerialNumber?.SerialNumber);
        SetSubItemText(lvInfo.Items[4], Client.GetDevice().DeviceVersion?.Version);
        SetSubItemText(lvInfo.Items[7], Client.GetDevice().OptaInformation?.Opta);
        SetSubItemText(lvInfo.Items[6], Client.GetDevice().DeviceItsi?.Issi);
        // Einfache RSSI-Anzeige.
        SetSubItemText(lvInfo.Items[5], Client.GetDevice().SignalStrength?.RssidBm.ToString());
        SetSubItemText(lvInfo.Items[8], Client.GetDevice().OperationMode?.Mode.ToString());
        SetSubItemText(lvInfo.Items[9], GetActiveGroupsText());
    }

    /// <summary>
    /// Die aktiven Gruppen als Anzeigetext.
    /// </summary>
    private string GetActiveGroupsText() {
        var groups=Client.GetDevice().ActiveGroups;
        if(groups!=null) {
            return string.Join(", ", groups.Select(g => TetraInput.Utils.GssiDescriptionUtils.GetDisplayName(g.Gssi)));
        }
        // A single space is returned instead of an empty string, matching SetSubItemText's
        // fallback for null.
        return " ";
    }

    /// <summary>
    /// Angemeldete Gruppen anzeigen lassen.
    /// </summary>
    void UpdateGroupList() {
        this.tvGroupList.BeginUpdate();
        try {
            tvGroupList.Nodes.Clear();
            var groupList=Client.GetDevice().GroupListTMO?.GroupsTree;
            if(groupList!=null) {
                foreach(var region in groupList.Values) {
                    var regionNode = new System.Windows.Forms.TreeNode(region.Name);
                    foreach(var group in region.Groups.Values) {
                        // Tag holds the group's Gtsi so the node can be mapped back to its group.
                        var groupNode = new System.Windows.Forms.TreeNode(group.Name) { Tag = group.Gtsi };
                        regionNode.Nodes.Add(groupNode);
                    }
                    tvGroupList.Nodes.Add(regionNode);
                }
            }
        } finally {
            // finally makes sure EndUpdate always runs, even if reading the tree throws, so the
            // view is never left with drawing suspended.
            tvGroupList.EndUpdate();
        }
    }

    /// <summary>
    /// Befehle des Geräts anzeigen.
    /// Bleibt die Anzahl an Einträgen gleich, werden bestehende Einträge lediglich aktualisiert.
    /// </summary>
    void UpdateCommandList() {
        var ar=Client.GetDevice().GetTransport().Commands().ToArray();
        // A change in count rebuilds the whole list. With an equal count, the rows are matched to
        // the current sessions by position, and only their time, text, icon and tag are refreshed.
        if(ar.Length != lvStatus.Items.Count) {
            FillCommands(lvStatus, ar);
        } else {
            UpdateCommands(lvStatus, ar);
        }
    }

    void UpdateRequestList() {
        var ar=Client.GetDevice().GetTransport().Requests().ToArray();
        // Unlike the command list, this list is rebuilt only when the count differs. Entries with
        // an unchanged count are left as they are.
        if(ar.Length != lvCalls.Items.Count) {
            FillRequests(lvCalls, ar);
        }
    }

    void bOK_Click(object sender, EventArgs e) {
        Close();
    }

    void tbRawCommand_TextChanged(object sender, EventArgs e) {
        // Send is enabled only while there is text, so an empty command cannot be sent from the
        // button.
        bSendRaw.Enabled=tbRawCommand.Text.Length>0;
    }

    void bSendRaw_Click(object sender, EventArgs e) {
        Client.GetDevice().SendCommand(new SourceFileLogEntry(tbRawCommand.Text));
    }
}
