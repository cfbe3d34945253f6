/*
 * Keeps JSON formatting options and hands them to a new BosMonJsonSerializationWriter on each
 * CreateInstance call.
 */
namespace BosMon.Data.Serialization
{
    public class BosMonJsonSerializationWriterFactory : IBosMonSerializationWriterFactory
    {
        private readonly bool m_omitEmptyElements;

        private readonly int m_limitKeyLength;

        private readonly bool m_keyToLower;

        public string Name => "JSON";

        public BosMonJsonSerializationWriterFactory(bool omitEmptyElements, int limitKeyLength)
            : this(omitEmptyElements, true, limitKeyLength)
        {
        }

        public BosMonJsonSerializationWriterFactory(bool omitEmptyElements = false, bool keyToLower = true, int limitKeyLength = 0)
        {
            m_omitEmptyElements = omitEmptyElements;
            m_limitKeyLength = limitKeyLength;
            m_keyToLower = keyToLower;
        }

        /// <summary>
        /// Every call returns a separate writer, because each writer keeps its target builder and
        /// traversal state in fields.
        /// </summary>
        public IBosMonSerializationWriter CreateInstance()
        {
            return new BosMonJsonSerializationWriter(m_omitEmptyElements, m_keyToLower, m_limitKeyLength);
        }
    }
}
