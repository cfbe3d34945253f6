/*
 * Describes an account tag: a named entry with a description, a group flag and a set of tag rules.
 * It also exposes an id, cloning, a read-only editable flag and a modification event.
 */
using BosMon.Collections;

namespace BosMon.UserManagement
{
    public interface IAccountTag : IId, System.ICloneable
    {
        bool Editable
        {
            get;
        }

        string Name
        {
            get;
            set;
        }

        string Description
        {
            get;
            set;
        }

        bool IsGroup
        {
            get;
            set;
        }

        ITagRule[] TagRules
        {
            get;
            set;
        }

        string GetRulesDescription();

        event ItemModifiedEventHandler<IAccountTag> ItemModifiedEvent;

        void Import(IAccountTag tag);
    }
}
