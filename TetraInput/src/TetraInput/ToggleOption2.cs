/*
 * Operation whose version text is a fixed string followed by one of two suffixes, picked by the
 * IsEnabled value given to the constructor; the base class always receives false.
 */
namespace TetraInput
{
    internal sealed class ToggleOption2 : OperationBase
    {
        public ToggleOption2(bool enabled) : base(false)
        {
            this.IsEnabled = enabled;
        }

        public override string GetName()
        {
            return StringTable.GetString2(444651707);
        }

        public override string GetVersion()
        {
            return StringTable.GetString2(444651667) + (this.IsEnabled ? StringTable.GetString2(444650281) : StringTable.GetString2(444650273));
        }

        public readonly bool IsEnabled;
    }
}
