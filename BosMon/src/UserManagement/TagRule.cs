using BosMon.Exceptions;
using System.Collections.Generic;

namespace BosMon.UserManagement
{
    /// <summary>
    /// Base class for all tag rules.
    /// </summary>
    public class TagRule : ITagRule, IId
    {
        /// <inheritdoc/>
        public int Id { get; }
        /// <inheritdoc/>
        public string Description { get; }
        /// <inheritdoc/>
        public IEnumerable<object> Values { get; }

        /// <inheritdoc/>
        public ITagRule Parent { get; }

        /// <summary>
        /// Create an instance of the <see cref="TagRule"/> class.
        /// </summary>
        /// <param name="id">The rule ID.</param>
        /// <param name="description">The rule description.</param>
        /// <param name="values">A collection of objects of patterns to match.</param>
        /// <param name="parent">The parent rule.</param>
        public TagRule(int id, string description, IEnumerable<object> values, TagRule parent = null)
        {
            Id = id;
            // Description and values are mandatory; a null for either throws before any property
            // is set, while parent may be null for a root rule.
            Description = description ?? throw new BosMonArgumentNullException(nameof(description));
            Values = values ?? throw new BosMonArgumentNullException(nameof(values));
            Parent = parent;
        }

        /// <summary>
        /// Returns values of given type expected to be held by the tag.
        /// </summary>
        /// <typeparam name="T">The expected value type.</typeparam>
        /// <returns>An enumerator of the type-filtered values of this tag.</returns>
        public IEnumerable<T> GetValues<T>()
        {
            // Values of other types are skipped silently, so asking for a type no value has yields
            // an empty sequence rather than an error.
            foreach (var v in Values)
                if (v is T val)
                    yield return val;
        }

        /// <summary>
        /// Register the tag rule object.
        /// </summary>
        public static void Register(TagRule tagRule)
        {
            // Registration goes into the single shared access manager, which bumps the revision
            // that lazy rule arrays watch.
            AccessManager.GetInstance().TagRules.Add(tagRule);
        }

        /// <summary>
        /// Register the tag rule object.
        /// </summary>
        public void Register()
        {
            Register(this);
        }

        /// <summary>
        /// Unregister the given tag rule.
        /// </summary>
        /// <param name="tagRule">The rule to unregister.</param>
        /// <returns><see langword="true"/> if the rule was unregistered, <see langword="false"/> otherwise.</returns>
        public static bool Unregister(TagRule tagRule)
        {
            // Removal matches this exact rule object; returns false when it was not registered.
            return AccessManager.GetInstance().TagRules.Remove(tagRule);
        }

        /// <summary>
        /// Unregister a tag rule matching the given ID.
        /// </summary>
        /// <param name="id">The tag to search for.</param>
        /// <returns><see langword="true"/> if the rule was unregistered, <see langword="false"/> otherwise.</returns>
        public static bool Unregister(int id)
        {
            // Removal by ID lets a caller unregister a rule without holding the instance that was
            // added.
            return AccessManager.GetInstance().TagRules.Remove(id);
        }

        /// <summary>
        /// Unregister the tag rule.
        /// </summary>
        public void Unregister()
        {
            // Unregisters this instance through the static overload, with the same false result
            // when it was not registered.
            Unregister(this);
        }
    }
}
