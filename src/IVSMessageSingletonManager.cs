using System;
using System.Collections.Generic;

namespace JALLATIX.EIVS.CoreService
{
    public static class IVSMessageSingletonManager
    {
        static Dictionary<Type, object> cache = new Dictionary<Type, object>();

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <typeparam name="T">The type to create; its constructor must accept the given args.</typeparam>
        /// <param name="args">The args.</param>
        /// <returns>对象的实例</returns>
        public static T GetInstance<T>(params object[] args)
        {
            var type = typeof(T);
            // The lock makes check-and-create atomic, so concurrent first calls get one instance.
            // args only matter on the first call for a type; later calls return the cached object.
            lock (cache)
            {
                if (!cache.ContainsKey(type))
                {
                    T instance = (T)Activator.CreateInstance(type, args);
                    cache.Add(type, instance);
                }
                return (T)cache[type];
            }
        }
    }
}
