// Stands in for UnityGameFramework.Runtime's component registry (GameEntry), the component base,
// BaseComponent and the GameObject extension methods the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    /// <summary>Registry of the framework components; each registers itself in its Awake.</summary>
    public static class GameEntry
    {
        static readonly List<GameFrameworkComponent> s_Components = new List<GameFrameworkComponent>();

        public static T GetComponent<T>() where T : GameFrameworkComponent => (T)GetComponent(typeof(T));

        public static GameFrameworkComponent GetComponent(Type type)
        {
            s_Components.RemoveAll(c => c == null);
            // A subclass of the requested type also matches here, while UnityGameFramework matches
            // only the exact type.
            return s_Components.Find(c => type.IsInstanceOfType(c));
        }

        internal static void RegisterComponent(GameFrameworkComponent component)
        {
            // A second component whose type is already registered replaces the first one here,
            // while UnityGameFramework keeps the first and logs an error.
            s_Components.RemoveAll(c => c == null || c.GetType() == component.GetType());
            s_Components.Add(component);
        }
    }

    public abstract class GameFrameworkComponent : MonoBehaviour
    {
        protected virtual void Awake()
        {
            GameEntry.RegisterComponent(this);
        }
    }

    public class BaseComponent : GameFrameworkComponent
    {
        [SerializeField] private bool m_EditorResourceMode = false;

        public bool EditorResourceMode { get => m_EditorResourceMode; set => m_EditorResourceMode = value; }

        public void ResetNormalGameSpeed() => Time.timeScale = 1f;
    }

    public static class GameObjectExtensions
    {
        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
        {
            T component = gameObject.GetComponent<T>();
            return component != null ? component : gameObject.AddComponent<T>();
        }
    }

    internal static class TypeFinder
    {
        /// <summary>A type by full or short name, searching every loaded assembly.</summary>
        internal static Type Find(string typeName)
        {
            var types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
            {
                try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
            }).ToArray();
            return types.FirstOrDefault(t => t.FullName == typeName) ?? types.FirstOrDefault(t => t.Name == typeName);
        }
    }
}
