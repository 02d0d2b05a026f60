using UnityEngine;
using UnityEngine.Networking;

namespace Archery {
	/// <summary>
	/// A bow in the turn game: it joins TurnManager's players when it starts, ready to play; TurnStart and TurnEnd
	/// give and take its turn.
	/// </summary>
	public class BowController : NetworkBehaviour {
		public bool ready, isTurn;

		void Start()
		{
			TurnManager.Instance.players.Add(this);
			ready = true;
		}

		public void TurnStart()
		{
			isTurn = true;
			Debug.Log(name + ": turn starts");
		}

		public void TurnEnd()
		{
			isTurn = false;
			Debug.Log(name + ": turn ends");
		}
	}
}
