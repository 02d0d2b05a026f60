/*
 * Drives a two-player Photon archery match from the MultiPlayerLobby scene against an Opponent
 * object, checking spawning, turns, scoring, sets, results, rematch and leaving. A second class
 * checks turn rotation between the two bows of the Bows scene. Join creates the opponent and waits
 * until the match has started and the cameras have switched. Tests then move the match forward
 * through opponent actions or by setting the turn and set counters directly. They read results
 * back from player custom properties and UI text.
 */
using Archery;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

public class MatchTests : Scene
{
    Opponent opponent;

    public MatchTests()
    {
        Load("MultiPlayerLobby");
        // One extra frame lets the lobby spawn the local player before the first test asserts on
        // it.
        Time.Frame();
    }

    static GameManagerforMultiplayer Game => GameManagerforMultiplayer.Instance;
    static PhotonPlayer Me => PhotonNetwork.player;
    /// <summary>
    /// Casts straight to int, so reading a property the game has not set fails rather than giving a
    /// default.
    /// </summary>
    static int Property(PhotonPlayer player, string key) => (int)player.CustomProperties[key];

    void Join()
    {
        opponent = new Opponent("Robin");
        // 4.5 s covers the 1.5 s until the match starts plus the 3 s until the cameras follow, as
        // the test below times them.
        Time.Run(4.5f);
    }

    [Fact]
    public void Entering_spawns_this_player_the_arrow_camera_and_the_sharks_and_waits_for_an_opponent()
    {
        Assert.Equal(Game.spawnPoints[0].position, PlayerManager.localPlayerInstance.transform.position);
        Assert.NotNull(BulletTimeCamera.Instance);
        Time.Run(1.5f);
        Assert.Equal(30, Find("Shark2(Clone)").transform.position.z, 3);
        Assert.Equal("waiting", Text("OpponentName"));
    }

    [Fact]
    public void When_the_opponent_joins_the_match_starts_on_its_turn_and_the_cameras_follow()
    {
        opponent = new Opponent("Robin");
        Time.Run(1.5f);
        Assert.Equal(3, MyGameManager.Instance.opponentSelectedGun);
        Assert.Equal(2, MyGameManager.Instance.opponentSelectedskin);
        Assert.Equal(0, Game.GetTurns() + Game.GetMatchSets());
        Assert.Equal("Robin's Turn", Text("ActivePlayer"));
        Assert.Equal("00:01", Text("Clock"));
        Time.Run(3);
        Assert.All(Game.remortPlayerCam, cam => Assert.True(cam.enabled && cam.transform.root.name == "Robin"));
        Assert.All(Game.localPlayerCam, cam => Assert.False(cam.enabled));
    }

    [Fact]
    public void A_turn_counts_down_then_the_arrow_scores_on_a_shark_and_hands_the_turn_over()
    {
        Join();
        opponent.Shoot(3);
        Time.Run(1.1f);
        Assert.Equal("Your Turn", Text("ActivePlayer"));
        Assert.True(Game.localPlayerCam[0].enabled);
        // Either value is accepted because the displayed second of the countdown depends on where
        // the frame steps fall.
        Assert.Contains(Text("TurnTimer"), new[] { "4", "5" });
        int resets = 0;
        // Counts ResetArrows calls sent to the other client from here on, so the end of the test
        // can check that the hand-over sent exactly one.
        PhotonNetwork.OnRpcToOthers += (view, method, parameters) => resets += method == "ResetArrows" ? 1 : 0;
        Time.Run(5.2f);
        Assert.Equal("2", Text("TurnCount"));
        Assert.Equal(5, Property(Me, "Score"));
        Assert.Equal(1, Property(opponent.player, "Active"));
        Assert.True(BulletTimeCamera.Instance.transform.position.z > 10);
        Time.Run(2);
        Assert.Equal(Game.transform.position, BulletTimeCamera.Instance.transform.position);
        Assert.Equal(1, resets);
    }

