using UnityEngine;
using UnityEngine.UI;

namespace Archery {
	/// <summary>
	/// The match's screen: names, turn, scores and round wins (PlayerManager writes them), the match clock, and the
	/// result panel, whose Rematch and Leave buttons act for the local player.
	/// </summary>
	public class MultiPlayerGamePlayManager : MonoBehaviour {
		public static MultiPlayerGamePlayManager Instance;

		public Text opponentName, activePlayer, opponentScore, youWins, opponentWins, yourScore;
		public Text clockText, resultText;
		public GameObject resultPanel;
		public int Score;

		PlayerManager target;
		bool clockRunning;
		float startTime;

		void Awake()
		{
			Instance = this;
		}

		void Update()
		{
			if (clockRunning) {
				int seconds = (int)(Time.time - startTime);
				clockText.text = (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
			}
		}

		public void StartTime()
		{
			startTime = Time.time;
			clockRunning = true;
		}

		public void SetTarget(PlayerManager player)
		{
			target = player;
		}

		/// <summary>
		/// 1 is a win, 2 a draw and 0 a loss.
		/// </summary>
		public void MatchEnd(int result)
		{
			resultText.text = result == 1 ? "You Win" : result == 2 ? "Draw" : "You Lose";
			resultPanel.SetActive(true);
		}

		public void Rematch()
		{
			target.RematchBtn();
		}

		public void Leave()
		{
			target.LeaveRoom("MultiPlayerLobby");
		}
	}
}
