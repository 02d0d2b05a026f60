/*
 * After explosiveDelay seconds, it spawns the smoke prefab at its position and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class SmokeGernade : MonoBehaviour {

	public float radius = 5.0f;
	public float explosiveDelay = 10f;

	public Transform smokePrefab;

	void Update(){
		StartCoroutine (Fire ());
	}

	IEnumerator Fire(){
		yield return new WaitForSeconds (explosiveDelay);

		Instantiate (smokePrefab, this.transform.position, this.transform.rotation);

		Destroy (this.gameObject);
	
	}
}
