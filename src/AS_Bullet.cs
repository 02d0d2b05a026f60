using UnityEngine;

/// <summary>
/// A bullet or arrow. It flies forward each frame, casting a ray along the stretch it covers; the first collider hit
/// gets OnHit through its AS_BulletHiter, OnBulletHit is told the name of what was hit, and the bullet is gone.
/// </summary>
public class AS_Bullet : MonoBehaviour
{
    public delegate void BulletHit(string name);
    public static event BulletHit OnBulletHit;

    /// <summary>
    /// Where the bullet was shot from.
    /// </summary>
    public Vector3 pointShoot;
    public float Damage = 10;
    public float HitForce = 100;
    public float Speed = 200;

    void Start()
    {
        pointShoot = transform.position;
    }

    void Update()
    {
        float step = Speed * Time.deltaTime;
        RaycastHit hit;
        if (!Physics.Raycast(transform.position, transform.forward, out hit, step))
        {
            transform.position += transform.forward * step;
            return;
        }
        AS_BulletHiter hiter = hit.collider.GetComponent<AS_BulletHiter>();
        if (hiter != null)
        {
            hiter.OnHit(hit, this);
        }
        if (OnBulletHit != null)
        {
            OnBulletHit(hit.collider.name);
        }
        Destroy(gameObject);
    }
}
