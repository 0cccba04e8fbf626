/*
 * Declares a scene UI state type that adds nothing to MBSceneUIState.
 */
using UnityEngine;




public class FMLoadingScene : MBSceneUIState {
		
	
}
