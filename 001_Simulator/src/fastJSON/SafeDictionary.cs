/*
 * Wraps a Dictionary so that each read, write, count and add takes the same lock, making
 * concurrent callers wait their turn. Enumeration is not exposed.
 */
namespace fastJSON
{
    using System.Collections.Generic;

    public sealed class SafeDictionary<TKey, TValue>
    {
        readonly object _Padlock = new object();
        readonly Dictionary<TKey, TValue> _Dictionary;

        public SafeDictionary(int capacity)
        {
            _Dictionary = new Dictionary<TKey, TValue>(capacity);
        }

        public SafeDictionary()
        {
            _Dictionary = new Dictionary<TKey, TValue>();
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            lock (_Padlock)
            {
                return _Dictionary.TryGetValue(key, out value);
            }
        }

        public int Count
        {
            get
            {
                lock (_Padlock)
                {
                    return _Dictionary.Count;
                }
            }
        }

        public TValue this[TKey key]
        {
            get
            {
                lock (_Padlock)
                {
                    // Throws KeyNotFoundException for a missing key, as Dictionary does;
                    // TryGetValue avoids that.
                    return _Dictionary[key];
                }
            }
            set
            {
                lock (_Padlock)
                {
                    _Dictionary[key] = value;
                }
            }
        }

        /// <summary>
        /// Keeps the first value for a duplicate key, unlike the indexer setter, which overwrites
        /// it.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            lock (_Padlock)
            {
                if (_Dictionary.ContainsKey(key) == false)
                    _Dictionary.Add(key, value);
            }
        }
    }
}
