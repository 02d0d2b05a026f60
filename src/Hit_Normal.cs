using UnityEngine;

/// <summary>
/// Logica da colisao de uma bala no solo ou qualquer superficie
/// </summary>
public class Hit_Normal : AS_BulletHiter
{

    /// <summary>
    /// Code that handles bullet collision. Here the impact sound is played.
    /// </summary>
    public override void OnHit(RaycastHit hit, AS_Bullet bullet, bool isHeadshoot = false, float damage = 0)
    {
        //Adicionar som de impacto chamando AddAudio
		AddAudio(hit.point);
		// Surfaces apply no damage themselves; the headshot flag and damage pass through
		// unchanged.
		base.OnHit(hit,bullet,isHeadshoot,damage);
	}

}
