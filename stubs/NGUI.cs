// Stands in for NGUI, the user-interface package the game's screens are built with.
// A small working replacement written from the game's calls: widgets and panels hold their text,
// alpha, colour, sprite and size; the grid lays out its children; the tweens move their value to
// the target over the duration through the frame loop and then call onFinished. Nothing is drawn
// and no input is read (UIButton.current and UIProgressBar.current are set by whoever stands in
// for the click).
using System.Collections.Generic;
using UnityEngine;

public class UIRect : MonoBehaviour
{
	Transform anchorTarget;

	public void SetAnchor(Transform t)
	{
		anchorTarget = t;
	}
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	// No atlas or texture sizes are known here, so the widget keeps the size it has.
	public void MakePixelPerfect()
	{
	}
}

public class UILabel : UIWidget
{
	public string text = "";
	public NGUIText.Alignment alignment = NGUIText.Alignment.Left;
}

public class UIBasicSprite : UIWidget
{
	public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
	public string spriteName;
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
}

public class UIPanel : UIRect
{
	public enum Clipping { None }

	public float alpha = 1f;
	public Clipping clipping = Clipping.None;
	public Vector4 baseClipRegion;
	public Vector2 clipOffset;
	public Vector2 clipSoftness;

	// No panel clips here, so the view is the screen.
	public Vector2 GetViewSize()
	{
		return new Vector2(Screen.width, Screen.height);
	}
}

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public bool isEnabled = true;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
}

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;
}

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	float mValue;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp(value, 0f, 1f); }
	}

	// Nothing is drawn, so there is nothing to bring up to date.
	public void ForceUpdate()
	{
	}
}

public class UISlider : UIProgressBar
{
}

public class UIToggle : MonoBehaviour
{
	public bool value;
	public bool startsActive;
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow;

	void Update()
	{
		if (repositionNow)
			Reposition();
	}

	// Puts the active children side by side, one cell each, in their order under the grid.
	public void Reposition()
	{
		repositionNow = false;
		int cell = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child == null || !child.gameObject.activeSelf)
				continue;
			Vector3 pos = child.localPosition;
			child.localPosition = new Vector3(cell * cellWidth, 0f, pos.z);
			cell++;
		}
	}
}

// Nothing is dragged here, so no child gets centred unless a host sets centeredObject.
public class UICenterOnChild : MonoBehaviour
{
	public GameObject centeredObject;
	public System.Action onFinished;
}

// Holds the spring's settings; with no dragging the panel never leaves its place.
public class SpringPanel : MonoBehaviour
{
	public float strength = 10f;
	public Vector3 target;
}

public class UICamera : MonoBehaviour
{
	public bool useTouch = true;
}

public class UIAnchor : MonoBehaviour
{
}

public class UIStretch : MonoBehaviour
{
}

public class UIAtlas : MonoBehaviour
{
}

// Passes its alpha on to the widget or panel of its object.
public class AnimatedAlpha : MonoBehaviour
{
	float mAlpha = 1f;

	public float alpha
	{
		get { return mAlpha; }
		set
		{
			mAlpha = value;
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.alpha = value;
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) p.alpha = value;
		}
	}
}

public static class NGUIText
{
	public enum Alignment { Left, Center }
}

public static class NGUITools
{
	// Makes a copy of the prefab as a child of parent, keeping the prefab's own local placement.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		go.transform.localPosition = prefab.transform.localPosition;
		go.transform.localRotation = prefab.transform.localRotation;
		go.transform.localScale = prefab.transform.localScale;
		return go;
	}
}

public class EventDelegate
{
	public delegate void Callback();

	internal Callback callback;

	internal EventDelegate(Callback call)
	{
		callback = call;
	}

	// A callback already in the list is not added twice (tweens are reused by Begin).
	public static void Add(List<EventDelegate> list, Callback callback)
	{
		foreach (EventDelegate d in list)
		{
			if (d.callback == callback)
				return;
		}
		list.Add(new EventDelegate(callback));
	}

	internal static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray())
		{
			if (d.callback != null)
				d.callback();
		}
	}
}

