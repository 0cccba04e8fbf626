using UnityEngine;
/// <summary>
/// FM 아틀라스에 Sprite가 없는 경우 다른 atlas List에서 검색 변경후 SpriteName을 Set한다.
/// </summary>
public class FMChangeSprite : MonoBehaviour {

	public UIAtlas[] atlases;
	/// <summary>
	/// Attached된 Sprite의 Atlas를 체크 atlas의 sprite에 spriteName이 존재하지 않으면
	/// 각 atlases array에서 spriteName을 체크 존새할시 해당 Atlas를 SpriteName과 함께 Set한다.
	/// </summary>
	public void SetSpriteName( UISprite sprite, string spriteName )
	{
		// With no fallback atlases, the name is set on the current atlas unchanged.
		if( atlases == null )
		{
			sprite.spriteName = spriteName;
			return;
		}

		UIAtlas currentAtlas = sprite.atlas;
		
		// Searches fallbacks only when the name is missing from the current atlas. The first atlas
		// containing it wins; if none does, the name is set anyway.
		if( currentAtlas == null ||
		    currentAtlas.GetSprite( spriteName ) == null )
		{
			for( int i = 0; i < atlases.Length; ++i )
			{
				if( atlases[ i ].GetSprite( spriteName ) != null )
				{
					sprite.atlas = atlases[ i ];
					break;
				}
			}
		}
		
		sprite.spriteName = spriteName;
	}
}
