using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BosMon.Data.Telegrams
{
    /// <summary>
    /// Implements the Telegram-specific serialization information
    /// </summary>
    public class TelegramSerializationAdditionalInfo : ITelegramSerializationAdditionalInfo, IEquatable<TelegramSerializationAdditionalInfo>
    {
        /// <summary>
        /// Gets the list of extension IDs, if any
        /// </summary>
        public IList<int> ExtensionIds { get; private set; }

        /// <summary>
        /// Gets additional flags
        /// </summary>
        public uint AdditionalFlags { get; private set; }

        /// <summary>
        /// Gets whether short numeric tags are written
        /// </summary>
        public bool Numeric { get; private set; }

        /// <summary>
        /// Creates a new instance of the <see cref="TelegramSerializationAdditionalInfo"/> class
        /// </summary>
        /// <param name="extensionIds">The extension IDs</param>
        public TelegramSerializationAdditionalInfo(IList<int> extensionIds)
            : this(extensionIds, 0)
        {

        }

        /// <summary>
        /// Creates a new instance of the <see cref="TelegramSerializationAdditionalInfo"/> class
        /// </summary>
        /// <param name="extensionIds">The extension IDs</param>
        /// <param name="additionalFlags">The additional flags</param>
        public TelegramSerializationAdditionalInfo(IList<int> extensionIds, uint additionalFlags)
        {
            // The list is copied into a read-only wrapper, so later changes to the caller's list
            // never alter this object or its hash code; null stays null.
            this.ExtensionIds = extensionIds == null ? null :
                new ReadOnlyCollection<int>(extensionIds.ToArray());

            this.AdditionalFlags = additionalFlags;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="TelegramSerializationAdditionalInfo"/> class
        /// </summary>
        /// <param name="numeric">Whether short numeric tags are written</param>
        /// <param name="extensionIds">The extension IDs</param>
        public TelegramSerializationAdditionalInfo(bool numeric, IList<int> extensionIds)
            : this(extensionIds, 0)
        {
            this.Numeric = numeric;
        }

        /// <summary>
        /// Checks whether the object equals the specified object
        /// </summary>
        /// <param name="obj">The object</param>
        /// <returns><c>true</c> if both objects are equal; otherwise <c>false</c></returns>
        public override bool Equals(object obj)
        {
            // A non-matching type becomes null through the cast and so compares unequal.
            return Equals(obj as TelegramSerializationAdditionalInfo); // use type-safe version of Equals
        }

        /// <summary>
        /// Checks whether the object equals the specified object
        /// </summary>
        /// <param name="other">The other object</param>
        /// <returns><c>true</c> if both objects are equal; otherwise <c>false</c></returns>
        public bool Equals(TelegramSerializationAdditionalInfo other)
        {
            if (object.ReferenceEquals(this, other)) // both are the same reference, needs to be the same
                return true;

            if (other == null) // the other is null, since we are not, we can't be the same
                return false;

            // first compare the flags
            if (other.AdditionalFlags != this.AdditionalFlags || other.Numeric != this.Numeric)
                return false;

            // Null and empty lists compare as equal here, so an instance without IDs equals one
            // with an empty list.
            IList<int> extensionIdsOur = this.ExtensionIds ?? Array.Empty<int>(); // use local list if we have none
            IList<int> extensionIdsOther = other.ExtensionIds ?? Array.Empty<int>(); // use local list if the other has none

            // Order matters: [1,2] and [2,1] are not equal, matching the ordered hash below.
            return extensionIdsOur.SequenceEqual(extensionIdsOther); // compare sequence, this will take care about empty collections and null references
        }

        /// <summary>
        /// Gets the hashcode of the object
        /// </summary>
        /// <returns>The hashcode</returns>
        public override int GetHashCode()
        {
            const int prime = 23;
            // Null and empty ID lists both leave the hash at 391 + flags, which keeps it
            // consistent with Equals treating them alike.
            int hashcode = 391 + (int)AdditionalFlags;

            if (this.ExtensionIds != null)
            {
                foreach (int extensionId in ExtensionIds)
                {
                    // Overflow wraps silently in the default unchecked context. Example with flags
                    // 0 and IDs [1,2]: 391*23+1 = 8994, then 8994*23+2 = 206864.
                    hashcode = (hashcode * prime) + extensionId;
                }
            }

            return hashcode;
        }
    }
}
