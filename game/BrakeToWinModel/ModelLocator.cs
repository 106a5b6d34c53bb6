/*
 * Lazily filled registry that keeps one instance per requested type. The instance is made with its
 * parameterless constructor on the first request and returned on every later one. Cleanup disposes
 * each stored instance that implements IDisposable and then empties the registry, so the next
 * request builds a fresh instance.
 */
using System;
using System.Collections.Generic;

namespace BrakeToWinModel
{
	internal static class ModelLocator
	{
        private static Dictionary<Type, object> m_instances;

        public static object GetModelInstance<T>()
        {
            if (m_instances == null) m_instances = new Dictionary<Type, object>();

            Type key = typeof(T);
            object instance = null;
            m_instances.TryGetValue(key, out instance);
            if (instance == null)
            {
                instance = Activator.CreateInstance<T>();
                m_instances.Add(key, instance);
            } 
            
            return instance;
        }

        /// <summary>
        /// Removes the instance without disposing it. The dictionary is only created in
        /// GetModelInstance, so that must have run before this or Cleanup.
        /// </summary>
        public static void DeleteObject<T>()
        {
            Type key = typeof(T);
            m_instances.Remove(key);
            
        }

        public static void Cleanup()
        {
            foreach (KeyValuePair<Type, object> kvp in m_instances)
            {
                if (kvp.Value is IDisposable) (kvp.Value as IDisposable).Dispose();
            }

            m_instances.Clear();
        }
	}
}
