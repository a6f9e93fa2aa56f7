/*
 * Exposes a scene singleton whose cached reference is set when the component is enabled and
 * cleared when it is disabled. While the component is enabled, instance returns it without a
 * search.
 */
using UnityEngine;

public class UniquenessManager : MonoBehaviour
{
    private static UniquenessManager s_Instance;

    public static UniquenessManager instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(UniquenessManager)) as UniquenessManager ;
                if (s_Instance == null)
                {
                    Debug.Log("Error: There needs to be exactly one UniquenessManager in the scene.");
                }
            }
            return s_Instance;
        }
    }

    /// <summary>
    /// After this clears the cache, a later instance read falls back to FindObjectOfType and logs
    /// if that search finds nothing.
    /// </summary>
    void OnDisable()
    {
        s_Instance = null;
    }

    void OnEnable()
    {
        s_Instance = this;
    }

    public int GetNewUniqueID()
    {
        Debug.Log("Not implemented");

        return 0;
    }


    [ContextMenu("Compress")]
    public void Compress()
    {
    }

}
