// The opponent's client, played by the host: what it sends through the Photon stand-in, as its own scripts would.
using System.Linq;
using Archery;
using ExitGames.Client.Photon;
using UnityEngine;

public class Opponent
{
    public readonly PhotonPlayer player;
    readonly PhotonView view;

    // Its properties as its PlayerManager.Start publishes them.
    public Opponent(string nickName)
    {
        Vector3 spawn = GameManagerforMultiplayer.Instance.spawnPoints[1].position;
        var start = new Hashtable { { "Score", 0 }, { "Active", 0 }, { "Pos", spawn }, { "RoundWins", 0 }, { "Rematch", false }, { "gun", 3 }, { "gunskin", 2 } };
        player = PhotonNetwork.JoinOther(nickName, start, "Player", spawn);
        view = Object.FindObjectsOfType<PhotonView>().First(v => v.owner == player);
        view.name = nickName;
        PhotonNetwork.OnRpcToOthers += Receive;
    }

    // Its Shoot (its own ArrowRelease adds the set that its shot closes), its arrow scoring and landing, then its
    // AlterTurn and ResetPlayer.
    public void Shoot(int points)
    {
        GameManagerforMultiplayer game = GameManagerforMultiplayer.Instance;
        game.SetTurns(game.GetTurns() + 1);
        if (game.GetTurns() >= 4) game.SetMatchSets(game.GetMatchSets() + 1);
        view.RPC("ArrowRelease", PhotonTargets.All, string.Empty);
        Set(player, "Score", (int)player.CustomProperties["Score"] + points);
        Set(player, "Active", 0);
        Set(player.GetNext(), "Active", 1);
        view.RPC("ArrowReset", PhotonTargets.All, string.Empty);
        view.RPC("ResetArrows", PhotonTargets.All, null);
    }

    /// <summary>Its RematchBtn.</summary>
    public void Rematch()
    {
        GameManagerforMultiplayer.Instance.SetMatchSets(0);
        GameManagerforMultiplayer.Instance.SetTurns(0);
        Set(player, "Rematch", true);
        if ((bool)player.GetNext().CustomProperties["Rematch"])
        {
            view.RPC("ResetAllValues", PhotonTargets.All, string.Empty);
        }
    }

    public void Leave()
    {
        PhotonNetwork.OnRpcToOthers -= Receive;
        PhotonNetwork.LeaveOther(player);
    }

    // What its client runs of an RPC: ResetArrows credits a set it won, ResetAllValues clears its own properties.
    void Receive(PhotonView sender, string method, object[] parameters)
    {
        PhotonPlayer other = player.GetNext();
        if (method == "ResetArrows" && GameManagerforMultiplayer.Instance.GetTurns() >= 4 && (int)player.CustomProperties["Score"] > (int)other.CustomProperties["Score"])
        {
            Set(player, "RoundWins", (int)player.CustomProperties["RoundWins"] + 1);
            Set(player, "Score", 0);
            Set(other, "Score", 0);
        }
        if (method == "ResetAllValues")
        {
            player.SetCustomProperties(new Hashtable { { "Score", 0 }, { "RoundWins", 0 }, { "Rematch", false } });
        }
    }

    static void Set(PhotonPlayer target, string key, object value) => target.SetCustomProperties(new Hashtable { { key, value } });
}
