/*
 * Runs turn order for a networked archery match. Each server frame, Update counts the players in
 * the list that report ready; once two or more are ready it gives the turn to the player at index
 * 1 and stops checking. AlterTurn then ends the current player's turn and passes it to the next
 * index, wrapping round the list.
 */
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;

namespace Archery {
    public class TurnManager : NetworkBehaviour
    {

        public List<BowController> players;
        private static TurnManager _instance;
        public static TurnManager Instance
        {
            get
            {
                // Searches the scene only while nothing is cached, then reuses the result.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<TurnManager>();
                }
                return _instance;
            }
        }

        bool matchStart;

        [SerializeField]
        private int activePlayer;

        public override void OnStartServer()
        {
            Debug.Log("server Start");
        }

        public void AssignTurn()
        {
            activePlayer = 1;
            players[1].TurnStart();
        }

        [ClientRpc]
        void RpcChengeIndex(int ind)
        {
            activePlayer = ind;
        }

        [Server]
        void Update()
        {
            // Without this flag, AssignTurn would restart the turn every frame.
            if (matchStart)
            {
                return;
            }

            if (players.Count > 1)
            {
                int count=0;
                for (int index = 0; index < players.Count; index++)
                {
                    if (players[index].ready) { count++; }
                }

                if(count > 1)
                {
                    AssignTurn();
                    matchStart = true;
                }
            }
        }
        void CheckIfPlayersAreReady()
        {

        }

       public void AlterTurn()
        {
            players[activePlayer].TurnEnd();
            // Wraps round the list: with 3 players, index 2 becomes (2+1)%3 = 0.
            activePlayer = (activePlayer+1) % players.Count;
            players[activePlayer].TurnStart();
        }
    }
}
