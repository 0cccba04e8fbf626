/*
 * Sets the alpha of listed targets from an animation event string of index,alpha pairs joined by
 * '/'. For "0,0.5/2,1", the first entry with index 0 gets 0.5 and the first with index 2 gets 1.
 * Pairs that fail to parse are skipped, and pieces without exactly two parts are logged.
 */
using UnityEngine;
using System.Globalization;

/// <summary>
/// Animatorのイベントに沿って、インデックスで指定したターゲットのアルファ値を更新する。
/// </summary>
public class FM_AnimatorAlpha : MonoBehaviour
{
	//-------------------------------------------------------------------------------
	[System.Serializable]
	public struct EventTargetData
	{
        public int index;
		public GameObject target;
	}
    public EventTargetData[] listEventData;
	public string m_sUpdateDate;

	//-------------------------------------------------------------------------------
	public void SetEventAlpha( string meta )
    {
		string[] eventPiece = meta.Split ('/');

		for( int t=0; t<eventPiece.Length; t++ ) {
			string[] para = eventPiece[t].Split(','); 

			if(para.Length == 2) {
				int index = 0;
				if(false == int.TryParse(para[0], out index)) { index = 0; continue; }

				float alpha = 1.0f;
				// Invariant culture makes "0.5" parse the same under every device locale.
				if(false == float.TryParse(para[1], NumberStyles.Float, CultureInfo.InvariantCulture, out alpha)) { alpha = 1.0f; continue; }

				for( int i=0; i<listEventData.Length; i++ ) {
					if( listEventData[i].index == index ) {					
						MBWidgetUtil.SetAlpha( listEventData[i].target, alpha );
						break;
					}
				}
			}
			else
			{
				Debug.LogRed(string.Format("# {0} {1}", name, meta));
			}
		}
    }
}
