/*
 * Lazily supplies a component of type T, reusing one already in the scene or else creating a
 * GameObject named after T under a shared Singleton container that survives scene loads.
 */
using UnityEngine;

namespace SolnoTec
{
    // http://wiki.unity3d.com/index.php/Singleton
    public class SingletonComponent<T> : MonoBehaviour where T : Component, new()
    {
        private const string containerName = "Singleton";

        private static T instance;

        public static T Instance
        {
            get
            {
                // T is a Component, so this uses Unity's overloaded comparison and a destroyed
                // instance also counts as null.
                if (instance == null)
                {
                    T found = GameObject.FindObjectOfType<T>();
                    // A found component is returned without being stored in instance, so later
                    // accesses search the scene again.
                    if (found != null)
                        return found;

                    var container = GameObject.Find(containerName);
                    // The container is found by name and shared by every type using this class, so
                    // it is created only when none exists yet.
                    if (container == null)
                    {
                        container = new GameObject(containerName);
                        GameObject.DontDestroyOnLoad(container);
                    }
                    var go = new GameObject(typeof(T).ToString());
                    instance = go.AddComponent<T>();
                    go.transform.SetParent(container.transform);
                }
                return instance;
            }
        }
    }
}
