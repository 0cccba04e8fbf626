/*
 * Moves a face texture on skinned meshes by writing offsets to the material picked by
 * m_faceMatIndex, driven by animation events. Each faceoff_N method builds a "material/x,y" string
 * for EventOffset. The nine methods cover a 3 by 3 grid: x steps 0, 0.333, 0.666 and y steps 0,
 * -0.333, -0.666, so faceoff_5 gives 0.333,-0.333.
 */
using UnityEngine;
using System.Globalization;

/// <summary>
/// スキンメッシュレンダラを持ったキャラクター上の、
/// 材質のテクスチャオフセットを、Animatorのイベントに沿って更新する。
/// </summary>
public class FM_AnimatorMainTexST : MonoBehaviour
{

	public SkinnedMeshRenderer[] target;
	public int	m_faceMatIndex;

	public void faceoff_1()
	{
		EventOffset(string.Format("{0}/0,0", m_faceMatIndex));
	}
	public void faceoff_2()
	{
		EventOffset(string.Format("{0}/0.333,0", m_faceMatIndex));
	}
	public void faceoff_3()
	{
		EventOffset(string.Format("{0}/0.666,0", m_faceMatIndex));
	}
	public void faceoff_4()
	{
		EventOffset(string.Format("{0}/0,-0.333", m_faceMatIndex));
	}
	public void faceoff_5()
	{
		EventOffset(string.Format("{0}/0.333,-0.333", m_faceMatIndex));
	}
	public void faceoff_6()
	{
		EventOffset(string.Format("{0}/0.666,-0.333", m_faceMatIndex));
	}
	public void faceoff_7()
	{
		EventOffset(string.Format("{0}/0,-0.666", m_faceMatIndex));
	}
	public void faceoff_8()
	{
		EventOffset(string.Format("{0}/0.333,-0.666", m_faceMatIndex));
	}
	public void faceoff_9()
	{
		EventOffset(string.Format("{0}/0.666,-0.666", m_faceMatIndex));
	}
	/// <summary>
	/// Expects "matIndex/x,y" with invariant-culture floats. Any parse failure or wrong part count
	/// returns without changing anything.
	/// </summary>
	public void EventOffset( string meta )
	{
		string[] para = meta.Split ('/');
		if( para.Length == 2 )  { // matnum/xoffset,yoffset
			int nummat = 0;
			if( false == int.TryParse(para[0], out nummat ) )
				return;

                string[] vec2 = para[1].Split(',');
				if (vec2.Length == 2) {

					float x = 0;
					float y = 0;
					if (false == float.TryParse(vec2[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x))
						return;
					if (false == float.TryParse(vec2[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
						return;
					
					if( target.Length > 0 ) {
						for( int l=0; l<target.Length; l++ ) {
							// Renderers with too few materials for the index are skipped. The
							// values go to the shader floats _XOffset and _YOffset.
							if( target[l].materials.Length > nummat ) {
								target[l].materials[nummat].SetFloat("_XOffset", x);
								target[l].materials[nummat].SetFloat("_YOffset", y);
							}
						}
					}
				}
		}
	}
}
