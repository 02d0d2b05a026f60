/*
 * When the grenade goes off, it spawns an explosion prefab, pushes every rigidbody within radius,
 * and counts sharks it hits as kills. A kill adds 200 coins, saves the data, stops the shark,
 * lowers the level's objective count and checks whether the level is done.
 */
using UnityEngine;
using SWS;
using System.Collections;

public class GernadeExplosion : MonoBehaviour {

	public float radius = 4.0f;
	public float power = 10.0f;
	public float explosiveLift = 1.0f;
	public float explosiveDelay = 10f;

	PlayerScript playerScript;
	GameObject shark;
	public Transform explosionPrefab;

	void Update(){
		// A new Fire coroutine starts every frame, and each one waits half a second before it
		// runs.
		StartCoroutine (Fire ());
	}

	void Start(){
		playerScript = GameObject.FindGameObjectWithTag ("Player").GetComponent<PlayerScript> ();
	}

	IEnumerator Fire(){
		yield return new WaitForSeconds (0.5f);

		Instantiate (explosionPrefab, this.transform.position, this.transform.rotation);

		Vector3 grenadeOrigin = transform.position;
		Collider[] colliders = Physics.OverlapSphere (grenadeOrigin, radius);
		foreach (Collider col in colliders) {
			Rigidbody rb = col.GetComponent <Rigidbody>();
			if (rb!=null){
				// The shark field stops the same shark from being counted twice in a row within
				// one blast.
				if (col.tag == "EnemyShark" && col.gameObject != shark) {
					shark = col.gameObject;
					DataHandler.Instance.Data.coins += 200;
					SaveLoadManager.SaveDate (DataHandler.Instance.Data);
					col.gameObject.GetComponent<splineMove> ().Stop ();
					col.gameObject.GetComponent<SharkAI> ().RemoveComponentOnDeath ();
					LevelManager.Instance.Objectives--;
					LevelManager.Instance.Game_Elements.shark_count_text.text = LevelManager.Instance.Objectives.ToString();
					LevelManager.Instance.OnLevelCheck ();
				}
				rb.AddExplosionForce(power,grenadeOrigin,radius,explosiveLift);
				// The destroy is deferred to the end of the frame, so the loop still pushes every
				// collider found.
				Destroy (this.gameObject);
			}
		}
	}
}
