/*
 * Configuration list of SdsTemplate entries kept in the given storage; the base class receives an
 * empty string and CreateTemplate, which builds each entry from that storage.
 */
using BosMon.Prefs;
using TetraInput.Models;

namespace TetraInput
{
    internal sealed class SdsTemplateList : BosMonConfigurationList<SdsTemplate>
    {
        public SdsTemplateList(IBosMonConfigurationStorage storage)
            : base(storage, string.Empty, CreateTemplate)
        {
        }

        private static TetraInput.Models.SdsTemplate CreateTemplate(IBosMonConfigurationStorage storage)
        {
            return new SdsTemplate(storage);
        }
    }
}
