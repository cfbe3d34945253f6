using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Shows the relay log of the controller, refreshed every second; closing only hides it.
/// </summary>
internal sealed class StatusWindow : Form
{
    private BmConnectController controller;
    private TextBox logBox = new TextBox();
    private Timer timer = new Timer();

    public StatusWindow(BmConnectController controller)
    {
        this.controller = controller;
        Text = LiteralStore.ahk(-1923393070);
        Size = new Size(640, 400);
        logBox.Multiline = true;
        logBox.ReadOnly = true;
        logBox.ScrollBars = ScrollBars.Both;
        logBox.Dock = DockStyle.Fill;
        Controls.Add(logBox);
        timer.Interval = 1000;
        timer.Tick += delegate { RefreshLog(); };
        timer.Start();
        RefreshLog();
    }

    public string LogText
    {
        get { return logBox.Text; }
    }

    public void RefreshLog()
    {
        logBox.Text = controller.ReadLog(false);
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        if (e.CloseReason == CloseReason.UserClosing)
        {
            e.Cancel = true;
            Hide();
            return;
        }
        timer.Stop();
        base.OnFormClosing(e);
    }
}
