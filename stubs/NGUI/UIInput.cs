// Stands in for NGUI's UIInput: a text field. It keeps its value (cut to characterLimit), shows it on
// its label (the default text while empty and unselected), runs onChange when the value changes and
// onSubmit on Enter. There is no keyboard here: the host types with Insert and presses Enter with
// Submit (or Insert of a "\n").
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	/// <summary>The input whose handlers are running.</summary>
	public static UIInput current;

	/// <summary>The input being typed into.</summary>
	public static UIInput selection;

	public int characterLimit = 0;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mValue = "";
	[SerializeField] string mDefaultText = "";
	UILabel mLabel;
	bool mLabelFound = false;

	UILabel label
	{
		get
		{
			if (!mLabelFound)
			{
				mLabelFound = true;
				UILabel[] labels = GetComponentsInChildren<UILabel>(true);
				mLabel = labels.Length > 0 ? labels[0] : null;
				if (mLabel != null && string.IsNullOrEmpty(mDefaultText)) mDefaultText = mLabel.text;
			}
			return mLabel;
		}
	}

	public string defaultText
	{
		get { return mDefaultText; }
		set { mDefaultText = value ?? ""; UpdateLabel(); }
	}

	public string value
	{
		get { return mValue; }
		set { Set(value, true); }
	}

	/// <summary>Sets the value; onChange runs if it changed and notify is set.</summary>
	public void Set(string value, bool notify)
	{
		string v = value ?? "";
		if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
		if (mValue == v) { UpdateLabel(); return; }
		mValue = v;
		UpdateLabel();
		if (notify) Run(onChange);
	}

	public bool isSelected
	{
		get { return selection == this; }
		set
		{
			if (value == isSelected) return;
			if (value) UICamera.selectedObject = gameObject;
			else if (UICamera.selectedObject == gameObject) UICamera.selectedObject = null;
			OnSelect(value);
		}
	}

	protected virtual void OnSelect(bool isSelected)
	{
		if (isSelected) OnSelectEvent();
		else OnDeselectEvent();
	}

	protected void OnSelectEvent()
	{
		selection = this;
		UpdateLabel();
	}

	protected void OnDeselectEvent()
	{
		if (selection == this) selection = null;
		if (UICamera.selectedObject == gameObject) UICamera.selectedObject = null;
		UpdateLabel();
	}

	/// <summary>Types the text at the end of the value; a line break submits.</summary>
	public void Insert(string text)
	{
		if (string.IsNullOrEmpty(text)) return;
		text = text.Replace("\r", "");
		int start = 0;
		for (int i = 0; i <= text.Length; ++i)
		{
			if (i < text.Length && text[i] != '\n') continue;
			if (i > start) Set(mValue + text.Substring(start, i - start), true);
			if (i < text.Length) Submit();
			start = i + 1;
		}
	}

	/// <summary>Enter: runs onSubmit.</summary>
	public void Submit()
	{
		Run(onSubmit);
	}

	void Run(List<EventDelegate> list)
	{
		if (current != null) return;
		current = this;
		EventDelegate.Execute(list);
		current = null;
	}

	void UpdateLabel()
	{
		UILabel l = label;
		if (l == null) return;
		l.text = (string.IsNullOrEmpty(mValue) && !isSelected) ? mDefaultText : mValue;
	}
}
