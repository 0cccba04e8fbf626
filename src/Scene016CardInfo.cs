using UnityEngine;

public class Scene016CardInfo : MBSceneUIState
{
	// Use this for initialization
	void Awake ()
    {
	
	}

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        MBNGUIUtil.SetLabelText(gameObject, "Scene_016_CardInfo");
    }
	
	// Update is called once per frame
	protected override void Update ()
    {
        base.Update();
    }

}
