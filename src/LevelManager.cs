using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The single-player level: its objectives (the sharks left) and their count on screen. When none are left, the
/// level is complete and its complete panel shows.
/// </summary>
public class LevelManager : MonoBehaviour
{
    [Serializable]
    public class GameElements
    {
        public Text shark_count_text;
        public GameObject levelCompletePanel;
    }

    public static LevelManager Instance;
    public int Objectives;
    public GameElements Game_Elements;

    void Awake()
    {
        Instance = this;
    }

    public void OnLevelCheck()
    {
        if (Objectives <= 0)
        {
            Game_Elements.levelCompletePanel.SetActive(true);
        }
    }
}
