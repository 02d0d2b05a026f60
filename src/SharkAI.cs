using UnityEngine;

/// <summary>
/// A shark. When it dies its colliders and this AI are taken away, so it can be neither hit nor paid again.
/// </summary>
public class SharkAI : MonoBehaviour
{
    public void RemoveComponentOnDeath()
    {
        foreach (Collider part in GetComponentsInChildren<Collider>())
        {
            Destroy(part);
        }
        Destroy(this);
    }
}
