using UnityEngine;

/// <summary>
/// The base of what a bullet can hit. It plays the impact sound; in an archery match it also scores the hit for the
/// local player: the bullet's Damage times the factor that each hitter passes as damage.
/// </summary>
public class AS_BulletHiter : MonoBehaviour
{
    public GameObject RootObject;
    public AudioClip Sound;

    public void AddAudio(Vector3 point)
    {
        AudioSource.PlayClipAtPoint(Sound, point);
    }

    public virtual void OnHit(RaycastHit hit, AS_Bullet bullet, bool isHeadshoot = false, float damage = 0)
    {
        if (Archery.PlayerManager.localPlayerInstance)
        {
            Archery.PlayerManager.localPlayerInstance.UpdateScore((int)(bullet.Damage * damage));
        }
    }
}
