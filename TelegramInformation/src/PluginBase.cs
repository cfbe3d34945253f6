/*
 * Base for modules that carry a numeric ModuleId and inherit BosMonConfiguration storage. It
 * provides no-op Start and Stop and reports no settings dialog. It also adds a CONF_ID integer
 * variable to the inherited configuration variables.
 */
using BosMon.Data.Location;
using BosMon.Exceptions;
using BosMon;
using BosMon.Log;
using System.Net.Http;
using System.Windows.Forms;
using BosMon.Prefs;

internal abstract class PluginBase : BosMonConfiguration
{
    private int moduleId;

    public PluginBase(int id, IBosMonConfigurationStorage storage)
      : base(storage)
    {
        this.moduleId = id;
    }

    public virtual int ModuleId
    {
        get
        {
            return this.moduleId;
        }
    }

    /// <summary>
    /// Stays false here, matching EditSettings, which returns Ignore without showing anything.
    /// </summary>
    public virtual bool EditSettingsAvaiable
    {
        get
        {
            return false;
        }
    }

    public virtual void Start()
    {
    }

    public virtual void Stop()
    {
    }

    public virtual DialogResult EditSettings()
    {
        return DialogResult.Ignore;
    }

    public virtual string Description
    {
        get
        {
            return "Base Configuration";
        }
    }

    public override string ToString()
    {
        // Subclasses that override Description change how the instance prints.
        return this.Description;
    }

    public override TKeyVal<int>[] IntVariables
    {
        get
        {
            // Combines a CONF_ID entry with default 0 and the base class's integer variables
            // through Merge.
            return base.Merge(new TKeyVal<int>[1]
            {
      new TKeyVal<int>("CONF_ID", 0)
            }, base.IntVariables);
        }
    }
}
