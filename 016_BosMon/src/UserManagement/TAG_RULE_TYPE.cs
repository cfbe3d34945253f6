using System;

namespace BosMon.UserManagement
{
    /// <summary>
    /// Rule tags, can be composed
    /// The rule tag tells the rule manager which table to operate
    /// </summary>
    [Flags]
    public enum TAG_RULE_TYPE
    {
        /// <summary>
        /// No values are given, so these are 0, 1 and 2; AccessRule is 0.
        /// </summary>
        AccessRule,
        User,
        Device//  such as PC and cell phones
    }
}
