using UnityEngine;

// Base of the UI scripts: keeps its transform; the lifecycle methods are there to be overridden.
public class UIManager : MonoBehaviour
{
    protected Transform _transform;

    protected virtual void Awake()
    {
        _transform = transform;
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }
}
