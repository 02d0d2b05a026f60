using UnityEngine;

/// <summary>
/// Script de colisao base, e aqui que calculamos se um inimigo deve ser atingido ou nao por uma bala
/// </summary>
[RequireComponent(typeof(CapsuleCollider))]
public class Hit_Body : AS_BulletHiter
{
    public int Suffix;
    public DamageManager damageManage;

    /// <summary>
    /// Damage Multiplier
    /// </summary>
    public float DamageMult = 1;

    /// <summary>
    /// Inicializar componenttes, caso ainda nao tenha sido atribuido
    /// </summary>
    void Start()
    {
        // A manager set in the Inspector is kept; otherwise it is looked up on RootObject.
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
        Debug.Log("body");
        //distancia percorrida pela bala
		float currentDistance = Vector3.Distance(bullet.pointShoot,hit.point);

        // With no DamageManager the hit still plays its sound and is passed on; only damage is
        // skipped. The cast truncates: Damage 10 × 1.25 = 12.5 applies 12.
        if (damageManage)
        {
            //calcular o dano da bala com o multiplocador
            int CaculatedDamage = (int)(bullet.Damage * DamageMult);
            //causar dano usando o damageManage
            damageManage.ApplyDamage(CaculatedDamage, bullet.transform.forward * bullet.HitForce, currentDistance, Suffix);
        }
        //Adicionar som de inpacto
        AddAudio(hit.point);
        //Chamar base.OnHit
        base.OnHit(hit, bullet,false,0.51f);
	}
}
