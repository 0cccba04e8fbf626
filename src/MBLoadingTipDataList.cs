/*
 * Keeps a list of loading tips and a shuffled copy for display order, with one shared instance for
 * client tips and one for server tips. LoadData fills the list from JSON, and ShuffleList rebuilds
 * randomList from it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MBLoadingTipDataList  {

	public static MBLoadingTipDataList clientLoadingTips = new MBLoadingTipDataList();
	public static MBLoadingTipDataList serverLoadingTips = new MBLoadingTipDataList();

	public List<MBLoadingTipData> list = new List<MBLoadingTipData>();
	public List<MBLoadingTipData> randomList = new List<MBLoadingTipData>();

	public void LoadData(SimpleJSON.JSONNode json)
	{
		list.Clear();

		SimpleJSON.JSONArray tips = json["loading_tip"].AsArray;
		for( int i=0; i<tips.Count; i++ )
		{
			list.Add(new MBLoadingTipData(tips[i]));
		}

		// randomList is not cleared here, so repeated loads add after whatever it already held;
		// ShuffleList rebuilds it from list alone.
		randomList.AddRange (list);
	}

	public void ShuffleList()
	{
		List<MBLoadingTipData> templist = new List<MBLoadingTipData>();
		templist.AddRange(list);

		randomList.Clear();
		
		while( templist.Count > 0 )
		{
			// UnityEngine's integer Random.Range excludes the upper bound, so each pick is a valid
			// index, and removing each pick places every tip exactly once per shuffle.
			int randValue = Random.Range(0, templist.Count);
			randomList.Add(templist[randValue]);
			templist.RemoveAt(randValue);
		}
	}

}
