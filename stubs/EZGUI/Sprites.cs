// Stand-in for the EZ GUI widget kit (and its sprite layer): sprites hold their size, UVs, colour, animation and hidden state.
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
	public float width;
	public float height;
	public Color color = new Color(1f, 1f, 1f, 1f);
	public Vector2 lowerLeftPixel;
	public Vector2 pixelDimensions;
	public Vector3 offset;

	private Rect uvRect;
	private Rect frameUVs;
	private bool hidden;
	private bool mirrored;

	public Rect UVs { get { return uvRect; } }
	public bool IsMirrored { get { return mirrored; } }

	public virtual void SetColor(Color c)
	{
		color = c;
	}

	public void SetUVs(Rect uv)
	{
		uvRect = uv;
		frameUVs = uv;
	}

	public void InitUVs()
	{
		uvRect = frameUVs;
	}

	public void Unclip()
	{
		uvRect = frameUVs;
	}

	public void Clear()
	{
		width = 0f;
		height = 0f;
		uvRect = new Rect();
		frameUVs = uvRect;
	}

	public void Setup(float w, float h)
	{
		SetSize(w, h);
	}

	public void Setup(float w, float h, Vector2 lowerleftPixel, Vector2 pixeldimensions)
	{
		SetSize(w, h);
		lowerLeftPixel = lowerleftPixel;
		pixelDimensions = pixeldimensions;
	}

	public void SetLowerLeftPixel(Vector2 lowerLeft)
	{
		lowerLeftPixel = lowerLeft;
	}

	public void SetSize(float w, float h)
	{
		width = w;
		height = h;
	}

	public void SetOffset(Vector3 o)
	{
		offset = o;
	}

	public void DoMirror()
	{
		mirrored = true;
	}

	public void UpdateCollider()
	{
	}

	public virtual void Hide(bool tf)
	{
		hidden = tf;
	}

	public bool IsHidden()
	{
		return hidden;
	}
}

public class SpriteBase : SpriteRoot
{
}

// One of an animated sprite's animations: a named run of frames.
[System.Serializable]
public class UVAnimation
{
	public string name = "";
	private int curFrame;

	public int CurrentFrame { get { return curFrame; } }

	public void SetCurrentFrame(int f)
	{
		curFrame = f;
	}
}

public class AutoSpriteBase : SpriteBase
{
	// Filled from the saved sprite data; an animation asked for by index or name that the saved
	// data lacks here is added blank, as the real sprite carries it.
	public UVAnimation[] animations = new UVAnimation[0];
	private UVAnimation curAnim;

	public UVAnimation CurAnim { get { return curAnim; } }
	public bool IsAnimating() { return curAnim != null; }

	public void PlayAnim(int index)
	{
		if (index < 0)
			return;
		if (animations == null)
			animations = new UVAnimation[0];
		if (index >= animations.Length)
		{
			UVAnimation[] grown = new UVAnimation[index + 1];
			animations.CopyTo(grown, 0);
			for (int i = animations.Length; i < grown.Length; i++)
				grown[i] = new UVAnimation();
			animations = grown;
		}
		curAnim = animations[index];
		curAnim.SetCurrentFrame(0);
	}

	/// <summary>Shows the control state whose animation stands at that index.</summary>
	public void SetState(int index)
	{
		PlayAnim(index);
	}

	public void PlayAnim(string name)
	{
		if (animations != null)
		{
			for (int i = 0; i < animations.Length; i++)
			{
				if (animations[i] != null && animations[i].name == name)
				{
					PlayAnim(i);
					return;
				}
			}
		}
		int n = animations == null ? 0 : animations.Length;
		PlayAnim(n);
		animations[n].name = name;
	}

	public void StopAnim()
	{
		curAnim = null;
	}
}

public class SimpleSprite : SpriteBase
{
}

public class PackedSprite : AutoSpriteBase
{
}

public class SpriteText : MonoBehaviour
{
	public string text = "";
	public Color color = new Color(1f, 1f, 1f, 1f);
	public float characterSize = 1f;
	public float lineSpacing = 1.1f;
	public float maxWidth;

	private bool hidden;
	private bool mirrored;

	public string Text
	{
		get { return text; }
		set { text = value == null ? "" : value; }
	}

	public float LineSpan { get { return characterSize * lineSpacing; } }
	public bool IsMirrored { get { return mirrored; } }

	public void SetColor(Color c)
	{
		color = c;
	}

	public void SetCharacterSize(float size)
	{
		characterSize = size;
	}

	// Lines as shown: the text's own line breaks (no font here to wrap at maxWidth).
	public int GetDisplayLineCount()
	{
		if (string.IsNullOrEmpty(text))
			return 0;
		return text.Split('\n').Length;
	}

	public void UpdateMesh()
	{
	}

	public void UpdateCamera()
	{
	}

	public void DoMirror()
	{
		mirrored = true;
	}

	public void Hide(bool tf)
	{
		hidden = tf;
	}

	public bool IsHidden()
	{
		return hidden;
	}
}
