using System.Linq;
using BosMon.Prefs;
using System.Windows.Forms;

namespace TelegramsEvents.Prefs
{
    /// <summary>
    /// Configuration base class for an event source.
    /// </summary>
    abstract class EventSourceSettings : BosMonConfiguration
    {
        /// <summary>
        /// Set once by the constructor and written under the provider id key on every write.
        /// </summary>
        protected int m_id;
        protected static readonly string CFG_EVENT_SOURCE_ID = StringResolver.GetString(-1844669320);
        public abstract string Name
        {
            get;
        }
        public abstract string Description
        {
            get;
        }
        /// <summary>
        /// Activate the event source specific GUI.
        /// </summary>
        /// <returns>Dialog result from the dialog</returns>
        public abstract DialogResult EditEventSource();
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id">The event source id.</param>
        public EventSourceSettings(int id)
        {
            m_id = id;
        }

        /// <summary>
        /// A settings constructor that reads the configuration from a IBosMonConfigurationStorage device.
        /// </summary>
        /// <param name="id">The event source id.</param>
        /// <param name="storage">The configuration storage.</param>
        public EventSourceSettings(int id, IBosMonConfigurationStorage storage) : base(storage)
        {
            m_id = id;
        }

        public virtual int Id
        {
            get
            {
                return m_id;
            }
        }

        /// <summary>
        /// Base settings are written first, then the source id.
        /// </summary>
        public override void WriteConfiguration()
        {
            base.WriteConfiguration();
            this.Write(CFG_EVENT_SOURCE_ID, this.Id);
        }

        #region IBosMonConfigurationTemplate Members

        /// <summary>
        /// The source id default comes from the current Id, so a store without the key reads back
        /// this instance's id.
        /// </summary>
        public override TKeyVal<int>[] IntVariables
        {
            get
            {
                TKeyVal<int>[] keys = new TKeyVal<int>[] { 
                    new TKeyVal<int>(CFG_EVENT_SOURCE_ID, this.Id)
                };
                // The base keys come first in the merged list, ahead of the source id key.
                return this.Merge(base.IntVariables, keys);
            }
        }



        #endregion
    }
}
