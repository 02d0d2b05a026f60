using UnityEngine;

/// <summary>
/// The health of something that bullets hurt; at none left, its object dies.
/// </summary>
public class DamageManager : MonoBehaviour
{
    public int HP = 100;

    public void ApplyDamage(int damage, Vector3 velosity, float distance, int suffix)
    {
        HP -= damage;
        if (HP <= 0)
        {
            Destroy(gameObject);
        }
    }
}
