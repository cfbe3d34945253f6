using System.Collections.Generic;
using System.Linq;

namespace BosMon.UserManagement
{
    /// <summary>
    /// Class holding an array of elements of the <see cref="ITagRule"/> class.
    /// The array is lazilly refresed from <see cref="AccessManager.TagRules"/> when it is changed.
    /// </summary>
    internal class LazyTagRulesArray : LazyIdsArray<ITagRule>
    {
        /// <inheritdoc/>
        protected override int GetRevision()
        {
            // The revision number is what tells the base class the rule collection changed, so the
            // cached array is rebuilt only when it differs.
            return AccessManager.GetInstance().TagRules.Revision;
        }

        /// <inheritdoc/>
        protected override IEnumerable<ITagRule> GetAvailableValues()
        {
            // Values come straight from the shared access manager, so this array reflects whatever
            // rules are registered at refresh time.
            return AccessManager.GetInstance().TagRules;
        }
    }
}
