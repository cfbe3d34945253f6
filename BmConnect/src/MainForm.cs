/*
 * A debug window that lets a user open a websocket connection, drive a device session and send
 * test requests, writing every connection and channel event to a log box. Connect runs Setup,
 * which builds the client, the channel over it and the session manager over the channel, then
 * subscribes this form's handlers. Disconnect runs Teardown, which unsubscribes the handlers and
 * disposes the objects. A one-second timer asks the channel to raise expired requests. A
 * notification labelled "krq" fills the request id box, which Parse Time and House then read as
 * the id to send with.
 */
using BosMon.Exceptions;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Certificate;

internal sealed class MainForm : Form
{
    /// <summary>
    /// These three connection objects stay null until Setup runs, so the request, session and
    /// disconnect buttons need Connect to be clicked first; m_controller is set once in the
    /// constructor.
    /// </summary>
    private WebSocketClient m_websocketClient;
    private WebSocketChannel m_channel;
    private DeviceSessionManager m_sessionManager;
    private BmConnectController m_controller;

    /// <summary>
    /// Controls built in InitializeComponent: textBox1 is the log, textBox6 the request id,
    /// textBox2 the echo payload, button11 and button12 connect and disconnect, and button9 and
    /// button10 drive the session.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private Button button9;
    private TextBox textBox1;
    private Label label1;
    private Button button1;
    private Timer timer1;
    private Button button3;
    private Button button2;
    private Button button6;
    private TextBox textBox6;
    private Button button7;
    private Label label2;
    private Button button4;
    private TextBox textBox2;
    private Label label3;
    private Button button8;
    private GroupBox groupBox1;
    private Button button10;
    private Button button11;
    private Button button12;
    private GroupBox groupBox2;
    private Label label4;
    private Label label5;
    private Button button13;
    private Button button5;

    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="controller"></param>
    public MainForm(BmConnectController controller)
    {
        // A null controller throws before InitializeComponent, so no controls are ever created for
        // a form that cannot work.
        m_controller = controller ?? throw new BosMonArgumentNullException();
        InitializeComponent();
    }

    /// <summary>
    /// Create the connection and hook up its events
    /// </summary>
    void Setup()
    {
        // The certificate is loaded from site.pfx, a relative path, so it resolves against the
        // process's current directory and the constructor throws if the file cannot be read.
        m_websocketClient = new WebSocketClient("0.0.0.0:443");
        X509Certificate2 cert = new X509Certificate2("site.pfx");
        m_websocketClient.SetCertificate(cert);
        m_channel = new WebSocketChannel(m_websocketClient);
        // The session manager is created last because it is given the channel, which in turn wraps
        // the client.
        m_sessionManager = new DeviceSessionManager("https://127.0.0.1:14000/dir", m_channel);

        /* hook up websocket events */
        m_websocketClient.AddOnOpen(ServerStarted);
        m_websocketClient.AddOnClose(ServerClosed);
        m_websocketClient.AddOnMessage(NewDataReceived);

        /* hook up channel events */
        m_channel.AddResponseReceived(Receive_Response);
        m_channel.AddTimedOut(Receive_Timeout);
        m_channel.AddNotificationReceived(Receive_Notification);
        m_channel.AddBinaryReceived(Receive_Binary);
    }

    /// <summary>
    /// Unhook events and release the connection
    /// </summary>
    void Teardown()
    {
        // Handlers are removed before anything is disposed, and the objects are then disposed in
        // reverse order of creation: session manager, channel, client.
        m_websocketClient.RemoveOnOpen(ServerStarted);
        m_websocketClient.RemoveOnClose(ServerClosed);
        m_websocketClient.RemoveOnMessage(NewDataReceived);
        m_channel.RemoveResponseReceived(Receive_Response);
        m_channel.RemoveTimedOut(Receive_Timeout);
        m_channel.RemoveNotificationReceived(Receive_Notification);
        m_channel.RemoveBinaryReceived(Receive_Binary);
        // Clears the session manager's log handler before the manager is disposed.
        m_sessionManager.SetLogHandler(null);
        m_sessionManager.Dispose();
        m_channel.Dispose();
        m_websocketClient.Dispose();
    }

