using UnityEngine;

/// <summary>
/// Gives access to the scene's one T.
/// </summary>
public class CustomUnitySingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (!instance)
                instance = FindObjectOfType<T>();
            return instance;
        }
    }

    public static bool hasInstance
    {
        get { return Instance; }
    }
}

/// <summary>
/// A singleton kept across scenes.
/// </summary>
public class CustomUnitySingletonPersistent<T> : CustomUnitySingleton<T> where T : MonoBehaviour
{
    protected virtual void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}

/// <summary>
/// A persistent singleton whose subclasses start in CustomAwake and CustomStart.
/// </summary>
public class PersistentLocalSingleton<T> : CustomUnitySingletonPersistent<T> where T : MonoBehaviour
{
    protected override void Awake()
    {
        base.Awake();
        CustomAwake();
    }

    void Start()
    {
        CustomStart();
    }

    protected virtual void CustomAwake() { }

    protected virtual void CustomStart() { }
}
