using BosMon.Prefs;
using TetraInput.Models;

namespace TetraInput
{
    internal sealed class SdsTemplateList : BosMonConfigurationList<SdsTemplate>
    {
        /// <summary>
        /// Builds one template bound to the given configuration storage.
        /// </summary>
        private static TetraInput.Models.SdsTemplate CreateTemplate(IBosMonConfigurationStorage storage)
        {
            return new SdsTemplate(storage);
        }
    }
}
