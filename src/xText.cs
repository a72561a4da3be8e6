/*
 * Keeps several child `TextFont` layers showing the same text and formatting, with the child named
 * "CM" as the main layer, to draw plain, shadowed or outlined text. Every setter loops over all
 * child layers. `SetType` picks the visible layers from their local offsets, and `SetColor` gives
 * "CM" the inner colour and the rest the outer one. Because of `[ExecuteInEditMode]`, `OnEnable`
 * also runs in the editor, and that is where the layers are collected.
 */
using UnityEngine;

[ExecuteInEditMode]
public class xText : MonoBehaviour
{

	public enum TEXT_TYPE
	{
		normal	= -1,
		shadow	= 0,
		outline	= 1,

	}

	public TEXT_TYPE mType = TEXT_TYPE.normal;

	[SerializeField] Font	mFont;

	[SerializeField] string	mText = string.Empty;
	[SerializeField] float	mLineSpacing = 1.0f;
	[SerializeField] TextAnchor	mAnchor = TextAnchor.MiddleCenter;
	[SerializeField] TextAlignment	mAlignment = TextAlignment.Center;
	[SerializeField] int	mFontSize = 32;

	[SerializeField] Color	mColorText = Color.white;
	[SerializeField] Color	mColorLine = Color.black;
	
	
	[SerializeField] TextFont[]	mTextFont;
	TextFont mTextFontCM;
	/// <summary>
	/// Stores the text and pushes it to every layer at once.
	/// </summary>
	public string	TEXT { get {return mText;} set{ mText = value; SetText(value);} }
	public float	DRAW_W { get{ return mTextFontCM.DRAW_W; } }
	public float	DRAW_H { get{ return mTextFontCM.DRAW_H; } }
	Transform mTransform;
	void OnEnable()
	{
		mTransform = transform;
		// Requires a child named "CM" carrying a `TextFont`; `DRAW_W` and `DRAW_H` read its size.
		mTextFontCM = mTransform.Find("CM").GetComponent<TextFont>();
	
		mTextFont = gameObject.GetComponentsInChildren<TextFont>();
		SetText(mText);
	}
	
	void SetLineSpacing(float _spacing)
	{
		mLineSpacing = _spacing;
		for(int i = 0; i < mTextFont.Length; i++)
			mTextFont[i].TEXT_COMPONENT.lineSpacing = _spacing;
	}
	
	public void SetAnchor(TextAnchor _anchor)
	{
		mAnchor = _anchor;
		for(int i = 0; i < mTextFont.Length; i++)
			mTextFont[i].TEXT_COMPONENT.anchor =_anchor;
	}
	
	public void SetAlignment(TextAlignment _alignment)
	{
		mAlignment = _alignment;
		for(int i = 0; i < mTextFont.Length; i++)
			mTextFont[i].TEXT_COMPONENT.alignment = _alignment;
	}
	
	public void SetFontSize(int _size)
	{
		for(int i = 0; i < mTextFont.Length; i++)
			mTextFont[i].TEXT_COMPONENT.fontSize = _size;
	}
	
	public void SetFont(Font _font)
	{
		for(int i = 0; i < mTextFont.Length; i++)
			mTextFont[i].TEXT_COMPONENT.font = _font;
	}
	
	/// <summary>
	/// All layers, "CM" included, first get the outer colour; "CM" is then overwritten with the
	/// inner one, so this order must stay.
	/// </summary>
	public void SetColor(Color _in, Color _out)
	{
		{
			for(int i = 0; i < mTextFont.Length; i++)
				mTextFont[i].COLOR = _out;
			mTextFontCM.COLOR = _in;
		}
	}
	
	public void SetText(string _text)
	{
		// Collects layers lazily, because `SetText` can run before `OnEnable`.
		if(mTextFont == null) mTextFont = gameObject.GetComponentsInChildren<TextFont>();

		for(int i = 0; i < mTextFont.Length; i++)
			mTextFont[i].Set(_text);
	}
	public void SetType(TEXT_TYPE type)
	{
		if(mTextFont == null) mTextFont = gameObject.GetComponentsInChildren<TextFont>();
		switch(type)
		{
			// Normal hides every layer that is offset from the origin and leaves the centred
			// layers on.
			case TEXT_TYPE.normal:{
				for(int i = 0; i < mTextFont.Length; i++)
				{
					if(mTextFont[i].gameObject.transform.localPosition != Vector3.zero)
					{
						if(mTextFont[i].gameObject.activeSelf)
							mTextFont[i].gameObject.SetActive(false);
					}
				}
			}break;
			case TEXT_TYPE.shadow:{
				for(int i = 0; i < mTextFont.Length; i++)
				{
					// Shadow keeps only the layers offset right and/or down (within 0.005
					// tolerance), plus centred ones, and hides those shifted left or up.
					if(mTextFont[i].gameObject.transform.localPosition.x < -0.005f || mTextFont[i].gameObject.transform.localPosition.y > 0.005f)
					{
						if(mTextFont[i].gameObject.activeSelf)
							mTextFont[i].gameObject.SetActive(false);
					}
					else
					{
						if(!mTextFont[i].gameObject.activeSelf)
							mTextFont[i].gameObject.SetActive(true);
					}
				}
			}break;
			// Outline turns every layer on.
			case TEXT_TYPE.outline:{
				for(int i = 0; i < mTextFont.Length; i++)
				{
					if(!mTextFont[i].gameObject.activeSelf)
						mTextFont[i].gameObject.SetActive(true);
				}
			}break;
		}
	}
}
