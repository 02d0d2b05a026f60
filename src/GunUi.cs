using System;
using UnityEngine;

/// <summary>
/// One gun's art in the shop: its picture in each skin, its specs, and the skin buttons' icons.
/// </summary>
[Serializable]
public class GunUi
{
    public Sprite[] gunSprite;
    public Sprite gunSpecs;
    public Sprite[] gunSkin;
}
