/*
 * Keeps a string-to-string dictionary whose values must pass IsValidKey, and mirrors it into an
 * IBosMonConfigurationStorage as a count plus indexed key and value entries. Changes reach storage
 * through Save, which the indexer, AddRange, SetStorage and the inner dictionary's
 * CollectionChanged handler call whenever storage is attached. Load reads the entries back, drops
 * invalid ones and rewrites storage if it dropped any. The template properties list the stored
 * variable names and read StorageFile themselves, so storage is assigned before ApplyTemplate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BosMon.Collections;
using BosMon.Exceptions;
using BosMon.Prefs;

internal sealed class ConfigurationDictionary : IDictionary<string, string>, IBosMonConfigurationTemplate
{
    private IBosMonConfigurationStorage StorageFile;
    /// <summary>
    /// True only inside AddRange, so the change handler skips its per-item Save and one Save runs
    /// at the end.
    /// </summary>
    private bool IsSeeding;
    private LockedObservableDictionary<string, string> DwnldParams = new LockedObservableDictionary<string, string>();

    public ConfigurationDictionary()
    {
        // Without storage nothing is persisted until SetStorage attaches one.
        this.DwnldParams.CollectionChanged += new NotifyCollectionChangedEventHandler<KeyValuePair<string, string>>(this.DwnldParams_CollectionChanged);
        this.StorageFile = null;
    }

    public ConfigurationDictionary(IBosMonConfigurationStorage storage)
    {
        if (storage == null)
        {
            throw new BosMonArgumentNullException();
        }
        this.StorageFile = storage;
        // StorageFile is assigned first because IntVariables and StringVariables, which describe
        // the layout to the storage, read the stored count from it.
        this.StorageFile.ApplyTemplate(this);
        this.Load();
        // Subscribing only after Load keeps the Clear and Add calls made while loading from
        // triggering Save.
        this.DwnldParams.CollectionChanged += new NotifyCollectionChangedEventHandler<KeyValuePair<string, string>>(this.DwnldParams_CollectionChanged);
    }
    
    private static string _strStorage = "Storage";
    private static string _strStorageStream = "StorageStream{0}";
    private static string _strStorageStreamValue = "StorageStreamValue{0}";
    public string this[string strKey]
    {
        get
        {
            return this.DwnldParams[strKey];
        }
        set
        {
            // Invalid values throw BosMonFormatException before the dictionary is touched.
            ConfigurationDictionary.ValidateKey(value, true);
            this.DwnldParams[strKey] = value;
            if (this.StorageFile != null)
            {
                this.Save();
            }
        }
    }
    
    public IBosMonConfigurationStorage GetStorage()
    {
        return this.StorageFile;
    }
    
    public void SetStorage(IBosMonConfigurationStorage value)
    {
        // Null detaches storage; a non-null one is overwritten with the current contents by Save.
        this.StorageFile = value;
        if (this.StorageFile != null)
        {
            this.StorageFile.ApplyTemplate(this);
            this.Save();
        }
    }
    
    public void AddRange(KeyValuePair<string, string>[] pairs)
    {
        this.IsSeeding = true;
        try
        {
            foreach(var p in pairs)
            {
                // Each Add validates its value, so an invalid pair throws and leaves the earlier
                // pairs added.
                this.Add(p);
            }
        }
        finally
        {
            // Reset even on failure, so later changes save again; the Save below is skipped when
            // an Add throws.
            this.IsSeeding = false;
        }
        
        if (this.StorageFile != null)
        {
            this.Save();
        }
    }
    
    private void DwnldParams_CollectionChanged(object sender, NotifyCollectionChangedEventArgs<KeyValuePair<string, string>> e)
    {
        if (!this.IsSeeding && this.StorageFile != null)
        {
            this.Save();
        }
    }
    
    public void Load()
    {
        bool anyMismatches = false;
        
        // Requires StorageFile to be set; calling with no storage throws a NullReferenceException
        // on the read below.
        this.DwnldParams.Clear();
        
        int count = this.StorageFile.ReadInteger(_strStorage);
        
        for (int i = 0; i < count; i++)
        {
            try
            {
                string strKeyValue = this.StorageFile.ReadString(_strStorageStream + i.ToString());
                string strStorageValue = this.StorageFile.ReadString(_strStorageStreamValue + i.ToString());
                
                if (ConfigurationDictionary.IsValidKey(strStorageValue, true))
                {
                    this.DwnldParams.Add(strKeyValue, strStorageValue);
                }
                else
                {
                    // Dropped entries shift later ones down, so the Save below rewrites storage
                    // with compact indices.
                    anyMismatches = true;
                }
            }
            catch (BosMonArgumentException)
            {
                anyMismatches = true;
            }
        }
        
        if (anyMismatches)
        {
            this.Save();
        }
    }
    
    public void Save()
    {
        // Entries above the new count left from an earlier, larger save stay in storage but Load
        // never reads past this count.
        this.StorageFile.Write(_strStorage, this.DwnldParams.Count);
        
        int i = 0;
        // Indices follow enumeration order, not any earlier stored position.
        foreach (var pair in this.DwnldParams)
        {
            this.StorageFile.Write(_strStorageStream + i.ToString(), pair.Key);
            this.StorageFile.Write(_strStorageStreamValue + i.ToString(), pair.Value);
            i++;
        }
    }
    
    public static void ValidateKey(string strValue, bool allowReserved)
    {
        if (!ConfigurationDictionary.IsValidKey(strValue, allowReserved))
        {
            throw new BosMonFormatException();
        }
    }
    
    /// <summary>
    /// Checks a value, not a dictionary key: seven characters that int.TryParse accepts, optionally
    /// followed by one letter a to d, or COMMAND when allowReserved. For example "1234567b" is cut
    /// to "1234567", parses to 1234567 and passes, while "1234567e" fails on its last letter. A
    /// null value throws on Length.
    /// </summary>
    public static bool IsValidKey(string strValue, bool allowReserved)
    {
        if (strValue.Length == 8)
        {
            if (allowReserved && string.Equals(strValue, "COMMAND"))
            {
                return true;
            }
            
            char c = strValue[7];
            if ('a' > c || c > 'd')
            {
                return false;
            }
            
            strValue = strValue.Substring(0, 7);
        }
        
        if (strValue.Length == 7)
        {
            if (allowReserved && string.Equals(strValue, "COMMAND"))
            {
                return true;
            }
            
            int result;
            if (!int.TryParse(strValue, out result))
            {
                return false;
            }
            
            if (result > 9999999)
            {
                return false;
            }
            
            return true;
        }
        
        return false;
    }
    
    public TKeyVal<bool>[] BoolVariables
    {
        get
        {
            return null;
        }
    }

    public TKeyVal<int>[] IntVariables
    {
        get
        {
            // One slot for the count plus one per stored entry; with a stored count of 3 the array
            // has 4 elements, for indices 0 to 2.
            TKeyVal<int>[] result = new TKeyVal<int>[this.StorageFile.ReadInteger(_strStorage, 0) + 1];
            
            result[0] = new TKeyVal<int>(ConfigurationDictionary._strStorage, 0);
            for (int i = 1; i < result.Length; i++)
            {
                result[i] = new TKeyVal<int>(_strStorageStreamValue + (i - 1), 0);
            }
            
            return result;
        }
    }

    public TKeyVal<long>[] LongVariables
    {
        get
        {
            return null;
        }
    }
    
    public TKeyVal<string>[] StringVariables
    {
        get
        {
            // One string variable per stored key, each with an empty default.
            TKeyVal<string>[] result = new TKeyVal<string>[this.StorageFile.ReadInteger(_strStorage, 0)];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = new TKeyVal<string>(_strStorageStream + i, string.Empty);
            }
            
            return result;
        }
    }

    public TKeyVal<bool>[] Sections
    {
        get
        {
            return null;
        }
    }
    
    #region IDictionary<string, string>
    public void Add(string strKeyValue, string strValue)
    {
        // The value is validated, never the key; rejected values throw BosMonArgumentException,
        // unlike the indexer's BosMonFormatException.
        if (!ConfigurationDictionary.IsValidKey(strValue, true))
        {
            throw new BosMonArgumentException();
        }
        // Saves nothing itself; storage is updated only through DwnldParams_CollectionChanged if
        // the inner dictionary raises it.
        this.DwnldParams.Add(strKeyValue, strValue);
    }
    
    public bool ContainsKey(string key)
    {
        return this.DwnldParams.ContainsKey(key);
    }
    
    public ICollection<string> Keys
    {
        get
        {
            return this.DwnldParams.Keys;
        }
    }
    
    public bool Remove(string key)
    {
        return this.DwnldParams.Remove(key);
    }
    
    public bool TryGetValue(string key, out string value)
    {
        return this.DwnldParams.TryGetValue(key, out value);
    }
    
    public ICollection<string> Values
    {
        get
        {
            return this.DwnldParams.Values;
        }
    }
    #endregion
    #region ICollection<KeyValuePair<string, string>>
    public void Add(KeyValuePair<string, string> item)
    {
        if (!ConfigurationDictionary.IsValidKey(item.Value, true))
        {
            throw new BosMonArgumentException();
        }
        ((ICollection<KeyValuePair<string, string>>)this.DwnldParams).Add(item);
    }
    
    /// <summary>
    /// Like Remove, this relies on the change handler rather than calling Save directly.
    /// </summary>
    public void Clear()
    {
        this.DwnldParams.Clear();
    }
    
    public bool Contains(KeyValuePair<string, string> item)
    {
        return ((ICollection<KeyValuePair<string, string>>)this.DwnldParams).Contains(item);
    }
    
    public void CopyTo(KeyValuePair<string, string>[] array, int arrayIndex)
    {
        ((ICollection<KeyValuePair<string, string>>)this.DwnldParams).CopyTo(array, arrayIndex);
    }
    
    public int Count
    {
        get
        {
            return this.DwnldParams.Count;
        }
    }

    public bool IsReadOnly
    {
        get
        {
            return this.DwnldParams.IsReadOnly;
        }
    }

    public bool Remove(KeyValuePair<string, string> item)
    {
        return ((ICollection<KeyValuePair<string, string>>)this.DwnldParams).Remove(item);
    }
    #endregion
    #region IEnumerable<KeyValuePair<string, string>>
    public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
    {
        return this.DwnldParams.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.DwnldParams.GetEnumerator();
    }
    #endregion
}
