using UnityEngine;

/// <summary>
/// Logica de colisao da cabeca, aqui vamos determinar se um inimigo morreu ou nao atraves de headshoots
/// </summary>
[RequireComponent(typeof(CapsuleCollider))]
public class Hit_Head : AS_BulletHiter
{
    public DamageManager damageManage;
    public int Suffix = 2;
	/// <summary>
	/// Multiplicador de dano da cabeca
	/// </summary>
	public float DamageMult = 3;


    /// <summary>
    /// Inicializar componenttes, caso ainda nao tenha sido atribuido
    /// </summary>
    void Start()
    {
        if (damageManage == null)
        {
            damageManage = RootObject.GetComponent<DamageManager>();
        }

    }
	

	/// <summary>
	/// Code that handles bullet collision. Here the damage on health is calculated and the impact sound is played.
	/// </summary>
	public override void OnHit(RaycastHit hit, AS_Bullet bullet, bool isHeadshoot= false,float damage=0)
	{
        Debug.Log("head");
        //distancia percorrida pela bala
        float currentDistance = Vector3.Distance(bullet.pointShoot, hit.point);
        // Head damage defaults to three times the bullet's damage, so Damage 10 applies 30. A
        // fractional result is truncated: 7 × 1.5 = 10.5 applies 10.
        if (damageManage)
        {
            //calcular o dano da bala com o multiplocador
            int CaculatedDamage = (int)(bullet.Damage * DamageMult);
            //causar dano usando o damageManage
            damageManage.ApplyDamage(CaculatedDamage, bullet.transform.forward * bullet.HitForce, currentDistance, Suffix);
        }
        //Adicionar som de inpacto
        AddAudio(hit.point);
        // Passing true counts this hit as a headshot, while body hits pass false.
        base.OnHit(hit, bullet, true,1.5f);
    }
}
