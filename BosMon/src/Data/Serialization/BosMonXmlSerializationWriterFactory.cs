/*
 * Stores one empty-element option, ShortenEmptyElements unless another is given, and passes it
 * unchanged to a new BosMonXmlSerializationWriter on each CreateInstance call.
 */
namespace BosMon.Data.Serialization
{
    public class BosMonXmlSerializationWriterFactory : IBosMonSerializationWriterFactory
    {
        private BosMonXmlSerializationWriter.EMPTY_ELEMENT_OPTIONS m_emptyElementOptions;

        public string Name => "XML";

        public BosMonXmlSerializationWriterFactory(BosMonXmlSerializationWriter.EMPTY_ELEMENT_OPTIONS emptyElementOptions = BosMonXmlSerializationWriter.EMPTY_ELEMENT_OPTIONS.ShortenEmptyElements)
        {
            m_emptyElementOptions = emptyElementOptions;
        }

        public IBosMonSerializationWriter CreateInstance()
        {
            return new BosMonXmlSerializationWriter(m_emptyElementOptions);
        }
    }
}
