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
        /// Each value is a distinct bit: User is 1, Device is 2 and AccessRule is 4.
        /// </summary>
        AccessRule = 4,
        User = 1,
        Device = 2//  such as PC and cell phones
    }
}
