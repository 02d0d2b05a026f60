/*
 * Drives one networked archer. The copy owned by this client publishes its player properties,
 * passes the turn after each hit and polls the room once a second to update the HUD and cameras.
 * Turn order depends on each player's "Active" property: a client treats it as its own turn when
 * the opponent's "Active" is 0. Each shot increments the room's "Turns". Once it reaches 4, the
 * next hit's ResetArrows settles the round by score, and the shooter's ArrowRelease adds one to
 * "Sets". After two sets the match result is shown, and a rematch needs both players to ask.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System;
using Photon;
using ExitGames.Client.Photon;

namespace Archery {
     
	/// <summary>
	/// Several paths act only when photonView.isMine, so just the owner's copy changes its own
	/// properties.
	/// </summary>
	public class PlayerManager : PunBehaviour {
		[HideInInspector]
		public int playerScore;

		public bool isTurn=false;

		public GunHanddle Gh;

		public static PlayerManager localPlayerInstance;

		/// <summary>
		/// Invoked with true when the owned copy wakes and with false when it is disabled, so
		/// listeners set in the inspector can toggle local-only objects.
		/// </summary>
		public ToggleEvent OnStartLocalPlayer;
		Transform cameraChild;
		public Vector3 secondCamOffset;
		bool isCamSet = false;
		string SceneName="MultiPlayerLobby";

		//This is to disconnect back to Multiplayer Lobby Scene


		void OnEnable(){
			AS_Bullet.OnBulletHit += OnBulletHit;
		
		}

		void OnDisable(){
			AS_Bullet.OnBulletHit -= OnBulletHit;
			if (photonView.isMine) {
				OnStartLocalPlayer.Invoke (false);

			}

		}



		void Awake(){
			Debug.LogError ("PlayerManeger Awake");
			
			if (photonView.isMine) {
				// Only the owned copy becomes localPlayerInstance, which
				// GameManagerforMultiplayer.Start checks before spawning a player.
				OnStartLocalPlayer.Invoke (true);
				Debug.Log ("PlayerManeger Awake11");
				localPlayerInstance = this;

				Gh =GetComponent<GunHanddle> ();


				}

			// Every copy survives scene loads, so it still exists after the lobby scene loads.
			DontDestroyOnLoad (gameObject);
		}
		// Use this for initialization   
		void Start()
		{
			if (!photonView.isMine) {
				return;
			}
				
		        

			MultiPlayerGamePlayManager.Instance.SetTarget(this);

			PhotonNetwork.player.IsInactive = true;

			ExitGames.Client.Photon.Hashtable prop = new ExitGames.Client.Photon.Hashtable();
			// Every key read elsewhere by unboxing or ToString is set here first, including gun
			// and gunskin, which the opponent's GameManagerforMultiplayer reads.
			prop.Add("Score", 0);
			prop.Add("Active",0);
			prop.Add("Pos", transform.position);
			prop.Add("RoundWins", 0);
			prop.Add("Rematch", false);
			prop.Add("gun",MyGameManager.Instance.selectedGun);
			prop.Add("gunskin",MyGameManager.Instance.selectedskin);

			PhotonNetwork.player.SetCustomProperties(prop);

			playerScore = (int)PhotonNetwork.player.customProperties["Score"];

			MultiPlayerGamePlayManager.Instance.Score = (int)PhotonNetwork.player.customProperties["Score"];


			// Starts the one-second poll. Only the owned copy gets here, so there is one poll per
			// client.
			InvokeRepeating ("UpdatePlayerData", 1, 1);

		}

		// Update is called once per frame
		void Update() {

			if (photonView.isMine) {
				// Only the owned copy writes the ping, so the two copies do not write the same
				// label.
				GameManagerforMultiplayer.Instance.pingText.text = PhotonNetwork.GetPing ().ToString ();
			}
		}


		void CalledOnLevelWasLoaded() {

		}

		public void UpdateScore(int score) {
			if (!photonView.isMine)
				return;
			
			// Reads the stored score and adds to it, so UpdateScore(10) on a stored 5 writes 15.
			playerScore = (int)PhotonNetwork.player.customProperties ["Score"];
			ExitGames.Client.Photon.Hashtable prop = new ExitGames.Client.Photon.Hashtable();

			playerScore+=score;

			prop.Add ("Score", playerScore);

			PhotonNetwork.player.SetCustomProperties(prop);
		}



		void UpdatePlayerData(){

			// With fewer than two players, the else branch shows placeholder HUD text instead.
			if (PhotonNetwork.room.playerCount == 2) {
				PhotonPlayer remote = PhotonNetwork.player.GetNext ();
				PhotonPlayer local = PhotonNetwork.player;
				MultiPlayerGamePlayManager.Instance.opponentName.text = remote.NickName;

				//is it your turn??
				isTurn = (int)remote.customProperties ["Active"] == 0;

				//if it is your turn then set your cam on back and enable it.
				if (isTurn) {
					Debug.Log ("turn ");
					if (GameManagerforMultiplayer.Instance.IsCamSet) {
						GameManagerforMultiplayer.Instance.remortPlayerCam [0].enabled = false;
						GameManagerforMultiplayer.Instance.remortPlayerCam [1].enabled = false;
						GameManagerforMultiplayer.Instance.localPlayerCam [0].enabled = true;
						if (!MyGameManager.Instance.IsZoom) {
							GameManagerforMultiplayer.Instance.localPlayerCam [1].enabled = true;
						}
					}
					//Assaining that if it is your turn to shoot
					ExitGames.Client.Photon.Hashtable prop = new ExitGames.Client.Photon.Hashtable ();
					// Marks this player as active while it is their turn. AlterTurn sets it back
					// to 0 after a hit, which hands the turn over on the opponent's next poll.
					prop.Add ("Active", 1);
					PhotonNetwork.player.SetCustomProperties (prop);
					//setting 5 sec timer and autorelease after 5 sec
					Gh.SetTurn ();
				
					MultiPlayerGamePlayManager.Instance.activePlayer.text = "Your Turn";
				} else {
					MultiPlayerGamePlayManager.Instance.activePlayer.text = remote.NickName + "'s Turn";
				} 
				if(remote != null)
					MultiPlayerGamePlayManager.Instance.opponentScore.text = remote.CustomProperties ["Score"].ToString ();

				MultiPlayerGamePlayManager.Instance.youWins.text = local.CustomProperties ["RoundWins"].ToString ();
				MultiPlayerGamePlayManager.Instance.opponentWins.text = remote.CustomProperties ["RoundWins"].ToString ();

				MultiPlayerGamePlayManager.Instance.yourScore.text = local.CustomProperties ["Score"].ToString ();


				MultiPlayerGamePlayManager.Instance.opponentScore.text = remote.CustomProperties ["Score"].ToString ();


				// After two completed sets the result runs once; a rematch clears gameover.
				if (GameManagerforMultiplayer.Instance.GetMatchSets () >= 2 && !GameManagerforMultiplayer.Instance.gameover) {
					GameManagerforMultiplayer.Instance.gameover = true;
					StartCoroutine (DisplayResult (local,remote));
				}
					
			} else {
				
				MultiPlayerGamePlayManager.Instance.activePlayer.text = string.Empty;
				MultiPlayerGamePlayManager.Instance.opponentScore.text = "0";
				MultiPlayerGamePlayManager.Instance.opponentName.text = "waiting";
			}
		}

		[PunRPC]
		private void TickRPC(string msg)
		{
			//this is a empty rpc just to fool photon to sync and update position in the photon view
		}

		/// <summary>
		/// Waits 4 seconds, then compares round wins and reports 1 for a win, 2 for a draw and 0
		/// for a loss. For example, 2 wins to 1 gives MatchEnd(1).
		/// </summary>
		IEnumerator DisplayResult(PhotonPlayer local, PhotonPlayer remote){
			bool won=false;
			bool draw = false;

			//	disable the turn status to Active 
			MultiPlayerGamePlayManager.Instance.activePlayer.text=string.Empty;
				yield return new WaitForSeconds (4);

			int playerRounds = (int)local.CustomProperties["RoundWins"];
			int enemyRounds = (int)remote.CustomProperties["RoundWins"];

			if (playerRounds > enemyRounds) {
				won = true;
			}
			else if (playerRounds == enemyRounds) {
				won = false;
				draw = true;
			}
			


			if (draw) {
				MultiPlayerGamePlayManager.Instance.MatchEnd (2);
			}
			else if (won) {
				MultiPlayerGamePlayManager.Instance.MatchEnd (1);
			}
			else {
				MultiPlayerGamePlayManager.Instance.MatchEnd (0);

				}
			GameManagerforMultiplayer.Instance.gameover = true;
			}


		
		//function just to call rpc in PlayerManager
		public void Shoot(){
			Debug.LogError ("inPlayermanigershoot");

			// A read-modify-write of the room's "Turns": a stored 3 becomes 4.
			GameManagerforMultiplayer.Instance.globalTurns = GameManagerforMultiplayer.Instance.GetTurns ();
			GameManagerforMultiplayer.Instance.globalTurns++;
			GameManagerforMultiplayer.Instance.SetTurns (GameManagerforMultiplayer.Instance.globalTurns);
			if (photonView.isMine) {
				// The shooter switches to the opponent's cameras so that the next turn is seen
				// from their side.
				GameManagerforMultiplayer.Instance.remortPlayerCam [0].enabled = true;
				GameManagerforMultiplayer.Instance.remortPlayerCam [1].enabled = true;
				GameManagerforMultiplayer.Instance.localPlayerCam [0].enabled = false;
				GameManagerforMultiplayer.Instance.localPlayerCam [1].enabled = false;

				GameManagerforMultiplayer.Instance.remortPlayerCam [0].transform.localPosition = new Vector3( GameManagerforMultiplayer.Instance.remortPlayerCam [0].transform.localPosition.x,-0.84f, GameManagerforMultiplayer.Instance.remortPlayerCam [0].transform.localPosition.z);
				GameManagerforMultiplayer.Instance.remortPlayerCam [1].transform.localPosition = new Vector3( GameManagerforMultiplayer.Instance.remortPlayerCam [1].transform.localPosition.x,-0.84f, GameManagerforMultiplayer.Instance.remortPlayerCam [1].transform.localPosition.z);
			}
			PhotonView px = PhotonView.Get (this);
			// Sent to all clients, so every HUD refreshes.
			px.RPC ("ArrowRelease",PhotonTargets.All,string.Empty);
		}

		[PunRPC]
		void ArrowRelease(string id){
			Debug.LogError ("startrpc");
			GameManagerforMultiplayer.Instance.turnText.text = GameManagerforMultiplayer.Instance.GetTurns ().ToString ();
			// Every client runs this; only the shooter's client adds one to Sets once Turns is at 4 or more.
			if (photonView.isMine && GameManagerforMultiplayer.Instance.GetTurns () >= 4) {
				GameManagerforMultiplayer.Instance.globalSets = GameManagerforMultiplayer.Instance.GetMatchSets();
				GameManagerforMultiplayer.Instance.globalSets++;
				GameManagerforMultiplayer.Instance.SetMatchSets (GameManagerforMultiplayer.Instance.globalSets);
				GameManagerforMultiplayer.Instance.globalSets = GameManagerforMultiplayer.Instance.GetMatchSets();
			}
			// Shows the current set as one more than the completed count, so 1 completed set
			// displays "2".
			GameManagerforMultiplayer.Instance.matchSetText.text = (GameManagerforMultiplayer.Instance.GetMatchSets () + 1).ToString (); 
			Debug.LogError ("endrpc");
		}


		[PunRPC]
		void ResetAllValues(string val){
			// Every client runs this RPC. Each client resets the shared counters and its own
			// player properties, including Rematch, so both players start clean.
			GameManagerforMultiplayer.Instance.SetTurns (0);
			GameManagerforMultiplayer.Instance.SetMatchSets (0);
			ExitGames.Client.Photon.Hashtable prop = new ExitGames.Client.Photon.Hashtable();
			prop.Add("Score", 0);
			prop.Add("Pos", transform.position);
			prop.Add("RoundWins", 0);
			prop.Add("Rematch", false);
			PhotonNetwork.player.SetCustomProperties(prop);

			playerScore = (int)PhotonNetwork.player.customProperties["Score"];
			MultiPlayerGamePlayManager.Instance.resultPanel.SetActive (false);
		}

		/// <summary>
		/// Fired on every PlayerManager copy.
		/// </summary>
		void OnBulletHit(string name){
			Debug.LogError ("onbullethit");
			// Every copy hears the hit; only this client's own player passes the turn.
			if (!photonView.isMine)
				return;
			AlterTurn ();
			// Passes the turn at once, then resets the arrow and camera 2 seconds later.
			StartCoroutine (ResetPlayer());
		}

		void AlterTurn(){
			Debug.LogError ("alterturn");
			ExitGames.Client.Photon.Hashtable prop = new ExitGames.Client.Photon.Hashtable();
			prop.Add("Active", 0);
			PhotonNetwork.player.SetCustomProperties(prop);

			prop = new ExitGames.Client.Photon.Hashtable();
			prop.Add("Active", 1);
			// With two players, GetNext() is the opponent, whose "Active" becomes 1 while this
			// player's becomes 0.
			PhotonNetwork.player.GetNext().SetCustomProperties(prop);
		}

		public override void OnLeftRoom ()
		{
			//load back to lobby level scene;
			PhotonNetwork.LoadLevel(SceneName);
		
		}
		public void LeaveRoom(string sceneName){
			SceneName = sceneName;
			PhotonNetwork.LeaveRoom (true);
		}
		public void RematchBtn(){
			GameManagerforMultiplayer.Instance.SetMatchSets (0);
			GameManagerforMultiplayer.Instance.SetTurns (0);
			Debug.Log("rematch");
			// Clearing gameover lets DisplayResult run again after two more sets.
			GameManagerforMultiplayer.Instance.gameover=false;
			ExitGames.Client.Photon.Hashtable prop = new ExitGames.Client.Photon.Hashtable();
			prop.Add("Rematch", true);
			PhotonNetwork.player.SetCustomProperties(prop);
			// Once both players asked, the match starts again for both.
			if ((bool)PhotonNetwork.player.GetNext ().CustomProperties ["Rematch"]) {
				photonView.RPC ("ResetAllValues", PhotonTargets.All, string.Empty);
			}
		}

		IEnumerator ResetPlayer(){
			yield return new WaitForSeconds (2);

			PhotonView px = PhotonView.Get (this);



			// Both RPCs go to all clients, so every client resets the camera and runs the round
			// check.
			px.RPC ("ArrowReset",PhotonTargets.All,string.Empty);
			px.RPC ("ResetArrows", PhotonTargets.All, null);
		}
		[PunRPC]
		void ArrowReset(string s){
			//function to reset Arrow Position and camera to normal
			BulletTimeCamera.Instance.ResetCam ();
		}

		[PunRPC]
		void ResetArrows(){
			//if Turn>4(from the Photon server ) reset the turn
			
			if (GameManagerforMultiplayer.Instance.GetTurns () >= 4) {

				PhotonPlayer local = PhotonNetwork.player;
				PhotonPlayer remote = PhotonNetwork.player.GetNext ();
				int playerLocalScore = (int)local.CustomProperties ["Score"];
				int playerRemoteScore = (int)remote.CustomProperties ["Score"];

				//comparing with local player and incrimenting ist round win
				if (playerLocalScore > playerRemoteScore) {
					int i=(int)local.CustomProperties ["RoundWins"];
					i++;
					ExitGames.Client.Photon.Hashtable prop = new ExitGames.Client.Photon.Hashtable ();
					prop.Add ("RoundWins", i);
					prop.Add ("Score", 0);
					local.SetCustomProperties (prop);
					prop = new ExitGames.Client.Photon.Hashtable ();
					prop.Add ("Score", 0);
					remote.SetCustomProperties (prop);
				} else if (playerLocalScore == playerRemoteScore) {
					//it is draw
					int i=(int)local.CustomProperties ["RoundWins"];
					ExitGames.Client.Photon.Hashtable prop = new ExitGames.Client.Photon.Hashtable ();
					prop.Add ("RoundWins", i);
					prop.Add ("Score", 0);
					local.SetCustomProperties (prop);
					prop = new ExitGames.Client.Photon.Hashtable ();
					i=(int)remote.CustomProperties ["RoundWins"];
					prop.Add ("RoundWins", i);
					prop.Add ("Score", 0);
					remote.SetCustomProperties (prop);


				}
				// Every client resets "Turns", which starts the next set's four shots.
				GameManagerforMultiplayer.Instance.SetTurns (0);

				GameManagerforMultiplayer.Instance.turnText.text = GameManagerforMultiplayer.Instance.GetTurns().ToString();
			}
		}
	}

	/// <summary>
	/// Serializable so the bool event shows in the inspector.
	/// </summary>
	[Serializable]
	public class ToggleEvent : UnityEvent<bool>
	{

	}
}
