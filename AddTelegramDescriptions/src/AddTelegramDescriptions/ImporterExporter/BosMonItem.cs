/*
 * Abstract base for BosMon line items. Subclasses parse a line and fill the four values through
 * protected setters, and every value starts as an empty string.
 */
namespace AddTelegramDescriptions.ImporterExporter
{
    abstract class BosMonItem : IImportExportItem
    {
        /// <summary>
        /// Each subclass defines which address format it accepts.
        /// </summary>
        protected abstract void ValidateAddress(string address);

        private string m_address = "";
        public string Address
        {
            get { return m_address; }
            // The address is validated before it is stored, so a rejected address throws out of
            // the subclass constructor and leaves m_address unchanged.
            protected set { ValidateAddress(value); m_address = value; }
        }

        private string m_location = "";
        public string Location
        {
            get { return m_location; }
            protected set { m_location = value; }
        }

        private string m_shortDescription = "";
        public string ShortDescription
        {
            get { return m_shortDescription; }
            protected set { m_shortDescription = value; }
        }

        private string m_longDescription = "";
        public string LongDescription
        {
            get { return m_longDescription; }
            protected set { m_longDescription = value; }
        }
    }
}