    /// <summary>
    /// Print log message to form
    /// </summary>
    /// <param name="Message"></param>
    public void Log(string Message)
    {
        // Log can be called from any thread; off the UI thread it queues itself with BeginInvoke
        // and returns without waiting. The cast to Action<string> gives the method group a
        // concrete delegate type.
        if (InvokeRequired)
        {
            BeginInvoke((Action<string>)Log, new object[] { Message });
            return;
        }
        // Appending CRLF puts each message on its own line in the multiline box.
        textBox1.AppendText(Message + "\r\n");
    }

    /// <summary>
    /// Callback for printing the size of binary data
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Receive_Binary(object sender, BinaryMessageEventArgs e)
    {
        Log("Binary received: " + e.Data.GetSize().ToString());
    }

    /// <summary>
    /// Callback for printing a reply
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Receive_Response(object sender, ReplyEventArgs e)
    {
        Log("Response: " + e.Reply);
    }

    /// <summary>
    /// Callback for printing a notification
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Receive_Notification(object sender, ResultEventArgs e)
    {
        if (InvokeRequired)
        {
            // Unlike Log, this uses Invoke, which blocks the caller until the UI thread has run
            // the handler. This is needed because the handler writes textBox6 directly.
            Invoke(new BroadcastHandler(Receive_Notification), new object[] { sender, e });
            return;
        }

        Log("Notification: " + e.Result);
        // Only "krq" notifications change the id box; its text is later passed to int.Parse by
        // Parse Time and House.
        if (e.Result.Label == "krq")
        {
            textBox6.Text = e.Result.Payload.ToString();
        }
    }

    /// <summary>
    /// Callback for printing a timed out request
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Receive_Timeout(object sender, AckEventArgs e)
    {
        Log("Timed out: " + e.Request);
    }

    private void NewDataReceived(object sender, WebSocketSharp.MessageEventArgs e)
    {
        Log("Message: " + e.Data);
    }

    private void ServerClosed(object sender, WebSocketSharp.CloseEventArgs e)
    {
        Log("Closed: " + e.Reason);
    }

    private void ServerStarted(object sender, EventArgs e)
    {
        Log("Connected");
    }

    /// <summary>
    /// Callback for expiring pending requests
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Timer1_Tick(object sender, EventArgs e)
    {
        // The timer is enabled from the moment the form is built, so ticks that arrive before
        // Connect, while m_channel is still null, are skipped.
        if (m_channel != null)
        {
            m_channel.RaiseExpiredRequests();
        }
    }

    /// <summary>
    /// Send hello request
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Button1_Click(object sender, EventArgs e)
    {
        StatusRecord krq = new StatusRecord();
        // Each request takes a fresh id from the channel. Parse Time and House instead reuse the
        // id shown in textBox6.
        krq.Id = m_channel.NextId();
        krq.Label = "hello";
        krq.Payload = string.Empty;
        Log("sending KRQ" + krq.ToString());

        // Hello, Query, Ping and Order all pass 2000 and null, Echo passes 0, and the
        // ConfigRequest sends use the one-argument overload.
        m_channel.Send(krq, 2000, null);
    }

    /// <summary>
    /// Send string query
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Button2_Click(object sender, EventArgs e)
    {
        StatusRecord krq = new StatusRecord();
        krq.Id = m_channel.NextId();
        krq.Label = "query";
        krq.Payload = string.Empty;
        Log("sending KRQ" + krq.ToString());

        m_channel.Send(krq, 2000, null);
    }

    /// <summary>
    /// Send ping request
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Button3_Click(object sender, EventArgs e)
    {
        StatusRecord krq = new StatusRecord();
        krq.Id = m_channel.NextId();
        krq.Label = "ping";
        krq.Payload = string.Empty;
        Log("sending KRQ" + krq.ToString());

        m_channel.Send(krq, 2000, null);
    }

    /// <summary>
    /// Send order request
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Button4_Click(object sender, EventArgs e)
    {
        StatusRecord ocrq = new StatusRecord();
        ocrq.Id = m_channel.NextId();
        ocrq.Label = "ocrq";
        ocrq.Payload = string.Empty;
        Log("sending KRQ" + ocrq.ToString());

        m_channel.Send(ocrq, 2000, null);
    }

