// Stands in for NGUI 3.x widgets (UIRect, UIWidget, UILabel, UISprite, UITexture, UIPanel, UIRoot): they hold state, draw nothing.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public int width { get { return mWidth; } set { mWidth = Mathf.Max(2, value); } }
	public int height { get { return mHeight; } set { mHeight = Mathf.Max(2, value); } }

	/// <summary>Snaps the widget to whole pixels, as NGUI does.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3((float)System.Math.Round(p.x), (float)System.Math.Round(p.y), (float)System.Math.Round(p.z));
	}
}

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
	public enum Crispness { Never, OnDesktop, Always }

	[SerializeField] string mText = "";
	public Overflow overflowMethod = Overflow.ShrinkContent;
	public Crispness keepCrispWhenShrunk = Crispness.OnDesktop;
	public bool applyGradient = false;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
	public int maxLineCount = 0;
	public int lineHeight = 0;

	public string text { get { return mText; } set { mText = value ?? ""; } }

	/// <summary>NGUI prepares its font settings here; nothing to prepare without a font.</summary>
	public void UpdateNGUIText() { }
}

/// <summary>What an atlas knows about a sprite: its name and size.</summary>
public class UISpriteData
{
	public string name;
	public int width;
	public int height;
}

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName = "";
	[SerializeField] float mFillAmount = 1f;
	public Vector4 drawRegion = new Vector4(0f, 0f, 1f, 1f);
	int mAtlasWidth = -1, mAtlasHeight = -1;

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

	/// <summary>No atlas exists here: a named sprite keeps the widget's first size as its atlas size.</summary>
	public UISpriteData GetAtlasSprite()
	{
		if (string.IsNullOrEmpty(mSpriteName)) return null;
		if (mAtlasWidth < 0) { mAtlasWidth = mWidth; mAtlasHeight = mHeight; }
		return new UISpriteData { name = mSpriteName, width = mAtlasWidth, height = mAtlasHeight };
	}
}

public class UITexture : UIWidget
{
	/// <summary>A local change in this game's NGUI; kept as a plain switch.</summary>
	public static bool UseSticky = true;

	public Texture mainTexture;
	public Shader shader;

	/// <summary>Sizes the widget to its texture, then snaps.</summary>
	public override void MakePixelPerfect()
	{
		if (mainTexture != null && mainTexture.width > 0 && mainTexture.height > 0)
		{
			width = mainTexture.width;
			height = mainTexture.height;
		}
		base.MakePixelPerfect();
	}
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	public int depth = 0;
	public Vector2 clipOffset = Vector2.zero;
	/// <summary>Center x, y and size z, w of the clip area; zero size means no clipping.</summary>
	public Vector4 baseClipRegion = Vector4.zero;
	public bool generateNormals = false;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	bool clipped { get { return baseClipRegion.z > 0f && baseClipRegion.w > 0f; } }

	/// <summary>The visible size: the clip area, or the screen.</summary>
	public Vector2 GetViewSize()
	{
		if (clipped) return new Vector2(baseClipRegion.z, baseClipRegion.w);
		return new Vector2(Screen.width, Screen.height);
	}

	/// <summary>Corners of the visible area in the panel's space: bottom-left, top-left, top-right, bottom-right.</summary>
	public Vector3[] localCorners
	{
		get
		{
			Vector2 size = GetViewSize();
			float cx = clipOffset.x + (clipped ? baseClipRegion.x : 0f);
			float cy = clipOffset.y + (clipped ? baseClipRegion.y : 0f);
			float x0 = cx - size.x * 0.5f, x1 = cx + size.x * 0.5f;
			float y0 = cy - size.y * 0.5f, y1 = cy + size.y * 0.5f;
			return new Vector3[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
		}
	}

	/// <summary>NGUI rebuilds its draw calls here; nothing is drawn.</summary>
	public void Refresh() { }
}

public class UIRoot : MonoBehaviour
{
}
