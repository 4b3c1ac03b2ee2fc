using System;
using System.Collections.Generic;

namespace RALRAREX.Common
{
    /// <summary>
    /// Most recently used cache of a fixed capacity: a new key into a full cache pushes out the least recent entry
    /// </summary>
    /// <typeparam name="TKey">type of key</typeparam>
    /// <typeparam name="TValue">type of value</typeparam>
    public class MRUCacheSmall<TKey, TValue>
    {
        private readonly int _capacity;
        private readonly Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>> _index;
        private readonly LinkedList<KeyValuePair<TKey, TValue>> _order;    // the most recent first

        /// <summary>
        /// construct an empty cache
        /// </summary>
        /// <param name="capacity">max number of entries</param>
        public MRUCacheSmall(int capacity)
        {
            _capacity   = capacity;
            _index      = new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>(capacity);
            _order      = new LinkedList<KeyValuePair<TKey, TValue>>();
        }

        /// <summary>
        /// max number of entries
        /// </summary>
        public int Capacity
        {
            get { return _capacity; }
        }

        /// <summary>
        /// values from the most recent to the least recent
        /// </summary>
        public IEnumerable<TValue> Values
        {
            get
            {
                foreach (var kvp in _order) yield return kvp.Value;
            }
        }

        /// <summary>
        /// look up a value, a hit makes the entry the most recent
        /// </summary>
        /// <param name="key">key of entry</param>
        /// <param name="value">found value</param>
        /// <returns>true when the key is found</returns>
        public bool Get(TKey key, out TValue value)
        {
            LinkedListNode<KeyValuePair<TKey, TValue>> node;
            if (!_index.TryGetValue(key, out node))
            {
                value   = default(TValue);
                return false;
            }

            _order.Remove(node);
            _order.AddFirst(node);
            value   = node.Value.Value;
            return true;
        }

        /// <summary>
        /// put a value as the most recent entry, the least recent entry pushed out is dropped
        /// </summary>
        /// <param name="key">key of entry</param>
        /// <param name="value">value of entry</param>
        public void Put(TKey key, TValue value)
        {
            TValue evicted;
            Put(key, value, out evicted);
        }

        /// <summary>
        /// put a value as the most recent entry
        /// </summary>
        /// <param name="key">key of entry</param>
        /// <param name="value">value of entry</param>
        /// <param name="evicted">the value of the least recent entry pushed out</param>
        /// <returns>true when a new key pushed the least recent entry out</returns>
        public bool Put(TKey key, TValue value, out TValue evicted)
        {
            LinkedListNode<KeyValuePair<TKey, TValue>> node;
            evicted = default(TValue);

            if (_index.TryGetValue(key, out node))
            {
                _order.Remove(node);
                node.Value  = new KeyValuePair<TKey, TValue>(key, value);
                _order.AddFirst(node);
                return false;
            }

            var result  = false;
            if (_capacity <= _index.Count)
            {
                node    = _order.Last;
                _order.RemoveLast();
                _index.Remove(node.Value.Key);
                evicted = node.Value.Value;
                result  = true;
            }

            _index.Add(key, _order.AddFirst(new KeyValuePair<TKey, TValue>(key, value)));
            return result;
        }

        /// <summary>
        /// check the key is in the cache, its order is not changed
        /// </summary>
        /// <param name="key">key of entry</param>
        /// <returns>true when the key is found</returns>
        public bool Contains(TKey key)
        {
            return _index.ContainsKey(key);
        }

        /// <summary>
        /// remove an entry
        /// </summary>
        /// <param name="key">key of entry</param>
        /// <returns>true when the entry is removed</returns>
        public bool Remove(TKey key)
        {
            return RemoveIff(key, _ => true);
        }

        /// <summary>
        /// remove an entry if and only if the condition accepts its value
        /// </summary>
        /// <param name="key">key of entry</param>
        /// <param name="condition">condition for the value</param>
        /// <returns>true when the entry is removed</returns>
        public bool RemoveIff(TKey key, Func<TValue, bool> condition)
        {
            LinkedListNode<KeyValuePair<TKey, TValue>> node;
            if (!_index.TryGetValue(key, out node) || !condition(node.Value.Value)) return false;

            _index.Remove(key);
            _order.Remove(node);
            return true;
        }

        /// <summary>
        /// remove every entry the function accepts
        /// </summary>
        /// <param name="withdraw">function that accepts the entries to remove</param>
        public void Withdraw(Func<TKey, TValue, bool> withdraw)
        {
            for (var node = _order.First; node != null;)
            {
                var next    = node.Next;
                if (withdraw(node.Value.Key, node.Value.Value))
                {
                    _index.Remove(node.Value.Key);
                    _order.Remove(node);
                }
                node        = next;
            }
        }

        /// <summary>
        /// remove all entries
        /// </summary>
        public void Clear()
        {
            _index.Clear();
            _order.Clear();
        }
    }
}
