using BosMon.Exceptions;

namespace BosMon.Data.Variables
{
    /// <summary>
    /// A variables collection that has a distinct name in the variables collection system.
    /// </summary>
    public class NamedVariablesCollection : VariablesCollection
    {
        private string m_name;

        /// <summary>
        /// Name property
        /// </summary>
        public string Name
        {
            get
            {
                return m_name;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Name of collection</param>
        public NamedVariablesCollection(string name)
        {
            // Name must not be null, since GetCollection compares against it.
            if (name == null)
            {
                throw new BosMonArgumentNullException();
            }

            m_name = name;
        }

    }
}
