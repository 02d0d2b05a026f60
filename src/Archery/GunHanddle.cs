using System.Collections;
using UnityEngine;

namespace Archery {
	/// <summary>
	/// The player's bow. On this player's turn it counts 5 s down in the turn timer, then releases an arrow forward
	/// from the bow and tells PlayerManager that it shot. The count starts once a turn.
	/// </summary>
	public class GunHanddle : MonoBehaviour {
		public Transform bow;
		public AS_Bullet arrow;

		bool turnTaken;

		void Update()
		{
			// PlayerManager clears isTurn once the turn has passed, so the next turn counts again.
			if (!GetComponent<PlayerManager>().isTurn) {
				turnTaken = false;
			}
		}

		public void SetTurn()
		{
			if (turnTaken) {
				return;
			}
			turnTaken = true;
			StartCoroutine(CountDown());
		}

		IEnumerator CountDown()
		{
			for (int seconds = 5; seconds > 0; seconds--) {
				GameManagerforMultiplayer.Instance.turnTimerText.text = seconds.ToString();
				yield return new WaitForSeconds(1);
			}
			GameManagerforMultiplayer.Instance.turnTimerText.text = "0";
			Instantiate(arrow, bow.position, bow.rotation);
			GetComponent<PlayerManager>().Shoot();
		}
	}
}
