/*
 * Empty Windows Forms window that sets font-based scaling and a title, and disposes its component
 * container along with the form.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

sealed class HostForm : Form
{
    IContainer components = null;

    public HostForm()
    {
        InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.AutoScaleMode = AutoScaleMode.Font;
        this.Text = "MainForm";
    }
}
