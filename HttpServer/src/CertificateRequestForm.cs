/*
 * Windows Forms dialog whose first button runs an ACME order through the Certes library against
 * the Let's Encrypt staging server. The order registers an account, requests a certificate for one
 * fixed domain, takes the HTTP challenge of the first authorization and asks the server to
 * validate it. InitializeComponent lays out the two buttons and wires their click handlers.
 */
using HttpServer;
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Certes;

internal sealed class CertificateRequestForm : Form
{
    private System.ComponentModel.IContainer? components = null;
    Button button1;
    Button button2;

    public CertificateRequestForm(ServerController serverController)
    {
        this.InitializeComponent();
    }
    
    /// <summary>
    /// As an async void event handler, any exception from the ACME calls escapes to the form's
    /// message loop rather than to a caller.
    /// </summary>
    private async void button1_Click(object sender, EventArgs e)
    {
        AcmeContext acme = new AcmeContext(Certes.Acme.WellKnownServers.LetsEncryptStagingV2);
        // A null contact list registers the account with no contacts, and true accepts the terms
        // of service.
        var context = await acme.NewAccount((IList<string>)null!, true);
        var accountKey = acme.AccountKey.ToPem();

        var order = await acme.NewOrder(new[] { "bridgemon.io" });
        var authorizations = await order.Authorizations();
        var httpChallenge = await authorizations.First().Http();
        // KeyAuthz is the key authorization text that the HTTP-01 challenge expects to be served
        // for the challenge token.
        string? token = httpChallenge.KeyAuthz;
        var challenge = await httpChallenge.Validate();
    }

    private void button2_Click(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.button1 = new System.Windows.Forms.Button();
        this.button2 = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // 
        // button1
        // 
        this.button1.Location = new System.Drawing.Point(353, 192);
        this.button1.Name = "button1";
        this.button1.Size = new System.Drawing.Size(293, 23);
        this.button1.TabIndex = 0;
        this.button1.Text = "Create Let\'s Encrypt Certificate";
        this.button1.UseVisualStyleBackColor = true;
        this.button1.Click += new System.EventHandler(this.button1_Click);
        // 
        // button2
        // 
        this.button2.Location = new System.Drawing.Point(353, 221);
        this.button2.Name = "button2";
        this.button2.Size = new System.Drawing.Size(293, 23);
        this.button2.TabIndex = 1;
        this.button2.Text = "Request new Certificate";
        this.button2.UseVisualStyleBackColor = true;
        this.button2.Click += new System.EventHandler(this.button2_Click);
        // 
        // CertificateRequestForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(800, 450);
        this.Controls.Add(this.button2);
        this.Controls.Add(this.button1);
        this.Name = "Certificates";
        this.Text = "Certificates";
        this.ResumeLayout(false);
    }
}
