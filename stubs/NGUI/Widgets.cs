// Stand-in for the NGUI UI toolkit: widgets (UIRect, UIWidget, UILabel, UISprite, UISlicedSprite, UITexture),
// atlases, UIPanel, UIRoot and NGUIText. Widgets are components that keep their state and draw nothing.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;
	[SerializeField] protected Material mMat;

	public Color color { get { return mColor; } set { mColor = value; } }

	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }

	public int width { get { return mWidth; } set { mWidth = Mathf.Max(0, value); } }

	public int height { get { return mHeight; } set { mHeight = Mathf.Max(0, value); } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

	/// <summary>Size of the widget in its own space.</summary>
	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	/// <summary>Where the pivot sits inside the widget: (0,0) bottom-left, (1,1) top-right.</summary>
	public Vector2 pivotOffset
	{
		get
		{
			int i = (int)mPivot;
			return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
		}
	}

	public virtual Material material { get { return mMat; } set { mMat = value; } }

	public virtual Texture mainTexture
	{
		get { return mMat != null ? mMat.mainTexture : null; }
		set { }
	}

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	/// <summary>Sizes the widget to its texture's own size.</summary>
	public virtual void MakePixelPerfect()
	{
		Texture tex = mainTexture;
		if (tex != null)
			SetDimensions(tex.width, tex.height);
	}

	/// <summary>The widget's rectangle in its own space, honouring the pivot.</summary>
	internal Rect localRect
	{
		get
		{
			Vector2 po = pivotOffset;
			return new Rect(-po.x * mWidth, -po.y * mHeight, mWidth, mHeight);
		}
	}
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public int fontSize = 16;
	public int spacingY;
	public bool applyGradient;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
	public bool supportEncoding = true;
	public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;

	/// <summary>Drops the font data cached for all labels. Nothing renders here, so nothing is cached.</summary>
	public static void ClearFont()
	{
	}
}

[Serializable]
public class UISpriteData
{
	public string name;
	public int width;
	public int height;
}

public class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial;
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name))
			return null;
		for (int i = 0; i < mSprites.Count; i++)
		{
			if (mSprites[i].name == name)
				return mSprites[i];
		}
		return null;
	}
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
	public float fillAmount = 1f;

	public override Material material
	{
		get { return atlas != null ? atlas.spriteMaterial : mMat; }
		set { mMat = value; }
	}

	public override Texture mainTexture
	{
		get
		{
			Material mat = material;
			return mat != null ? mat.mainTexture : null;
		}
		set { }
	}

	public UISpriteData GetAtlasSprite()
	{
		return atlas != null ? atlas.GetSprite(spriteName) : null;
	}

	/// <summary>Sizes the widget to its sprite's size in the atlas.</summary>
	public override void MakePixelPerfect()
	{
		UISpriteData sd = GetAtlasSprite();
		if (sd != null)
			SetDimensions(sd.width, sd.height);
	}
}

public class UISlicedSprite : UISprite
{
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;

	public override Texture mainTexture
	{
		get
		{
			if (mTexture != null)
				return mTexture;
			return mMat != null ? mMat.mainTexture : null;
		}
		set { mTexture = value; }
	}
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth;

	/// <summary>Offset of the clipped area from the panel's centre; scroll views move it with the content.</summary>
	public Vector2 clipOffset;

	[SerializeField] Vector2 mClipSize = new Vector2(100f, 100f);

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public float width { get { return mClipSize.x; } }

	public float height { get { return mClipSize.y; } }
}

public class UIRoot : MonoBehaviour
{
}

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }

	/// <summary>Removes the markup a label understands: [rrggbb] colours, [-], [b], [i], [u], [s], [sub], [sup], [url=…], [/…].</summary>
	public static string StripSymbols(string text)
	{
		if (text == null)
			return null;
		StringBuilder sb = new StringBuilder(text.Length);
		int i = 0;
		while (i < text.Length)
		{
			if (text[i] == '[')
			{
				int close = text.IndexOf(']', i + 1);
				if (close > i && IsSymbol(text.Substring(i + 1, close - i - 1)))
				{
					i = close + 1;
					continue;
				}
			}
			sb.Append(text[i]);
			i++;
		}
		return sb.ToString();
	}

	static bool IsSymbol(string s)
	{
		if (s == "-" || s == "b" || s == "i" || s == "u" || s == "s" || s == "sub" || s == "sup")
			return true;
		if (s.StartsWith("/") || s.StartsWith("url="))
			return true;
		if (s.Length != 6 && s.Length != 8)
			return false;
		foreach (char c in s)
		{
			if (!Uri.IsHexDigit(c))
				return false;
		}
		return true;
	}
}
