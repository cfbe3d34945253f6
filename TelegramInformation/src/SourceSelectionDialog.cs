using System;
using System.Collections.Generic;
using System.Windows.Forms;

using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Gui;

/// <summary>
/// Zeigt eine Form zum Auswählen von Telegrammquellen
/// </summary>
internal sealed class SourceSelectionDialog: Form
{
   /// <summary>
   /// der Eventprozessor der Quellen, auf die wir uns beziehen
   /// </summary>
   private ITelegramEventProcessor eventprocessor;

   /// <summary>
   /// die aktuell eingestellten Quellen
   /// </summary>
   private int[] sources;

   /// <summary>
   /// wurde der Zustand der Quellen geändert?
   /// </summary>
   private bool changed=false;

   /// <summary>
   /// die Komponenten des Formulars
   /// </summary>
   private System.ComponentModel.IContainer components=null;

   private Button btnCancel;
   private CheckedListBox lstSources;
   private BosMonSectionBox sectionBox;

   /// <summary>
   /// konstruiert den Dialog
   /// </summary>
   public SourceSelectionDialog()
   {
      this.InitializeComponent();
      this.eventprocessor=BosMon.Instance.Host.GetEventProcessor<ITelegramEventProcessor>("Telegram");
   }
   /// <summary>
   /// konstruiert den Dialog
   /// </summary>
   /// <param name="sources">die Ids der Telegrammquellen, auf die wir uns
   /// beziehen</param>
   public SourceSelectionDialog(int[] sources)
   {
      this.InitializeComponent();
      // Fetches the event processor that FillListbox reads the sources from.
      this.eventprocessor=BosMon.Instance.Host.GetEventProcessor<ITelegramEventProcessor>("Telegram");

      this.sources=sources;
   }

   /// <summary>
   /// ruft die ausgewählten Quellen ab
   /// </summary>
   /// <returns>die Ids der Quellen</returns>
   public int[] GetSelectedIds()
   {
      // Until the user changes something, this is the same array instance that was passed in.
      return this.sources;
   }
   /// <summary>
   /// setzt die ausgewählten Quellen
   /// </summary>
   /// <param name="value">die IDs der ausgewählten Quellen</param>
   public void SetSelectedIds(int[] value)
   {
      this.sources=value;
   }

   /// <summary>
   /// zeigt die noch zuzuordnenden Quellen
   /// </summary>
   private void FillListbox()
   {
      this.lstSources.Items.Clear();
      foreach (ITelegramSource t in this.eventprocessor.Sources)
      {
         int z=this.lstSources.Items.Add(new SourceListItem(t));
         // A null selection leaves every item unchecked instead of failing.
         if (this.sources!=null)
         {
            // Matching is by Id only, so the order of the given array does not matter.
            if (Array.IndexOf<int>(sources, t.Id)>=0)
            {
               this.lstSources.SetItemChecked(z, true);
            }
         }
      }
   }

   /// <summary>
   /// ruft die aus der Listbox ausgewählten Quellen ab
   /// </summary>
   private void GetSelectedSources()
   {
      List<int> l=new List<int>();

      foreach (SourceListItem t in this.lstSources.CheckedItems)
      {
         l.Add(t.Source.Id);
      }

      // The new array follows the list order, which is the order of the processor's sources, not
      // the order originally passed in.
      this.sources=l.ToArray();
   }

   /// <summary>
   /// hilfsklasse, die die Quelle und ihre bildschirmrepräsentation enthält
   /// </summary>
   private sealed class SourceListItem
   {
      /// <summary>
      /// konstruiert das Objekt
      /// </summary>
      /// <param name="source">die Quelle</param>
      public SourceListItem(ITelegramSource source)
      {
         this.Source=source;
      }

      /// <summary>
      /// ruft die Bildschirmdarstellung ab
      /// </summary>
      /// <returns>die Descriptio der Quelle</returns>
      public override string ToString()
      {
         return this.Source.SourceDescription;
      }
      /// <summary>
      /// die zugrundeliegende Telegrammquelle
      /// </summary>
      public ITelegramSource Source;
   }

   /// <summary>
   /// der Dialog wird angezeigt
   /// </summary>
   /// <param name="sender">das ruaslösende Objekt</param>
   /// <param name="e">beschreibt das Event</param>
   private void SourceSelectionDialog_Load(object sender, EventArgs e)
   {
      try
      {
         this.FillListbox();
         // Checking items in FillListbox raises ItemCheck, which sets the flag, so it is reset
         // only after filling; otherwise closing an untouched dialog would count as a change.
         this.changed=false;
      }
      catch(System.Exception ex)
      {
         BosMonErrorBox.Show(ex);
      }
   }

   /// <summary>
   /// werden die Einstellungen geändert, müssen die Quellen abgefragt werden.
   /// Lassen sie ohne Änderungen, brauchen wir nichts tun.
   /// </summary>
   /// <param name="sender">das Dialogformular</param>
   /// <param name="e">beschreibt das Event</param>
   private void CheckChanged(object sender, FormClosingEventArgs e)
   {
      try
      {
         // Only a change rebuilds the id array and yields OK; otherwise the result is Cancel and
         // the array passed in is returned as it was.
         if (this.changed)
         {
            this.GetSelectedSources();
            this.DialogResult=DialogResult.OK;
         }
         else this.DialogResult=DialogResult.Cancel;
      }
      catch (System.Exception ex)
      {
         BosMonErrorBox.Show(ex);
      }
   }

