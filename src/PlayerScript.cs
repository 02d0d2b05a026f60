using UnityEngine;

/// <summary>
/// The single-player level's player, on the object tagged Player.
/// </summary>
public class PlayerScript : MonoBehaviour
{
}
