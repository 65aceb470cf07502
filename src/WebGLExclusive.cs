using UnityEngine;

/// <summary>
/// Deactivates its GameObject on Awake.
/// </summary>
public class WebGLExclusive : MonoBehaviour
{
    /// <summary>Disables the GameObject as soon as it is awoken.</summary>
    void Awake()
    {
        // The object is deactivated unconditionally, on every platform.
        gameObject.SetActive(false);
    }
}
