/*
 * Lets parts of the program talk through one process-wide table of callbacks keyed by string.
 * Subscribe files a callback under a key, Publish passes a value to the callbacks on that key
 * whose type accepts it, and the remove methods drop one callback, one key or everything. All
 * state is static and every method takes the same lock. Callbacks run while Publish holds that
 * lock, so another thread calling any method here waits until they finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace dorviRo.Helpers
{
    /// <summary>
    /// 消息中心（发布-订阅模式）
    /// </summary>
    internal class DXMessageCenter
    {
        /// <summary>
        /// Callbacks are stored as plain Delegate, so one key can hold callbacks of different
        /// parameter types. Subscribing the same callback twice stores it twice, and it then runs
        /// twice per publish.
        /// </summary>
        private static readonly Dictionary<string, List<Delegate>> _subscribers = new Dictionary<string, List<Delegate>>();
        private static readonly object _lockObj = new object(); // 线程安全锁

        /// <summary>
        /// 订阅消息
        /// </summary>
        /// <typeparam name="TParam">参数类型</typeparam>
        /// <param name="msgKey">消息key（全局唯一标识）</param>
        /// <param name="callback">消息回调</param>
        public static void Subscribe<TParam>(string msgKey, Action<TParam> callback)
        {
            if (string.IsNullOrEmpty(msgKey) || callback == null)
                return;
            lock (_lockObj)
            {
                if (!_subscribers.ContainsKey(msgKey))
                    _subscribers[msgKey] = new List<Delegate>();
                _subscribers[msgKey].Add(callback);
            }
        }

        /// <summary>
        /// 发布消息
        /// </summary>
        /// <typeparam name="TParam">参数类型</typeparam>
        /// <param name="msgKey">消息key</param>
        /// <param name="param">消息参数</param>
        public static void Publish<TParam>(string msgKey, TParam param)
        {
            if (string.IsNullOrEmpty(msgKey))
                return;
            lock (_lockObj)
            {
                List<Delegate> list;
                if (!_subscribers.TryGetValue(msgKey, out list))
                    return;
                // The copy lets a callback subscribe or unsubscribe on the same thread without
                // changing the list being enumerated, since the lock is re-entrant. A callback
                // that throws skips the rest, and the exception reaches the caller of Publish.
                var delegates = list.ToList();
                foreach (var item in delegates)
                {
                    // Only matching delegates run: an Action<int> stored under a key is skipped by
                    // Publish("k", 5L), which infers long, but reached by Publish("k", 5), which
                    // infers int.
                    if (item is Action<TParam> callback)
                        callback?.Invoke(param);
                }
            }
        }

        /// <summary>
        /// 取消订阅
        /// </summary>
        /// <typeparam name="TParam"></typeparam>
        /// <param name="msgKey"></param>
        /// <param name="callback"></param>
        public static void Unsubscribe<TParam>(string msgKey, Action<TParam> callback)
        {
            if (string.IsNullOrEmpty(msgKey))
                return;
            lock (_lockObj)
            {
                // List.Remove drops only the first equal delegate, so a callback subscribed twice
                // needs two calls to go away completely.
                if (_subscribers.TryGetValue(msgKey, out List<Delegate> list))
                    list.Remove(callback);
            }
        }

        /// <summary>
        /// 取消订阅消息
        /// </summary>
        /// <param name="msgKey"></param>
        public static void UnsubscribeAll(string msgKey)
        {
            if (string.IsNullOrEmpty(msgKey))
                return;
            lock (_lockObj)
            {
                if (_subscribers.TryGetValue(msgKey, out List<Delegate> list))
                    list.Clear();
                _subscribers.Remove(msgKey);
            }
        }

        /// <summary>
        /// 清空所有订阅
        /// </summary>
        public static void ClearAll()
        {
            lock (_lockObj)
            {
                _subscribers.Clear();
            }
        }
    }
}