    /// <summary>
    /// Uses the controller's first handler, so at least one handler must be present.
    /// </summary>
    private void Button5_Click(object sender, EventArgs e)
    {
        /* request the challenge */
        m_controller.Handlers()[0].SetAcmeChallenge("asdf", "fdsa");
    }

    /// <summary>
    /// Send parse time query
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Button6_Click(object sender, EventArgs e)
    {
        ConfigRequest krq = new ConfigRequest();
        // int.Parse throws FormatException on empty or non-numeric text, such as before any "krq"
        // notification has arrived. It throws OverflowException past Int32 range.
        krq.Id = int.Parse(textBox6.Text);
        krq.Label = "krq";
        krq.Payload = "5/12/2012, 12:01:38 PM";
        Log("sending KRQ" + krq.ToString());
        m_channel.Send(krq);
    }

    /// <summary>
    /// Send house roof query
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Button7_Click(object sender, EventArgs e)
    {
        ConfigRequest krq = new ConfigRequest();
        // Same id rule as Parse Time; only the fixed payload differs.
        krq.Id = int.Parse(textBox6.Text);
        krq.Label = "krq";
        krq.Payload = "of the house that Jack Built";
        Log("sending KRQ" + krq.ToString());
        m_channel.Send(krq);
    }

    /// <summary>
    /// Send the payload typed in the form
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Button8_Click(object sender, EventArgs e)
    {
        StatusRecord krq = new StatusRecord();
        krq.Id = m_channel.NextId();
        krq.Label = "echo";
        // The payload is whatever is typed in textBox2, including an empty string.
        krq.Payload = textBox2.Text;
        Log("sending KRQ" + krq.ToString());
        m_channel.Send(krq, 0, null);
    }

    /// <summary>
    /// Start a session
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Button9_Click(object sender, EventArgs e)
    {
        Log("Starting session");
        // Calling this before Connect fails because m_sessionManager is still null.
        m_sessionManager.StartSession();
    }

    /// <summary>
    /// Queue authentication
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Button10_Click(object sender, EventArgs e)
    {
        Log("Authenticating");
        m_sessionManager.QueueAuthentication();
    }

    /// <summary>
    /// Connect
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Button11_Click(object sender, EventArgs e)
    {
        Log("Connecting");
        Setup();
    }

    /// <summary>
    /// Disconnect
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Button12_Click(object sender, EventArgs e)
    {
        Log("Disconnecting");
        Teardown();
    }

    /// <summary>
    /// Create a certificate signing request
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Button13_Click(object sender, EventArgs e)
    {
        // Touches none of the connection fields, so it can run before Connect.
        Certificates.CreateCSR("localhost");
    }

