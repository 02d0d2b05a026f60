/*
 * Runs the two-player archery match scene: it spawns this client's player, and on the master
 * client also the arrow camera and the path-following sharks, then waits for a second player. Once
 * the room holds two players it reads the opponent's gun choices, resets the room's "Turns" and
 * "Sets" properties and raises event 11. The master answers event 11 by marking itself inactive
 * and the opponent "Active". A delayed coroutine sorts every camScript camera into local and
 * remote arrays, and IsCamSet tells PlayerManager when those arrays can be used.
 */
using Photon;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;
using SWS;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace Archery {
	public class GameManagerforMultiplayer : PunBehaviour {

		public GameObject playerPrefab,arrowCam;
/// <summary>
/// Local And remort playerCam in Array
/// </summary>
		public Camera[] localPlayerCam, remortPlayerCam;
		public Transform[] spawnPoints;
		public Text turnText,turnTimerText,matchSetText,pingText;
		public int globalTurns, globalSets;
		public bool gameover;
		/// <summary>
		/// Sharks and pathManager are paired by index, so pathManager needs at least as many
		/// entries as Sharks.
		/// </summary>
		public GameObject[] Sharks;
		public PathManager[] pathManager;
		private int currentSpawnPoint;
		public int playerCount;
		private int currentTurnIndex;
		public bool startGame = false;
		PunTurnManager turnManager;
		public static GameManagerforMultiplayer Instance;
		GameObject localPlayer;
		camScript[] cams;
		public bool IsCamSet;

		public void OnEnable()
		{
			// Hooks OnEventTurn into Photon's event stream; OnDisable removes it so the handler is
			// not called after the object is disabled.
			PhotonNetwork.OnEventCall+=OnEventTurn;
		}

		public void OnDisable()
		{
			PhotonNetwork.OnEventCall-=OnEventTurn;
		}


			
		void Awake()
		{
			// A single static reference, overwritten by whichever instance wakes last;
			// PlayerManager reaches this object only through it.
			Instance=this;
		}
			
		void Start()
		{
			if (PlayerManager.localPlayerInstance == null)
			{
				// The spawn slot follows the room's player count: the first client in uses
				// spawnPoints[0] and the second uses spawnPoints[1].
				Vector3 movePosi = spawnPoints [PhotonNetwork.playerList.Length - 1].position;
				localPlayer=PhotonNetwork.Instantiate(this.playerPrefab.name, movePosi, Quaternion.identity, 0);
				currentSpawnPoint = (currentSpawnPoint +1 ) % spawnPoints.Length;
			}
			else
			{
				Debug.Log("Ignoring scene load for " + Application.loadedLevelName);
			}

			ExitGames.Client.Photon.Hashtable prop = new ExitGames.Client.Photon.Hashtable();
			prop.Add("PlayerTurn", 0);
			PhotonNetwork.room.SetCustomProperties(prop);

			// Networked instantiation appears on every client, so only the master creates the
			// shared camera and sharks to keep one copy of each.
			if (PhotonNetwork.isMasterClient) {
				PhotonNetwork.Instantiate ("ArrowCamera", transform.position, transform.rotation, 0);
			}
			if (PhotonNetwork.isMasterClient) {
				for (int i = 0; i < Sharks.Length; i++) {
					
					 GameObject shark = PhotonNetwork.Instantiate (Sharks [i].name, transform.position, transform.rotation, 0);
					// Shark i is given path i.
					shark.GetComponent<splineMove> ().pathContainer = pathManager [i];
				}
			}
		}

		public override void OnJoinedRoom ()
		{
		}

		private void LoadArena(){

			if (!PhotonNetwork.isMasterClient) {
				Debug.Log ("Trying to load level im not the master server");
			}
			//we are in room to load the level
			Debug.Log ("PhotonNetwork : Loading Level : " + PhotonNetwork.room.PlayerCount);
			PhotonNetwork.LoadLevel (0);
		
		}

		public override void OnPhotonPlayerConnected (PhotonPlayer other)
		{
			if (other.IsMasterClient) {
				Debug.Log ("Player Connected" + other.NickName + "is master client");
				LoadArena ();
			}


		}

		void Update ()
		{
			//load the levek has all players joined
			if (startGame) {
				return;
			}

			// Polled each frame until a second player is present; setting startGame makes this
			// block run only once per client.
			if (PhotonNetwork.room.PlayerCount == 2) {
				PhotonPlayer remote = PhotonNetwork.player.GetNext ();
				// These values come from the opponent's PlayerManager.Start and are unboxed to
				// int, so they must already be in the opponent's properties.
				MyGameManager.Instance.opponentSelectedGun = (int)remote.customProperties ["gun"];
				MyGameManager.Instance.opponentSelectedskin = (int)remote.customProperties ["gunskin"];
				MultiPlayerGamePlayManager.Instance.StartTime ();
				startGame = true;
				AlterTurn(string.Empty);
				SetTurns (0);
				SetMatchSets (0);
				// Cameras are sorted after a delay so that both players' prefabs have time to
				// spawn.
				StartCoroutine (waitForcamset ());
		
			}
		}

		/// <summary>
		/// msg is not read. Receivers All delivers the event to the sender as well, so the master
		/// handles event 11 even when it raised the event itself.
		/// </summary>
		public void AlterTurn(string msg){
			byte evCode = 11;
			bool reliable = true;
			object[] content = new object[]{ };
			RaiseEventOptions raiseEventOptions = new RaiseEventOptions { Receivers = ReceiverGroup.All };
			PhotonNetwork.RaiseEvent(evCode, content, reliable, raiseEventOptions);
		}

		public void OnEventTurn (byte eventCode, object content, int senderId)
		{

			if (eventCode == 11) {
				// Only the master hands out the first turn, so the "Active" flags have a single
				// writer here.
				if (!PhotonNetwork.isMasterClient)
				{
					return;
				}

				Debug.Log ("My event called");
				// With two players, otherPlayers[0] is the opponent, so it becomes Active and the
				// master does not.
				PhotonPlayer remote = PhotonNetwork.otherPlayers [0];
				PhotonPlayer local = PhotonNetwork.player;

				ExitGames.Client.Photon.Hashtable prop = new ExitGames.Client.Photon.Hashtable();
				prop.Add("Active", 0);
				local.SetCustomProperties(prop);

				prop = new ExitGames.Client.Photon.Hashtable();
				prop.Add("Active", 1);
				remote.SetCustomProperties(prop);
				// Runs only on the master, whose view switches to the opponent's cameras while the
				// opponent has the first turn.
				StartCoroutine(waitForcamchange());

			
		}
	}
		IEnumerator waitForcamset(){
			yield return new WaitForSeconds (3);
			cams = FindObjectsOfType<camScript> ();
			int p = 0, r = 0;
			for (int i = 0; i < cams.Length; i++) {
				// A camera counts as local when its root transform is this client's spawned
				// player; every other camera is remote. Each array must have room for the cameras
				// found.
				if (cams [i].transform.root == localPlayer.transform) {
					localPlayerCam[p] = cams[i].gameObject.GetComponent<Camera> ();
					p++;
				} else {
					remortPlayerCam[r] = cams[i].gameObject.GetComponent<Camera> ();
					r++;
				}
					
			
			}
			// PlayerManager.UpdatePlayerData checks this flag before it enables or disables
			// cameras from the two arrays.
			IsCamSet = true;

		}

		IEnumerator waitForcamchange(){
			yield return new WaitForSeconds (4);
			remortPlayerCam [0].enabled = true;
			remortPlayerCam [1].enabled = true;
			Debug.Log ("run");
			localPlayerCam [0].enabled = false;
			localPlayerCam [1].enabled = false;
			// Both remote cameras are lowered to local y -0.84 and keep their x and z;
			// PlayerManager.Shoot does the same.
			remortPlayerCam [0].transform.localPosition = new Vector3( remortPlayerCam [0].transform.localPosition.x,-0.84f, remortPlayerCam [0].transform.localPosition.z);
			remortPlayerCam [1].transform.localPosition = new Vector3( remortPlayerCam [1].transform.localPosition.x,-0.84f, remortPlayerCam [1].transform.localPosition.z);
		}
		public override void OnPhotonPlayerDisconnected(PhotonPlayer other)
		{
			Debug.Log("OnPhotonPlayerDisconnected() " + other.NickName); // seen when other disconnects
			// Only the master leaves the room; leaving fires PlayerManager.OnLeftRoom, which loads
			// the lobby scene.
			if (PhotonNetwork.isMasterClient)
			{
				Debug.Log("OnPhotonPlayerDisonnected isMasterClient " + PhotonNetwork.isMasterClient); // called before OnPhotonPlayerDisconnected

				PhotonNetwork.LeaveRoom ();
			}
		}


		/// <summary>
		/// "Turns" and "Sets" are room properties shared by both clients; each getter also caches
		/// what it reads in globalTurns or globalSets.
		/// </summary>
		public void SetTurns(int val){
			ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable();
			props.Add("Turns", val);
			PhotonNetwork.room.SetCustomProperties(props);
		}
		public int GetTurns(){
			// Unboxed to int, so "Turns" must have been set first, as Update does with
			// SetTurns(0).
			globalTurns=(int)PhotonNetwork.room.CustomProperties ["Turns"];
			return globalTurns;
		}

		public void SetMatchSets(int val){
			ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable();
			props.Add("Sets", val);
			PhotonNetwork.room.SetCustomProperties(props);
		}
		public int GetMatchSets(){
			globalSets = (int)PhotonNetwork.room.CustomProperties ["Sets"];
			return globalSets;
		}
	}
}
