/*
 * Lazily returns one shared instance of T, reusing the cached static field, else finding an
 * existing scene object, else creating a new named GameObject carrying T.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance;

    public static T GetInstance
    {
        get
        {
            // Unity's null check also treats a destroyed object as null, so the lookup runs again.
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(T)) as T;

                if (instance == null)
                {
                    var go = new GameObject();
                    go.name = typeof(T).FullName;
                    instance = go.AddComponent(typeof(T)) as T;
                }
            }

            return instance;
        }
    }
}
