/*
 * Pairs a board slot's name sprite and tile sprite for FMPackNationControl.
 */
using UnityEngine;

public class FMPackNationInfo : MonoBehaviour
{
    public UISprite Name;
    public UISprite Tile;
}
