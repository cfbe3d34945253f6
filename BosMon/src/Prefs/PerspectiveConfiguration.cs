/*
 * Stores a named perspective: a title, an id, a fixed-forms flag and an ordered list of form
 * configurations, each form in its own storage section named "form" plus its index.
 * ReadFormSettings rebuilds the list from numForms sections, skipping missing ones and removing
 * sections whose form fails to load, then renumbers the remaining sections to close the gaps.
 * WriteFormSettings does the reverse by clearing the sections and giving each form a new section
 * in list order. ReadConfiguration and WriteConfiguration call the base class first and then
 * handle the scalar keys and the form sections.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using BosMon.Log;
using BosMon.Utils;
using BosMon.Gui;

namespace BosMon.Prefs
{  
    public class PerspectiveConfiguration : BosMonConfiguration, IPerspective
    {
        private const string CFG_FORM            = "form";
        private const string CFG_NUM_FORMS       = "numForms";
        private const string CFG_TITLE           = "title";
        private const string CFG_ID              = "id";
        private const string CFG_FORMS_FIXED     = "formsFixed";

        private bool                           m_fixedForms;
        private int                            m_id;
        private string                         m_title = "unbenannt";
        private List<BosMonFormConfiguration>  m_forms = new List<BosMonFormConfiguration>();

        /// <summary>
        /// Only this constructor assigns a UID; the storage constructor leaves m_id unset here.
        /// </summary>
        public PerspectiveConfiguration()
        {
            m_id = Misc.CreateUID();
        }

        public PerspectiveConfiguration(IBosMonConfigurationStorage storage) : base(storage) {}


        #region Properties
        public int Id
        {
            get 
            { 
                return m_id; 
            }
        }

        public bool FormsFixed {
            get
            {
                return this.m_fixedForms;
            }
            set
            {
                this.m_fixedForms = value;
                this.WriteIfNotNull(CFG_FORMS_FIXED, value);
            }
        }
 
        public string Title {
            get
            {
                return this.m_title;
            }
            set
            {
                this.m_title = value;
                this.WriteIfNotNull(CFG_TITLE, value);
            }
        }

        /// <summary>
        /// The getter returns a new array on each call, so changing that array does not change the
        /// perspective's list.
        /// </summary>
        public BosMonFormConfiguration[] Forms
        {
            get
            {
                return this.m_forms.ToArray();
            }
            set 
            {
                var cfgStorage = this.Storage;

                // Old forms are detached from storage before they are dropped. A null value throws
                // in AddRange after the list has already been cleared.
                foreach (var form in this.m_forms) form.Storage = null;
            
                this.m_forms.Clear();

                this.m_forms.AddRange(value);

                if (cfgStorage != null)
                    this.WriteFormSettings();
            }
        }

        #endregion
        #region private

        public void ReadFormSettings()
        {
            int formSections = this.Storage.ReadInteger(CFG_NUM_FORMS);
            this.m_forms.Clear();
            for (int i = 0; i < formSections; i++)
            {
                IBosMonConfigurationStorage section;
                // A missing section is skipped, so the loaded count can end up below numForms.
                if (!this.Storage.TryGetSection(CFG_FORM+i, out section)) continue;
                try
                {
                    var frm = new BosMonFormConfiguration(section);
                    this.m_forms.Add(frm);
                }
                catch (Exception ex)
                {
                    BosMonLog.WriteLine(LogSeverity.Error, "PerspectiveConfiguration", "ReadConfiguration", "Error: "+ex.Message);
                    // A section whose form fails to load is logged and removed from storage rather
                    // than retried.
                    this.Storage.RemoveSection(section);
                }
            }

            // Any gap left by skipped or removed sections triggers renumbering, so that numForms
            // again matches form0..formN-1.
            if (this.m_forms.Count != formSections)
                this.RenumberFormSections();
        }

        
        public void WriteFormSettings()
        {
            int idx = 0;

            // Sections are cleared first and then recreated one per form, giving indices 0..n-1 in
            // list order.
            this.Storage.ClearSections();
            foreach(var frm in this.m_forms)
            {
                frm.Storage = this.Storage.AddSection(CFG_FORM + idx++);
            }

            this.Storage.Write(CFG_NUM_FORMS, idx);
        }

        private void RenumberFormSections()
        {
            int idx = this.RenumberSections(0, this.Storage.ReadInteger(CFG_NUM_FORMS), CFG_FORM);
            this.Storage.Write(CFG_NUM_FORMS, idx);
        }


        /// <summary>
        /// Walks indices 0..count-1 and renames each existing section to the next compact index.
        /// For example, with count 4 and form1 missing, form2 becomes form1, form3 becomes form2,
        /// and 3 is returned.
        /// </summary>
        private int RenumberSections(int startIdx, int count, string prefix)
        {
            int cIdx = 0;
            for (int i = 0; i < count; ++i)
            {
                IBosMonConfigurationStorage section;
                if (!this.Storage.TryGetSection(prefix + i, out section)) continue;

                if (i != cIdx) section.Name = prefix + cIdx;
                cIdx++;
            }

            return cIdx;
        }

        #endregion
        #region overridden
        public override void ReadConfiguration() 
        {
            base.ReadConfiguration();
            this.m_title       = this.Storage.ReadString(CFG_TITLE);
            this.m_fixedForms  = this.Storage.ReadBoolean(CFG_FORMS_FIXED);
            // Unlike the form configuration, a non-positive stored id is taken as it is, without
            // generating a UID.
            this.m_id          = this.Storage.ReadInteger(CFG_ID);
            this.ReadFormSettings();
		}
        
        public override void WriteConfiguration() 
        {
            base.WriteConfiguration();
            this.Storage.Write(CFG_TITLE, this.m_title);
            this.Storage.Write(CFG_FORMS_FIXED, this.m_fixedForms);
            this.Storage.Write(CFG_ID, this.m_id);
            this.WriteFormSettings();
        }

        public override TKeyVal<bool>[] BoolVariables
        {
            get
            {
                TKeyVal<bool>[] myVars = new TKeyVal<bool>[1] {
                        new TKeyVal<bool>(CFG_FORMS_FIXED, false)
                };
                // Here the base variables come first and this class's second, the reverse of the
                // form configurations' merge order.
                return Merge(base.BoolVariables, myVars);
            }
        }

        public override TKeyVal<int>[] IntVariables
        {
            get
            {
                TKeyVal<int>[] myVars = new TKeyVal<int>[2] {
                        new TKeyVal<int>(CFG_ID, Misc.CreateUID()),
                        new TKeyVal<int>(CFG_NUM_FORMS, 0)
                };
                return Merge(base.IntVariables, myVars);
            }
        }

        public override TKeyVal<string>[] StringVariables
        {
            get
            {
                TKeyVal<string>[] myVars = new TKeyVal<string>[1] {
                       new TKeyVal<string>(CFG_TITLE, "unbenannt")
                };
                return Merge(base.StringVariables, myVars);
            }
        }

        public override TKeyVal<bool>[] Sections
        {
            get
            {
                // Declares one section per stored form count, passing 0 as the fallback for
                // numForms; this requires Storage to be set.
                int count = this.Storage.ReadInteger(CFG_NUM_FORMS, 0);
                TKeyVal<bool>[] myVars = new TKeyVal<bool>[count];
                for (int i = 0; i < count; ++i)
                {
                    myVars[i] = new TKeyVal<bool>(CFG_FORM+i, false);
                }

                return Merge(base.Sections, myVars);
            }
        }
        #endregion

    }
}
