namespace TelegramInformation.Location
{
    using BosMon.Data.Location;



    /// <summary>
    /// Abstract store of resolved locations keyed by string; subclasses decide storage and
    /// lifetime, so callers should go through TryGetValue before Add to avoid resolving a location
    /// twice.
    /// </summary>
    internal abstract class LocationCache
    {
        /// <summary>
        /// Tries to get the value associated with the specified key.
        /// </summary>
        /// <param name="key">The key whose value to get.</param>
        /// <param name="value">
        /// When this method returns, the value associated with the specified key, if the
        /// key is found; otherwise, the default value for the type of the value parameter.
        /// This parameter is passed uninitialized.
        /// </param>
        /// <returns>
        /// True if the <see cref="LocationCache"/> contains an element with the specified key;
        /// otherwise, false.
        /// </returns>
        public abstract bool TryGetValue(string key, out ILocation value);

        /// <summary>Adds the specified key and value to the cache.</summary>
        /// <param name="key">The key of the element to add.</param>
        /// <param name="value">The value of the element to add.</param>
        public abstract void Add(string key, ILocation value);

        /// <summary>Removes all keys and values from the cache.</summary>
        public abstract void Clear();

        /// <summary>
        /// Dumps content of the <see cref="LocationCache"/> into an <see cref="ILocation"/>
        /// array.
        /// </summary>
        /// <returns>
        /// Content of the <see cref="LocationCache"/> in an <see cref="ILocation"/> array.
        /// </returns>
        public abstract ILocation[] Dump();

        /// <summary>
        /// Gets the number of key/value pairs contained in the <see cref="LocationCache"/>.
        /// </summary>
        /// <returns>
        /// The number of key/value pairs contained in the <see cref="LocationCache"/>.
        /// </returns>
        public abstract int Count 
        { 
            // Counts key/value pairs, which need not equal the length returned by Dump if
            // subclasses map several keys to one location.
            get; 
        }
    }
}
