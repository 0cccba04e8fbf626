/*
 * Runs a card-pack opening sequence when eActionType is CARDPACK; the other type does nothing.
 * Start fills the card slots under transArr[5] from the user's card list. Onclick plays a sound
 * and hands DelayFunc the step that hides transArr[1] and shows transArr[2]. Onclick2 hides
 * transArr[2] and sets bActionEnd, which GetActionEnd reports.
 */
using UnityEngine;

public class MBEtcManager : MonoBehaviour {
    public  enum ACTION_TYPE {
        NULL = 0,
        CARDPACK,
    }

    public  ACTION_TYPE eActionType;
    public bool bActionEnd;

	/// <summary>
	/// Ten RGBA rows, one per grade index 0 to 9, used to tint each slot's grade background.
	/// </summary>
	private readonly byte[,] gradeColorArr = {{100, 100, 100, 255 }, { 180, 170, 135, 255 }, { 113, 167, 105, 255 }, {92, 145, 195, 255 }, { 70, 110, 250, 255 }, { 115, 73, 216, 255 }, { 235, 13, 0, 255 }, { 253, 134, 19, 255 }, { 250, 180, 50, 255 }, { 252,237, 69, 255 }  };

	public Transform[] transArr = new Transform[ 10 ];

	public bool GetActionEnd() {return bActionEnd; }

    void OnComplete()
    {
	    switch( eActionType ) {
		    case ACTION_TYPE.CARDPACK: 
				MBGlobal.Instance().DelayFunc (0.5f, () => {
					transArr[ 1 ].GetComponent<UIPanel>().alpha = 0;
					transArr[ 2 ].gameObject.SetActive( true );
				});
				break;
	    }

    }

    public void Onclick()
    {
	    switch( eActionType ) {
		    case ACTION_TYPE.CARDPACK:
			    MBSoundManager.Instance().PlayOneShot ("open_card", 1.0f);
			    OnComplete();

			    break;
	    }
    }

    public void Onclick2() {
	    switch( eActionType ) {
		    case ACTION_TYPE.CARDPACK: 
				transArr[ 2 ].gameObject.SetActive( false );
				// Set only here, so GetActionEnd turns true only after the second click.
				bActionEnd = true;
				break;
	    }

    }

    private void CardSet() {
	    // Slot i shows listCard[i], so the list needs at least as many cards as transArr[5] has
	    // children.
	    for( int i = 0; i < transArr[ 5 ].transform.childCount; i++ ) {
            Transform tr = transArr[ 5 ].GetChild( i );
            tr.gameObject.SetActive( true );

            MBInfoCard infoCard = MBUserInfo.Instance.listCard[ i ];
			MBCard card = infoCard.GetCard ();
            GameObject img = tr.Find ("Img").gameObject;
            MBUtil.LoadCardImgTextureBundleOrPath( img.GetComponent<UITexture> (), card.StrCardImgName, string.Empty );

            UILabel cardName = tr.Find ("Name").GetComponent<UILabel> ();
			cardName.text = card.StrName;

            UILabel price = tr.Find ("Price").GetComponent<UILabel> ();
			price.text = MBUtil.GetMoneyStringTwoLayer( infoCard.GetPriceValue(), false );


            UILabel gradeText = tr.Find ("GradeText").GetComponent<UILabel> ();
			// Grade is shown one-based: grade 0 displays "1".
			gradeText.text = ((int)infoCard.grade + 1).ToString ();

            var gradeBg = tr.Find ("GradeBg").GetComponent<UISprite> ();
			// The grade picks a row of gradeColorArr, so it must lie in 0 to 9.
			gradeBg.color = new Color32 ( gradeColorArr[ (int)infoCard.grade, 0 ], gradeColorArr[ (int)infoCard.grade, 1 ], gradeColorArr[ (int)infoCard.grade, 2 ], gradeColorArr[ (int)infoCard.grade, 3 ] );

			UISprite nation = tr.Find ("Nation").GetComponent<UISprite> ();
			nation.spriteName = card.m_objNation.GetSpriteName();
        }
    }

    void Start () {
	    switch( eActionType ) {
		    case ACTION_TYPE.CARDPACK: 
			    CardSet();
				break;
	    }


    }

    void Update () {

    }
}
