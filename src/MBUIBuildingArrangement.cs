/*
 * Drives the automatic card-arrangement UI: it shows an enabled or disabled arrange button and
 * runs the arrange animations. The enabled state is recomputed by UpdateInfo whenever a card-deck,
 * level, grade or skill event fires, or on the next frame after nationCode changes. Arrangement
 * picks a coroutine by the sibling deck components found in Start. Each arrange coroutine blocks
 * touch, computes results through MBUtilBuilding, animates land cards with staggered delays, shows
 * the result popup, restores touch and then calls onFinishArrangment.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MBUIBuildingArrangement : MonoBehaviour
{
	/// <summary>
	/// Invoked with no arguments at the very end of either arrange coroutine, after the result
	/// popup is pushed and touch is re-enabled.
	/// </summary>
	public System.Action onFinishArrangment = null;

	public UIButton buttonArrangementEnable = null;
	public UIButton buttonArrangementDisable = null;
	
	/// <summary>
	/// Dirty flag polled by Update, so a nationCode change is applied once on the next frame
	/// instead of inside the setter.
	/// </summary>
	bool updatedInfo = false;

	MB_NATION _nationCode = MB_NATION.NULL;
	public MB_NATION nationCode
	{
		get
		{
			return _nationCode;
		}

		set
		{
			// Assigning the same nation again does not mark the info dirty, so repeated
			// assignments trigger no extra refresh.
			if ( _nationCode != value )
			{
				updatedInfo = true;
			}
			_nationCode = value;
		}
	}

	// ---------------------------------------------------------------------
	// Initialize
	// ---------------------------------------------------------------------
	
	void OnEnable()
	{
		// These are static events, so every += here needs its matching -= in OnDisable; otherwise
		// the events keep calling this component after it is disabled or destroyed.
		MBUIBuildingCardDeck.onAddedList			+= MBUIBuildingCardDeck_onAddedList;
		MBUIBuildingCardDeck.onRemovedList			+= MBUIBuildingCardDeck_onRemovedList;
		MBUIBuildingCardDeck.onRearrangementList	+= MBUIBuildingCardDeck_onRearrangementList;
		MBUIBuildingLevelAndGradeUp.onLevelAndGradeUp += MBUIBuildingLevelAndGradeUp_onLevelAndGradeUp;
        MBUIBuildingCardLevelUp.onLevelUpList += MBUIBuildingCardLevelUp_onLevelUpList;
        MBUIBuildingCardGradeUp.onGradeUpList += MBUIBuildingCardGradeUp_onGradeUpList;
        MBUIBuildingCardSkillList.onSkillUpList += MBUIBuildingCardSkillList_onSkillUpList;

		// Refreshes the buttons right away on enable. This can run before Start, but UpdateInfo
		// does not touch the deck fields.
		UpdateInfo();
	}

	void OnDisable()
	{
		MBUIBuildingCardDeck.onAddedList			-= MBUIBuildingCardDeck_onAddedList;
		MBUIBuildingCardDeck.onRemovedList			-= MBUIBuildingCardDeck_onRemovedList;
		MBUIBuildingCardDeck.onRearrangementList	-= MBUIBuildingCardDeck_onRearrangementList;
		MBUIBuildingLevelAndGradeUp.onLevelAndGradeUp -= MBUIBuildingLevelAndGradeUp_onLevelAndGradeUp;
        MBUIBuildingCardLevelUp.onLevelUpList -= MBUIBuildingCardLevelUp_onLevelUpList;
        MBUIBuildingCardGradeUp.onGradeUpList -= MBUIBuildingCardGradeUp_onGradeUpList;
        MBUIBuildingCardSkillList.onSkillUpList -= MBUIBuildingCardSkillList_onSkillUpList;
	}

	// Use this for initialization
	void Start ()
	{
		// Both decks are optional components on the same GameObject; when one is missing the field
		// stays null and the steps that use it are skipped.
		landDeck = GetComponent<MBUILandDeck>();
		nationDeck = GetComponent<MBUINationDeck>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if ( updatedInfo )
		{
			updatedInfo = false;
			UpdateInfo();
		}
	}

	// ---------------------------------------------------------------------
	// Private
	// ---------------------------------------------------------------------

	MBUILandDeck landDeck = null;
	MBUINationDeck nationDeck = null;

	public void UpdateInfo()
	{
		bool enabled = true;
		// A set nation asks whether that nation alone can be arranged, while MB_NATION.NULL asks
		// the global overload.
		if ( nationCode != MB_NATION.NULL )
		{
			enabled = MBUtilBuilding.CanArrangement(nationCode);
		}
		else
		{
			enabled = MBUtilBuilding.CanArrangement();
		}
		
		if ( buttonArrangementEnable != null )
		{
			// The two buttons are always set to opposite states, so exactly one of them is visible
			// when both are assigned.
			buttonArrangementEnable.gameObject.SetActive(enabled);
		}

		if ( buttonArrangementDisable != null )
		{
			buttonArrangementDisable.gameObject.SetActive( !enabled );
		}
		
		// Clears the flag so a change made before this direct call is not handled a second time by
		// Update.
		updatedInfo = false;
	}

	public IEnumerator Arrangement()
	{
		// Does nothing for a specific nation. With both decks present, the default pass runs
		// without animation first, and then the world pass runs if the land deck is of the World
		// type.
		if ( nationCode == MB_NATION.NULL )
		{
			if ( nationDeck != null )
			{
				yield return StartCoroutine( StartArrangementAll_DeckTypeDefault(false) );
			}
			
			if ( landDeck != null )
			{
				if ( landDeck.deckType == MBUILandDeck.DeckType.World )
				{
					yield return StartCoroutine( StartArrangementAll_DeckTypeWorld() );
				}
			}
		}
	}

	public void ArrangementReverse()
	{
		if ( nationCode == MB_NATION.NULL )
		{
			if ( MBUtilBuilding.CanArrangement() )
			{
				// Passes true to MBUtilBuilding.Arrangement and then shows a fixed notice popup,
				// but only when the global check allows arranging.
				MBUtilBuilding.Arrangement( true );
				MBUIStateManager.Instance.PushPopupBasic1BtnOk( MBText.carddeck_using_card_change_title, MBText.carddeck_using_card_change_text, 2, 34 );
			}
		}
		
		UpdateInfo();
	}
	
	public void ArrangementClear()
	{
		// 전체 초기화
		for ( int i = 0; i < MBUserInfo.Instance.listCard.Count; i++ )
		{
			// Marks every card in the user's list as not placed in any nation deck, with slot
			// index -1, then refreshes the buttons.
			MBUserInfo.Instance.listCard[i].m_deckNation = (int)MBUtilBuilding.ArrangeType.NOT_EXIST;
			MBUserInfo.Instance.listCard[i].m_deckNationSlotIndex = -1;
		}
		
		UpdateInfo();
	}

	IEnumerator StartArrangementAll_DeckTypeDefault( bool playAnimation = true )
	{
		// Touch stays off until the result popup is pushed near the end of this coroutine.
		MBGlobal.Instance().m_MainFrame.EnableTouch(false);
		
		// The results are computed before any animation, so the popup shows the outcome and not
		// the intermediate visual state.
		MBUtilBuilding.ArrangeResult[] arrangementResults = MBUtilBuilding.Arrangement();
		UpdateInfo();
		
		if ( playAnimation )
		{
			if ( landDeck != null )
			{
				GameObject objEffect = MBUtil.LoadPrefabInitTransform( MBResConst.effects_common + "/Auto Building_default map", gameObject );

                MBSoundManager.Instance().PlayOneShot("automanagecard1");

                MBGameObjectActiveDelay[] listDelayFlyOut = null;
				MBGameObjectActiveDelay[] listDelayFlyIn = null;
				if ( objEffect != null )
				{
					Transform frameFlyOut = objEffect.transform.Find("Auto Building_part_1");
					if ( frameFlyOut != null )
					{
						listDelayFlyOut = frameFlyOut.GetComponentsInChildren<MBGameObjectActiveDelay>();
					}

					Transform frameFlyIn = objEffect.transform.Find("Auto Building_part_3");
					if ( frameFlyIn != null )
					{
						listDelayFlyIn = frameFlyIn.GetComponentsInChildren<MBGameObjectActiveDelay>();
					}
				}
				
				for ( int i = 0; i < landDeck.landCardList.Length; i ++ )
				{
					// Each card borrows a delay from the effect's fly-out timers, wrapping round.
					// For example, with 10 timers card 0 uses timer 15 % 10 = 5 and card 1 uses
					// timer 6.
					int indexDelay = ( i + 15 ) % listDelayFlyOut.Length;
					float delay = listDelayFlyOut[indexDelay].delay + MBGlobal.Instance().config.configBuilding.rearrangementWorld_delayFlyOut;
					landDeck.landCardList[i].UpdateCard();
					// Fly-out passes reset = true. The fly-in coroutines below are started in the
					// same frame, and only the delays decide which update lands first for each
					// card.
					StartCoroutine( StartUpdateLandCard( i, true, delay ) );
				}

				for ( int i = 0; i < landDeck.landCardList.Length; i ++ )
				{
					// Fly-in spreads cards with a stride of 3. With 10 timers, card 2 uses (6 +
					// 45) % 10 = 1.
					int indexDelay = ( i * 3 + 45 ) % listDelayFlyIn.Length;
					float delay = listDelayFlyIn[indexDelay].delay + MBGlobal.Instance().config.configBuilding.rearrangementWorld_delayFlyIn;
					landDeck.landCardList[i].UpdateCard();
					StartCoroutine( StartUpdateLandCard( i, false, delay ) );
				}

				// Waits for the configured effect length so that the full deck refresh below does
				// not cut the staggered updates short.
				yield return new WaitForSeconds( MBGlobal.Instance().config.configBuilding.rearrangementWorld_durationEffect );
			}
		}

		if ( landDeck != null )
		{
			landDeck.UpdateLandCard();
		}

		if ( nationDeck != null )
		{
			nationDeck.UpdateLandCard();
		}

        // Waits one physics step so the refreshed decks are in place before the popup appears.
        yield return new WaitForFixedUpdate();

        MBUIStateManager.Instance.PushBuildingArrangementResultPopup( arrangementResults );
		
		MBGlobal.Instance().m_MainFrame.EnableTouch(true);

		if ( onFinishArrangment != null )
		{
			onFinishArrangment();
		}
	}
	
	/// <summary>
	/// Follows the same flow as the animated default pass, but always plays its effect, uses a
	/// different effect prefab and sound, and needs landDeck to be non-null.
	/// </summary>
	IEnumerator StartArrangementAll_DeckTypeWorld()
	{
		MBGlobal.Instance().m_MainFrame.EnableTouch(false);

		List<MB_NATION> listBuildingDeckNationPrev = new List<MB_NATION>(MBUserInfo.Instance.listCard.Count);
		for ( int i = 0; i < MBUserInfo.Instance.listCard.Count; i++ )
		{
			listBuildingDeckNationPrev.Add((MB_NATION)MBUserInfo.Instance.listCard[i].m_deckNation);
		}

		MBUtilBuilding.ArrangeResult[] arrangementResults = MBUtilBuilding.Arrangement();
		UpdateInfo();
		
		GameObject objEffect = MBUtil.LoadPrefabInitTransform( MBResConst.effects_common + "/Auto Building_Test_02", gameObject );

        MBSoundManager.Instance().PlayOneShot("automanagecard2");

        MBGameObjectActiveDelay[] listDelayFlyOut = null;
		MBGameObjectActiveDelay[] listDelayFlyIn = null;
		if ( objEffect != null )
		{
			Transform frameFlyOut = objEffect.transform.Find("Auto Building_part_1");
			if ( frameFlyOut != null )
			{
				listDelayFlyOut = frameFlyOut.GetComponentsInChildren<MBGameObjectActiveDelay>();
			}
			
			Transform frameFlyIn = objEffect.transform.Find("Auto Building_part_3");
			if ( frameFlyIn != null )
			{
				listDelayFlyIn = frameFlyIn.GetComponentsInChildren<MBGameObjectActiveDelay>();
			}
		}
		
		// The delay mapping matches the default pass, so changing a formula in one place alone
		// makes the two animations differ.
		for ( int i = 0; i < landDeck.landCardList.Length; i ++ )
		{
			int indexDelay = ( i + 15 ) % listDelayFlyOut.Length;
			float delay = listDelayFlyOut[indexDelay].delay + MBGlobal.Instance().config.configBuilding.rearrangementWorld_delayFlyOut;
			landDeck.landCardList[i].UpdateCard();
			StartCoroutine( StartUpdateLandCard( i, true, delay ) );
		}
		
		for ( int i = 0; i < landDeck.landCardList.Length; i ++ )
		{
			int indexDelay = ( i * 3 + 45 ) % listDelayFlyIn.Length;

			float delay = listDelayFlyIn[indexDelay].delay + MBGlobal.Instance().config.configBuilding.rearrangementWorld_delayFlyIn;
			landDeck.landCardList[i].UpdateCard();
			StartCoroutine( StartUpdateLandCard( i, false, delay ) );
		}
		
		yield return new WaitForSeconds( MBGlobal.Instance().config.configBuilding.rearrangementWorld_durationEffect );
		
		bool rearraged = false;
		// Spawns a finishing effect under each land card's parent. The flag becomes true only if
		// at least one card exists, and only then does the second configured wait run.
		for ( int k = 0; k < landDeck.landCardList.Length; ++k )
		{
			rearraged = true;
			MBUtil.LoadPrefabInitTransform( MBResConst.effects_common + "/Auto Building_Test_03", landDeck.landCardList[k].gameObject.transform.parent.gameObject );
		}

		if ( rearraged )
		{
			yield return new WaitForSeconds( MBGlobal.Instance().config.configBuilding.rearrangementWorld_durationEffectTotal );
		}

        MBUIStateManager.Instance.PushBuildingArrangementResultPopup(arrangementResults);

        MBGlobal.Instance().m_MainFrame.EnableTouch(true);
		
		if ( onFinishArrangment != null )
		{
			onFinishArrangment();
		}
	}
	
	/// <summary>
	/// Delays one card's refresh. When reset is true the card is updated in reset mode, which is
	/// the fly-out half of the animation.
	/// </summary>
	IEnumerator StartUpdateLandCard( int index, bool reset = false, float delay = 0 )
	{
		yield return new WaitForSeconds( delay );
		landDeck.UpdateLandCardByIndex( index, reset );
	}

	/// <summary>
	/// Each of the event handlers below ignores its arguments and only recomputes the button state,
	/// since any card change may change whether arranging is possible.
	/// </summary>
	void MBUIBuildingCardDeck_onAddedList( MBInfoCard cardInfo )
	{
		UpdateInfo();
	}

	void MBUIBuildingCardDeck_onRemovedList( int deckNation, long inventoryId )
	{
		UpdateInfo();
	}
	
	void MBUIBuildingCardDeck_onRearrangementList()
	{
		UpdateInfo();
	}

	void MBUIBuildingLevelAndGradeUp_onLevelAndGradeUp( MBInfoCard mainCard, List<MBInfoCard> subCards )
	{
		UpdateInfo();
	}

    void MBUIBuildingCardLevelUp_onLevelUpList(MBInfoCard mainCard, List<MBInfoCard> subCards)
    {
        UpdateInfo();
    }

    void MBUIBuildingCardGradeUp_onGradeUpList(MBInfoCard resultCard, MBInfoCard mainCard, MBInfoCard subCard)
    {
        UpdateInfo();
    }

    void MBUIBuildingCardSkillList_onSkillUpList(MBInfoCard card)
    {
        UpdateInfo();
    }
}