    private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        // Closing only disconnects the client. The null check covers a form closed without ever
        // connecting.
        if (m_websocketClient != null)
        {
            m_websocketClient.Disconnect();
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            // The timer was created inside components, so disposing them also releases the timer.
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Lays out the fixed-size dialog, wires each button to its Click handler and starts the 1000
    /// ms timer.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        button9 = new Button();
        textBox1 = new TextBox();
        label1 = new Label();
        button1 = new Button();
        timer1 = new Timer(components);
        button3 = new Button();
        button2 = new Button();
        button6 = new Button();
        textBox6 = new TextBox();
        button7 = new Button();
        label2 = new Label();
        button4 = new Button();
        textBox2 = new TextBox();
        label3 = new Label();
        button8 = new Button();
        groupBox1 = new GroupBox();
        button10 = new Button();
        button11 = new Button();
        button12 = new Button();
        groupBox2 = new GroupBox();
        label4 = new Label();
        label5 = new Label();
        button13 = new Button();
        button5 = new Button();
        groupBox1.SuspendLayout();
        groupBox2.SuspendLayout();
        SuspendLayout();

        // button9
        button9.Location = new System.Drawing.Point(16, 21);
        button9.Name = "button9";
        button9.Size = new System.Drawing.Size(106, 23);
        button9.TabIndex = 0;
        button9.Text = "Start Session";
        button9.UseVisualStyleBackColor = true;
        button9.Click += Button9_Click;

        // textBox1
        textBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        textBox1.Location = new System.Drawing.Point(3, 247);
        textBox1.Multiline = true;
        textBox1.Name = "textBox1";
        textBox1.ScrollBars = ScrollBars.Both;
        textBox1.Size = new System.Drawing.Size(551, 127);
        textBox1.TabIndex = 1;

        // label1
        label1.AutoSize = true;
        label1.Location = new System.Drawing.Point(12, 231);
        label1.Name = "label1";
        label1.Size = new System.Drawing.Size(28, 13);
        label1.TabIndex = 2;
        label1.Text = "Log:";

        // button1
        button1.Location = new System.Drawing.Point(271, 48);
        button1.Name = "button1";
        button1.Size = new System.Drawing.Size(75, 23);
        button1.TabIndex = 3;
        button1.Text = "Hello";
        button1.UseVisualStyleBackColor = true;
        button1.Click += Button1_Click;

        // timer1
        timer1.Enabled = true;
        timer1.Interval = 1000;
        timer1.Tick += Timer1_Tick;

        // button3
        button3.Location = new System.Drawing.Point(271, 77);
        button3.Name = "button3";
        button3.Size = new System.Drawing.Size(75, 23);
        button3.TabIndex = 4;
        button3.Text = "Ping";
        button3.UseVisualStyleBackColor = true;
        button3.Click += Button3_Click;

        // button2
        button2.Location = new System.Drawing.Point(190, 19);
        button2.Name = "button2";
        button2.Size = new System.Drawing.Size(75, 23);
        button2.TabIndex = 5;
        button2.Text = "Query";
        button2.UseVisualStyleBackColor = true;
        button2.Click += Button2_Click;

        // button6
        button6.Location = new System.Drawing.Point(190, 106);
        button6.Name = "button6";
        button6.Size = new System.Drawing.Size(75, 23);
        button6.TabIndex = 6;
        button6.Text = "Parse Time";
        button6.UseVisualStyleBackColor = true;
        button6.Click += Button6_Click;

        // textBox6
        textBox6.Location = new System.Drawing.Point(84, 108);
        textBox6.Name = "textBox6";
        textBox6.Size = new System.Drawing.Size(100, 20);
        textBox6.TabIndex = 7;

        // button7
        button7.Location = new System.Drawing.Point(271, 106);
        button7.Name = "button7";
        button7.Size = new System.Drawing.Size(75, 23);
        button7.TabIndex = 8;
        button7.Text = "House";
        button7.UseVisualStyleBackColor = true;
        button7.Click += Button7_Click;

        // label2
        label2.AutoSize = true;
        label2.Location = new System.Drawing.Point(11, 111);
        label2.Name = "label2";
        label2.Size = new System.Drawing.Size(67, 13);
        label2.TabIndex = 9;
        label2.Text = "Request Id:";

        // button4
        button4.Location = new System.Drawing.Point(271, 19);
        button4.Name = "button4";
        button4.Size = new System.Drawing.Size(75, 23);
        button4.TabIndex = 10;
        button4.Text = "Order";
        button4.UseVisualStyleBackColor = true;
        button4.Click += Button4_Click;

        // textBox2
        textBox2.Location = new System.Drawing.Point(84, 134);
        textBox2.Name = "textBox2";
        textBox2.Size = new System.Drawing.Size(100, 20);
        textBox2.TabIndex = 11;

        // label3
        label3.AutoSize = true;
        label3.Location = new System.Drawing.Point(28, 137);
        label3.Name = "label3";
        label3.Size = new System.Drawing.Size(50, 13);
        label3.TabIndex = 12;
        label3.Text = "Payload:";

        // button8
        button8.Location = new System.Drawing.Point(271, 132);
        button8.Name = "button8";
        button8.Size = new System.Drawing.Size(75, 23);
        button8.TabIndex = 13;
        button8.Text = "Echo";
        button8.UseVisualStyleBackColor = true;
        button8.Click += Button8_Click;

        // groupBox1
        groupBox1.Controls.Add(label2);
        groupBox1.Controls.Add(button8);
        groupBox1.Controls.Add(label3);
        groupBox1.Controls.Add(button1);
        groupBox1.Controls.Add(textBox2);
        groupBox1.Controls.Add(button3);
        groupBox1.Controls.Add(button4);
        groupBox1.Controls.Add(button2);
        groupBox1.Controls.Add(button6);
        groupBox1.Controls.Add(button7);
        groupBox1.Controls.Add(textBox6);
        groupBox1.Location = new System.Drawing.Point(196, 58);
        groupBox1.Name = "groupBox1";
        groupBox1.Size = new System.Drawing.Size(355, 166);
        groupBox1.TabIndex = 14;
        groupBox1.TabStop = false;
        groupBox1.Text = "Requests";

        // button10
        button10.Location = new System.Drawing.Point(16, 60);
        button10.Name = "button10";
        button10.Size = new System.Drawing.Size(106, 23);
        button10.TabIndex = 16;
        button10.Text = "Authenticate";
        button10.UseVisualStyleBackColor = true;
        button10.Click += Button10_Click;

        // button11
        button11.Location = new System.Drawing.Point(22, 13);
        button11.Name = "button11";
        button11.Size = new System.Drawing.Size(75, 23);
        button11.TabIndex = 17;
        button11.Text = "Connect";
        button11.UseVisualStyleBackColor = true;
        button11.Click += Button11_Click;

        // button12
        button12.Location = new System.Drawing.Point(106, 13);
        button12.Name = "button12";
        button12.Size = new System.Drawing.Size(75, 23);
        button12.TabIndex = 18;
        button12.Text = "Disconnect";
        button12.UseVisualStyleBackColor = true;
        button12.Click += Button12_Click;

        // groupBox2
        groupBox2.Controls.Add(button10);
        groupBox2.Controls.Add(button9);
        groupBox2.Location = new System.Drawing.Point(12, 58);
        groupBox2.Name = "groupBox2";
        groupBox2.Size = new System.Drawing.Size(140, 100);
        groupBox2.TabIndex = 19;
        groupBox2.TabStop = false;
        groupBox2.Text = "Session";

        // label4
        label4.AutoSize = true;
        label4.Location = new System.Drawing.Point(12, 190);
        label4.Name = "label4";
        label4.Size = new System.Drawing.Size(40, 13);
        label4.TabIndex = 20;
        label4.Text = "Status:";

        // label5
        label5.AutoSize = true;
        label5.Location = new System.Drawing.Point(12, 211);
        label5.Name = "label5";
        label5.Size = new System.Drawing.Size(14, 13);
        label5.TabIndex = 21;
        label5.Text = "-";

        // button13
        button13.Location = new System.Drawing.Point(396, 12);
        button13.Name = "button13";
        button13.Size = new System.Drawing.Size(75, 23);
        button13.TabIndex = 22;
        button13.Text = "Create CSR";
        button13.UseVisualStyleBackColor = true;
        button13.Click += Button13_Click;

        // button5
        button5.Location = new System.Drawing.Point(271, 13);
        button5.Name = "button5";
        button5.Size = new System.Drawing.Size(97, 23);
        button5.TabIndex = 23;
        button5.Text = "Set Challenge";
        button5.UseVisualStyleBackColor = true;
        button5.Click += Button5_Click;

        // MainForm
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(557, 379);
        Controls.Add(button5);
        Controls.Add(button13);
        Controls.Add(label5);
        Controls.Add(label4);
        Controls.Add(groupBox2);
        Controls.Add(button12);
        Controls.Add(button11);
        Controls.Add(groupBox1);
        Controls.Add(textBox1);
        Controls.Add(label1);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "MainForm";
        StartPosition = FormStartPosition.CenterParent;
        Text = "Debug";
        FormClosing += MainForm_FormClosing;
        groupBox1.ResumeLayout(false);
        groupBox1.PerformLayout();
        groupBox2.ResumeLayout(false);
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Matches Receive_Notification's signature so that handler can be handed to Invoke.
    /// </summary>
    private delegate void BroadcastHandler(object sender, ResultEventArgs e);
}