    [Theory]
    [InlineData(3, 1, 0)]
    [InlineData(5, 0, 0)]
    [InlineData(8, 0, 1)]
    public void Four_turns_close_a_set_that_the_higher_score_wins(int opponentPoints, int myRoundWins, int opponentRoundWins)
    {
        Join();
        Game.SetTurns(2);
        opponent.Shoot(opponentPoints);
        // Turns start at 2, so the opponent's shot and this player's following 5-point turn close
        // the set. An opponent score of 3 loses, 5 ties and gives neither player a round win, and
        // 8 wins.
        Time.Run(8.5f);
        Assert.Equal("2", Text("Set"));
        Assert.Equal(0, Game.GetTurns());
        Assert.Equal(myRoundWins, Property(Me, "RoundWins"));
        Assert.Equal(opponentRoundWins, Property(opponent.player, "RoundWins"));
        Assert.Equal(0, Property(Me, "Score") + Property(opponent.player, "Score"));
        Game.SetTurns(3);
        // With turns at 3, the opponent's shot alone closes set 2, and the Set text updates
        // without any wait.
        opponent.Shoot(0);
        Assert.Equal("3", Text("Set"));
    }

    [Theory]
    [InlineData(2, 0, "You Win")]
    [InlineData(1, 1, "Draw")]
    [InlineData(0, 2, "You Lose")]
    public void After_two_sets_the_round_wins_decide_the_result(int mine, int theirs, string result)
    {
        Join();
        Me.SetCustomProperties(new Hashtable { { "RoundWins", mine } });
        opponent.player.SetCustomProperties(new Hashtable { { "RoundWins", theirs } });
        Game.SetMatchSets(2);
        // The panel is checked as still hidden after 1 s and shown by 5.1 s, so the result appears
        // somewhere in between.
        Time.Run(1);
        Assert.False(On("ResultPanel"));
        Time.Run(4.1f);
        Assert.True(On("ResultPanel"));
        Assert.Equal(result, Text("Result"));
    }

    [Fact]
    public void A_rematch_starts_over_from_0_once_both_players_asked()
    {
        Join();
        Me.SetCustomProperties(new Hashtable { { "RoundWins", 1 } });
        Game.SetMatchSets(2);
        Time.Run(5.1f);
        // The opponent asking alone must change nothing: the panel stays open and this player's
        // RoundWins stays 1.
        opponent.Rematch();
        Time.Run(1);
        Assert.True(On("ResultPanel"));
        Assert.Equal(1, Property(Me, "RoundWins"));
        Named<MultiPlayerGamePlayManager>("MatchUI").Rematch();
        Time.Run(5);
        Assert.False(On("ResultPanel"));
        Assert.Equal(0, Property(Me, "RoundWins") + Property(opponent.player, "RoundWins") + Game.GetMatchSets() + Game.GetTurns());
        Assert.False((bool)Me.CustomProperties["Rematch"] || (bool)opponent.player.CustomProperties["Rematch"]);
    }

    [Fact]
    public void Leave_goes_back_to_the_lobby_and_so_does_the_master_when_the_opponent_leaves()
    {
        Join();
        Named<MultiPlayerGamePlayManager>("MatchUI").Leave();
        Time.Frame();
        Assert.Equal("MultiPlayerLobby", Application.loadedLevelName);
        // After 0.1 s back in the lobby a new local player exists, so Join can start a second
        // match in the same test.
        Time.Run(0.1f);
        Assert.NotNull(PlayerManager.localPlayerInstance);
        Join();
        opponent.Leave();
        Time.Frame();
        Assert.Equal("MultiPlayerLobby", Application.loadedLevelName);
    }
}

public class BowTests : Scene
{
    [Fact]
    public void The_first_turn_goes_to_the_second_bow_and_AlterTurn_passes_it_on_wrapping()
    {
        Load("Bows");
        BowController first = Named<BowController>("Bow1"), second = Named<BowController>("Bow2");
        // Bow2 holds the first turn, and with two bows AlterTurn alternates and wraps back to
        // Bow2.
        Assert.True(second.isTurn && !first.isTurn);
        TurnManager.Instance.AlterTurn();
        Assert.True(first.isTurn && !second.isTurn);
        TurnManager.Instance.AlterTurn();
        Assert.True(second.isTurn && !first.isTurn);
    }
}