   /// <summary>
   /// Abbrechen wird gedrückt
   /// </summary>
   /// <param name="sender">das Abbrechenbutton</param>
   /// <param name="e">beschreibt das Event</param>
   private void btnCancel_Click(object sender, EventArgs e)
   {
      try
      {
         // Closing runs CheckChanged, so this button can still end the dialog with OK.
         this.Close();
      }
      catch (System.Exception ex)
      {
         BosMonErrorBox.Show(ex);
      }
   }
   /// <summary>
   /// setzt das flag, dass etwas geändert wurde
   /// </summary>
   /// <param name="sender">die Steuerelemente des Formulars</param>
   /// <param name="e">beschreibt das Event</param>
   private void ItemChecked(object sender, ItemCheckEventArgs e)
   {
      // Any toggle counts, even one that is later undone, so the dialog then returns OK with an
      // unchanged set of ids.
      this.changed=true;
   }

   /// <summary>
   /// gibt die verwendeten Ressourcen frei
   /// </summary>
   /// <param name="disposing">true, wenn verwaltete Ressourcen freigegeben werden sollen</param>
   protected override void Dispose(bool disposing)
   {
      if (disposing && this.components!=null)
      {
         this.components.Dispose();
      }
      base.Dispose(disposing);
   }

   /// <summary>
   /// erstellt die Steuerelemente des Formulars
   /// </summary>
   private void InitializeComponent()
   {
      this.btnCancel=new Button();
      this.lstSources=new CheckedListBox();
      this.sectionBox=new BosMonSectionBox();
      this.sectionBox.ContentsPanel.SuspendLayout();
      this.sectionBox.SuspendLayout();
      this.SuspendLayout();
      //
      // btnCancel
      //
      this.btnCancel.Anchor=AnchorStyles.Bottom | AnchorStyles.Right;
      this.btnCancel.Location=new System.Drawing.Point(214, 206);
      this.btnCancel.Name="btnCancel";
      this.btnCancel.Size=new System.Drawing.Size(75, 23);
      this.btnCancel.TabIndex=0;
      this.btnCancel.Text="Schließen";
      this.btnCancel.UseVisualStyleBackColor=true;
      this.btnCancel.Click+=new EventHandler(this.btnCancel_Click);
      //
      // lstSources
      //
      this.lstSources.BorderStyle=BorderStyle.None;
      this.lstSources.Dock=DockStyle.Fill;
      this.lstSources.FormattingEnabled=true;
      this.lstSources.Location=new System.Drawing.Point(0, 0);
      this.lstSources.Name="lstSources";
      this.lstSources.Size=new System.Drawing.Size(284, 167);
      this.lstSources.TabIndex=1;
      this.lstSources.ItemCheck+=new ItemCheckEventHandler(this.ItemChecked);
      //
      // sectionBox
      //
      this.sectionBox.Anchor=AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      this.sectionBox.BackColor=System.Drawing.SystemColors.Window;
      this.sectionBox.BorderStyle=BorderStyle.FixedSingle;
      //
      // sectionBox.ContentsPanel
      //
      this.sectionBox.ContentsPanel.Controls.Add(this.lstSources);
      this.sectionBox.ContentsPanel.Dock=DockStyle.Fill;
      this.sectionBox.ContentsPanel.Enabled=true;
      this.sectionBox.ContentsPanel.Location=new System.Drawing.Point(0, 28);
      this.sectionBox.ContentsPanel.Name="ContentsPanel";
      this.sectionBox.ContentsPanel.Size=new System.Drawing.Size(284, 167);
      this.sectionBox.ContentsPanel.TabIndex=3;
      this.sectionBox.ContentsPanel.Visible=true;
      this.sectionBox.Location=new System.Drawing.Point(3, 3);
      this.sectionBox.Name="sectionBox";
      this.sectionBox.Size=new System.Drawing.Size(286, 197);
      this.sectionBox.TabIndex=3;
      this.sectionBox.Title="Telegrammquellen";
      //
      // SourceSelectionDialog
      //
      this.AcceptButton=this.btnCancel;
      this.AutoScaleDimensions=new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode=AutoScaleMode.Font;
      this.ClientSize=new System.Drawing.Size(292, 234);
      this.Controls.Add(this.sectionBox);
      this.Controls.Add(this.btnCancel);
      this.FormBorderStyle=FormBorderStyle.FixedDialog;
      this.MaximizeBox=false;
      this.MinimizeBox=false;
      this.Name="SourceSelectionDialog";
      this.ShowIcon=false;
      this.ShowInTaskbar=false;
      this.StartPosition=FormStartPosition.CenterParent;
      this.Text="Telegrammquellen auswählen";
      this.FormClosing+=new FormClosingEventHandler(this.CheckChanged);
      this.Load+=new EventHandler(this.SourceSelectionDialog_Load);
      this.sectionBox.ContentsPanel.ResumeLayout(false);
      this.sectionBox.ResumeLayout(false);
      this.ResumeLayout(false);
   }
}