// Base of the tweens: moves from the value taken at Begin to the target over the duration, in
// real time (unaffected by Time.timeScale, so menus still animate over a paused race), then sets
// the exact target, switches itself off and calls onFinished.
public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, BounceIn }

	public Method method = Method.Linear;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float duration;
	float elapsed;
	float lastRealTime;

	internal static T Prepare<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>();
		if (tween == null)
			tween = go.AddComponent<T>();
		tween.duration = duration;
		tween.elapsed = 0f;
		tween.lastRealTime = Time.realtimeSinceStartup;
		tween.enabled = true;
		return tween;
	}

	// Time does not run for a tween while it is off or its object is inactive.
	void OnEnable()
	{
		lastRealTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		elapsed += now - lastRealTime;
		lastRealTime = now;

		if (duration <= 0f || elapsed >= duration)
		{
			Apply(1f);
			enabled = false;
			EventDelegate.Execute(onFinished);
			return;
		}
		Apply(Curve(elapsed / duration));
	}

	float Curve(float t)
	{
		switch (method)
		{
			case Method.EaseIn:
				return t * t;
			case Method.BounceIn:
				return 1f - BounceOut(1f - t);
			default:
				return t;
		}
	}

	// Falls to 1 and bounces back up three times, each bounce smaller.
	static float BounceOut(float t)
	{
		if (t < 1f / 2.75f)
			return 7.5625f * t * t;
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return 7.5625f * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return 7.5625f * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}

	// f is 0 at the start value and 1 at the target (1 is always passed last).
	internal abstract void Apply(float f);

	internal static Vector3 Between(Vector3 a, Vector3 b, float f)
	{
		return f >= 1f ? b : a + (b - a) * f;
	}

	internal static float Between(float a, float b, float f)
	{
		return f >= 1f ? b : a + (b - a) * f;
	}
}

// Tweens the alpha of the object's widget, or else of its panel.
public class TweenAlpha : UITweener
{
	float from;
	float to;

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = Prepare<TweenAlpha>(go, duration);
		tween.from = tween.Current();
		tween.to = alpha;
		return tween;
	}

	float Current()
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) return w.alpha;
		UIPanel p = GetComponent<UIPanel>();
		if (p != null) return p.alpha;
		return to;
	}

	internal override void Apply(float f)
	{
		float a = Between(from, to, f);
		UIWidget w = GetComponent<UIWidget>();
		if (w != null)
		{
			w.alpha = a;
			return;
		}
		UIPanel p = GetComponent<UIPanel>();
		if (p != null) p.alpha = a;
	}
}

// Tweens the colour of the object's widget.
public class TweenColor : UITweener
{
	Color from;
	Color to;

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor tween = Prepare<TweenColor>(go, duration);
		UIWidget w = go.GetComponent<UIWidget>();
		tween.from = w != null ? w.color : color;
		tween.to = color;
		return tween;
	}

	internal override void Apply(float f)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w == null) return;
		if (f >= 1f)
		{
			w.color = to;
			return;
		}
		w.color = new Color(from.r + (to.r - from.r) * f, from.g + (to.g - from.g) * f,
			from.b + (to.b - from.b) * f, from.a + (to.a - from.a) * f);
	}
}

// Tweens the local scale of the object.
public class TweenScale : UITweener
{
	Vector3 from;
	Vector3 to;

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tween = Prepare<TweenScale>(go, duration);
		tween.from = go.transform.localScale;
		tween.to = scale;
		return tween;
	}

	internal override void Apply(float f)
	{
		transform.localScale = Between(from, to, f);
	}
}

// Tweens the local position of the object.
public class TweenPosition : UITweener
{
	Vector3 from;
	Vector3 to;

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tween = Prepare<TweenPosition>(go, duration);
		tween.from = go.transform.localPosition;
		tween.to = pos;
		return tween;
	}

	internal override void Apply(float f)
	{
		transform.localPosition = Between(from, to, f);
	}
}

// Tweens the volume of the object's audio source.
public class TweenVolume : UITweener
{
	float from;
	float to;

	public static TweenVolume Begin(GameObject go, float duration, float targetVolume)
	{
		TweenVolume tween = Prepare<TweenVolume>(go, duration);
		AudioSource source = go.GetComponent<AudioSource>();
		tween.from = source != null ? source.volume : targetVolume;
		tween.to = targetVolume;
		return tween;
	}

	internal override void Apply(float f)
	{
		AudioSource source = GetComponent<AudioSource>();
		if (source != null) source.volume = Between(from, to, f);
	}
}
