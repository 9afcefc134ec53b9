using UnityEngine;

/// <summary>
/// In a WebGL build, the object that the hosting page sends its messages to, by name; it is kept
/// across scenes.
/// </summary>
public class ExternalListener : MonoBehaviour
{
    static ExternalListener instance;

    public static ExternalListener Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("ExternalListener");
                instance = go.AddComponent<ExternalListener>();
            }
            return instance;
        }
    }

    public void Init()
    {
        DontDestroyOnLoad(gameObject);
    }
}
