/*
 * Shows one of six water textures on the gauge for a level from 0 to 5.
 */
using UnityEngine;

public class FMFeverDiceGauge : MonoBehaviour {

	public UITexture imgWater;

	public Texture water0;
	public Texture water1;
	public Texture water2;
	public Texture water3;
	public Texture water4;
	public Texture water5;
	
	public void ChangeWaterTexture(int number)
	{
		// Numbers outside 0–5 leave the current texture unchanged.
		switch(number)
		{
			case 0:	imgWater.mainTexture = water0;	break;
			case 1:	imgWater.mainTexture = water1;	break;	
			case 2:	imgWater.mainTexture = water2;	break;
			case 3:	imgWater.mainTexture = water3;	break;	
			case 4:	imgWater.mainTexture = water4;	break;
			case 5:	imgWater.mainTexture = water5;	break;
		}
	}
}
