/*
 * Adds a persisted MDI-child flag to the form configuration, defaulting to true both in the field
 * and in the declared bool defaults.
 */
namespace BosMon.Prefs
{
    public class BosMonMdiFormConfiguration : BosMonFormConfiguration
    {
        #region internals
        private const string CFG_MDICHILD      = "mdiChild";

        private bool       m_isMdiChild        = true;

        #endregion
        #region ctor
        public BosMonMdiFormConfiguration() {}

        public BosMonMdiFormConfiguration(IBosMonConfigurationStorage storage) : base(storage) {}

        #endregion
        #region properties
        public bool IsMdiChild
        {
            get
            {
                return this.m_isMdiChild;
            }
            set
            {
                this.m_isMdiChild = value;
                // As with the base setters, the new value is kept in the field and also handed to
                // WriteIfNotNull.
                this.WriteIfNotNull(CFG_MDICHILD, value);
            }
        }
        #endregion
        #region overrides
        /// <summary>
        /// Base values are read first, then the flag; the write override keeps the same order.
        /// </summary>
        public override void ReadConfiguration()
        {
            base.ReadConfiguration();
            this.m_isMdiChild   = this.Storage.ReadBoolean(CFG_MDICHILD);
		}

        public override void WriteConfiguration()
        {
            base.WriteConfiguration();
            this.Storage.Write(CFG_MDICHILD, this.m_isMdiChild);
        }

        public override TKeyVal<bool>[] BoolVariables
        {
            get
            {
                // This class's default comes first, then the base class's bool variables, matching
                // the merge order used in the form configuration.
                return this.Merge(new TKeyVal<bool>[] {
                    new TKeyVal<bool>(CFG_MDICHILD, true)
                }, base.BoolVariables);
            }
        }
        #endregion

    }
}
