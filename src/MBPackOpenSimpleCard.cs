/*
 * Holds the picture, frame and corner sprites that a pooled fan card displays.
 */
using UnityEngine;
using System.Collections.Generic;

public class MBPackOpenSimpleCard : MonoBehaviour {

    public UITexture texBuilding;

    public UISprite sprFrame;
    public List<UISprite> sprFrameCorner;
}
