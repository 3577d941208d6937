/*
 * Dictionary subclass whose indexer, Add, Remove, TryGetValue and ContainsKey each run under one
 * private lock. DoProccess runs a caller's delegate under that same lock for compound steps.
 * AsNewDictionary replaces the contents from another dictionary under the lock, cloning keys or
 * values whose types allow it. Because these members hide rather than override the base ones,
 * calls through a Dictionary<TKey, TValue> reference, enumeration and the other base members take
 * no lock.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

public class SafeDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
    private readonly object dictionaryLock = new object();

    public SafeDictionary()
    {
    }
    public SafeDictionary(IDictionary<TKey, TValue> dictionary) : base(dictionary)
    {
    }
    public SafeDictionary(int capacity) : base(capacity)
    {
    }
    public SafeDictionary(IEqualityComparer<TKey> comparer) : base(comparer)
    {
    }
    public SafeDictionary(int capacity, IEqualityComparer<TKey> comparer) : base(capacity, comparer)
    {
    }
    /// <summary>
    /// Lets the delegate read and write several entries as one step; the lock is reentrant, so the
    /// delegate may also call the locked members.
    /// </summary>
    public void DoProccess(ProcessMethod method)
    {
        lock (dictionaryLock)
        {
            method(this);
        }
    }
    public SafeDictionary(SerializationInfo info, StreamingContext context) : base(info, context) { }
    public SafeDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer) : base(dictionary, comparer) { }
    public void AsNewDictionary(Dictionary<TKey, TValue> newDictionary)
    {
        lock (dictionaryLock)
        {
            base.Clear();
            // default of a reference type is null, so these tests are true only for value types
            // implementing ICloneable, and class keys and values are copied by reference.
            bool isTKeyCloneable = default(TKey) is System.ICloneable;
            bool isTValueCloneable = default(TValue) is System.ICloneable;
            if (isTKeyCloneable && isTValueCloneable)
            {
                foreach (var kv in newDictionary)
                {
                    Add((TKey)((System.ICloneable)kv.Key).Clone(), (TValue)((System.ICloneable)kv.Value).Clone());
                }
            }
            else if (isTKeyCloneable && isTValueCloneable == false)
            {
                foreach (var kv in newDictionary)
                {
                    Add((TKey)((System.ICloneable)kv.Key).Clone(), kv.Value);
                }
            }
            else if (isTKeyCloneable == false && isTValueCloneable == true)
            {
                foreach (var kv in newDictionary)
                {
                    Add(kv.Key, (TValue)((System.ICloneable)kv.Value).Clone());
                }
            }
            else if (isTKeyCloneable == false && isTValueCloneable == false)
            {
                foreach (var kv in newDictionary)
                {
                    Add(kv.Key, kv.Value);
                }
            }
        }
    }

    public new TValue this[TKey key]
    {
        get { lock (dictionaryLock) { return base[key]; } }
        set { lock (dictionaryLock) { base[key] = value; } }
    }

    public new void Add(TKey key, TValue value)
    {
        lock (dictionaryLock)
        {
            base.Add(key, value);
        }
    }

    /// <summary>
    /// The base result telling whether a key was removed is discarded.
    /// </summary>
    public new void Remove(TKey key)
    {
        lock (dictionaryLock)
        {
            base.Remove(key);
        }
    }

    public new bool TryGetValue(TKey key, out TValue value)
    {
        lock (dictionaryLock)
        {
            return base.TryGetValue(key, out value);
        }
    }

    public new bool ContainsKey(TKey Key)
    {
        lock (dictionaryLock)
        {
            return base.ContainsKey(Key);
        }
    }

    public delegate void ProcessMethod(Dictionary<TKey, TValue> dictionary);
}
