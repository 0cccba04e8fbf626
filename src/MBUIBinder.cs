/*
 * Gives scripts access to inspector-assigned UI objects by array index or by string key. Key
 * lookups build a dictionary from m_UIElements on their first call and reuse it afterwards, so
 * they miss later changes to the array. Index lookups read the array directly. The typed getters
 * and the SetActive, SetLabelText and SetEnable helpers do nothing when the object or component is
 * missing. The static overloads also accept a null binder.
 */
using UnityEngine;
using System.Collections.Generic;

public class MBUIBinder : MonoBehaviour 
{
	[System.Serializable]
	public class UIElement
	{
		public string uiKey;
		public GameObject	obj = null;

		/// <summary>
		/// Deactivates only the direct children, and obj itself keeps its active state.
		/// </summary>
		public void DisableChild()
		{
			for(int i = 0; i < obj.transform.childCount; ++i)
			{
				obj.transform.GetChild(i).gameObject.SetActive(false);
			}
		}
	}

	public object	customObj;		// binder에서 커스텀하게 가지고 있을 객체 지정 가능.
	public MBUIBinder.UIElement[]	m_UIElements;

	Dictionary<string, GameObject>	_dicElements = null;

	public GameObject GetUI( int index )
	{
		// Only the upper bound is checked.
		if( m_UIElements.Length <= index )
			return null;
		return m_UIElements[index].obj;

	}

	public GameObject GetUI( string key )
	{
		if( _dicElements == null )
		{
			_dicElements = new Dictionary<string, GameObject>();
			foreach( UIElement element in m_UIElements)
			{
				// Entries with an empty key or no object are left out. A key repeated in the array
				// makes Add throw.
				if( element.uiKey.Length > 0 && element.obj != null )
					_dicElements.Add( element.uiKey, element.obj );
			}
		}

		if( _dicElements.ContainsKey(key ) )
		{
			return _dicElements[key];
		}
		return null;
	}

	public T GetUI<T>( int index ) where T : Component
	{
		if( m_UIElements.Length <= index )
			return null;

		if( GetUI( index ) != null )
			return GetUI( index ).GetComponent<T>();

		return null;
	}

	public T GetUI<T>( string key ) where T : Component
	{
		GameObject obj = GetUI( key );
		// Unity's bool conversion is false for null and for destroyed objects.
		if( (bool)obj )
			return obj.GetComponent<T>();
		else
			return null;
	}

	public T GetUIInChildren<T>( string key ) where T : Component
	{
		GameObject obj = GetUI( key );
		
		// GetComponentInChildren checks obj itself before its children.
		if( (bool)obj )
			return obj.GetComponentInChildren<T>();
		
		return null;
	}


	public void SetActive( int index, bool value )
	{
		GameObject obj = GetUI( index );
		if( obj != null )
			obj.SetActive( value );	
	}

	public void SetActive( string key, bool value )
	{
		GameObject obj = GetUI( key );
		if( obj != null )
			obj.SetActive( value );	
	}

	public void SetLabelText( int index, string text )
	{
		UILabel label =  GetUI<UILabel>( index );
		if( label != null )
			label.text = text;
	}

	public void SetLabelText( string key, string text )
	{
		UILabel label =  GetUI<UILabel>( key );
		if( label != null )
			label.text = text;
	}

	/// <summary>
	/// The MonoBehaviour constraint lets the found component itself be enabled or disabled, rather
	/// than its GameObject.
	/// </summary>
	public void SetEnable<T>(int index, bool value) where T : MonoBehaviour
	{
		T comp = GetUI<T>(index);
		if(comp != null)
			comp.enabled = value;
	}

	public void SetEnable<T>(string key, bool value) where T : MonoBehaviour
	{
		T comp = GetUI<T>(key);
		if (comp != null)
			comp.enabled = value;
	}

	// static method
	public static void SetActive( MBUIBinder binder, int index, bool value )
	{
		if( binder != null )
			binder.SetActive( index, value ); 
	}

	public static void SetActive( MBUIBinder binder, string key, bool value )
	{
		if( binder != null )
			binder.SetActive( key, value ); 
	}

	public static void SetLabelText( MBUIBinder binder, int index, string text )
	{
		if( binder != null )
			binder.SetLabelText( index, text );
	}

	public static void SetLabelText( MBUIBinder binder, string key, string text )
	{
		if( binder != null )
			binder.SetLabelText( key, text );
	}

	public static void SetEnable<T>(MBUIBinder binder, int index, bool value) where T : MonoBehaviour
	{
		if (binder != null)
			binder.SetEnable<T>(index, value);
	}

	public static void SetEnable<T>(MBUIBinder binder, string key, bool value) where T : MonoBehaviour
	{
		if(binder != null)
			binder.SetEnable<T>(key, value);
	}

}
