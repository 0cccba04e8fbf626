/*
 * Restarts from scratch: on Start it discards the plugin manager, reinitializes scene data, sets
 * Scene002Title's reset flags, then asynchronously loads the common scene.
 */
using UnityEngine;

public class SceneRestart : MonoBehaviour {

	// Use this for initialization
	private void Start () {
        PCPluginManager.Instance.DestroyPluginManager();
        MBSceneManager.Instance().SceneInitData();
        Scene002Title.m_bReSetStart = true;
        Scene002Title.bLoaded = false;
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(MBSceneManager.Instance().GetSceneName(MB_SCENE._000_COMMON));
    }
}
