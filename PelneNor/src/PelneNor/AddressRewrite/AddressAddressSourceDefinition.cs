namespace PelneNor.AddressRewrite
{
    /// <summary>
    /// One row of the rewrite file: telegrams with <c>originalAddress</c> from source <c>sourceId</c> get <c>newAddress</c>.
    /// </summary>
    public class AddressAddressSourceDefinition
    {
        public readonly string originalAddress;
        public readonly string newAddress;
        public readonly int sourceId;

        public AddressAddressSourceDefinition(string originalAddress, string newAddress, int sourceId)
        {
            this.originalAddress = originalAddress;
            this.newAddress = newAddress;
            this.sourceId = sourceId;
        }
    }
}
