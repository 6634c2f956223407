// Plain stand-in for the UIToolkit plug-in (the 2D sprite and text UI kit), written from the
// project's callers. Screen pixels with the origin top-left and y growing downward. Every sprite
// is a blank placeholder of 64 x 64, but black_micro.png of 2 x 2; text measures 16 x 32 a
// character at scale 1, lines stacked.
// Positions are top-left corners; a child sits in its parent's space (parent position plus the
// parent's scale times its local position), and parenting keeps the world position and scale.
// Anchors (positionFrom...) are kept and follow later size changes until a position is set.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class UI
{
	static UIToolkit first;

	public static float scaleFactor = 1.0f;

	/// <summary>
	/// The scene's first toolkit, for elements made without one.
	/// </summary>
	public static UIToolkit firstToolkit
	{
		get
		{
			if (first == null)
				first = UnityEngine.Object.FindObjectOfType(typeof(UIToolkit)) as UIToolkit;
			return first;
		}
	}
}

/// <summary>
/// Holds a scene's UI elements and animations; the first toolkit also reads the mouse as touch.
/// </summary>
public class UIToolkit : MonoBehaviour
{
	// sprites, buttons, texts and bars in creation order
	public List<UIObject> elements = new List<UIObject>();
	internal List<UIAnimation> animations = new List<UIAnimation>();
	internal List<UIScrollableVerticalLayout> scrollers = new List<UIScrollableVerticalLayout>();
	internal int buttonCount;

	static List<UIToolkit> all = new List<UIToolkit>();
	static UIButton pressed;
	static UIScrollableVerticalLayout dragged;
	static bool dragging;
	static float pressY, lastY;

	internal void Add(UIObject element)
	{
		Register();
		elements.Add(element);
	}

	void Register()
	{
		all.RemoveAll(t => t == null);
		if (!all.Contains(this))
			all.Add(this);
	}

	void Update()
	{
		Register();
		foreach (UIAnimation a in animations.ToArray())
		{
			if (a.Step(Time.deltaTime))
				animations.Remove(a);
		}
		// one toolkit reads touches, so each touch fires once
		if (UI.firstToolkit == this)
			HandleTouch();
	}

	void HandleTouch()
	{
		Vector3 m = Input.mousePosition;
		float x = m.x, y = Screen.height - m.y;
		if (Input.GetMouseButtonDown(0))
		{
			pressed = ButtonAt(x, y);
			dragged = ScrollerAt(x, y);
			dragging = false;
			pressY = lastY = y;
		}
		else if (Input.GetMouseButton(0) && dragged != null)
		{
			// a drag scrolls the list under it and cancels the press
			if (!dragging && Mathf.Abs(y - pressY) > 10.0f)
			{
				dragging = true;
				pressed = null;
			}
			if (dragging)
				dragged.scrollBy(y - lastY);
			lastY = y;
		}
		if (Input.GetMouseButtonUp(0))
		{
			UIButton button = ButtonAt(x, y);
			if (button != null && button == pressed)
				button.touchUp();
			pressed = null;
			dragged = null;
		}
	}

	// The visible, enabled button under the point; lower depth is in front, then the later one.
	static UIButton ButtonAt(float x, float y)
	{
		UIButton best = null;
		foreach (UIToolkit toolkit in all.ToArray())
		{
			if (toolkit == null)
				continue;
			foreach (UIObject e in toolkit.elements)
			{
				UIButton b = e as UIButton;
				if (b != null && !b.hidden && !b.disabled && b.contains(x, y) && (best == null || b.depth <= best.depth))
					best = b;
			}
		}
		return best;
	}

	static UIScrollableVerticalLayout ScrollerAt(float x, float y)
	{
		foreach (UIToolkit toolkit in all.ToArray())
		{
			if (toolkit == null)
				continue;
			foreach (UIScrollableVerticalLayout s in toolkit.scrollers)
			{
				if (!s.destroyed && s.contains(x, y))
					return s;
			}
		}
		return null;
	}
}

public static class Easing
{
	public static class Linear
	{
		public static float easeIn(float t)
		{
			return t;
		}
	}
}

/// <summary>
/// A running alphaTo or positionTo, stepped by its toolkit on game time.
/// </summary>
public class UIAnimation
{
	internal UIObject target;
	internal bool alpha;
	float duration, elapsed;
	float fromA, toA;
	Vector3 from, to;
	Func<float, float> ease;

	internal UIAnimation(UIObject target, bool alpha, float duration, float toA, Vector3 to, Func<float, float> ease)
	{
		this.target = target;
		this.alpha = alpha;
		this.duration = duration;
		this.toA = toA;
		this.to = to;
		this.ease = ease;
		fromA = target.color.a;
		from = target.localPosition;
	}

	// Advances by dt; true when done.
	internal bool Step(float dt)
	{
		if (target.destroyed)
			return true;
		elapsed += dt;
		float p = duration > 0.0f ? Mathf.Clamp01(elapsed / duration) : 1.0f;
		float k = ease != null ? ease(p) : p;
		if (alpha)
		{
			Color c = target.color;
			c.a = Mathf.Lerp(fromA, toA, k);
			target.color = c;
		}
		else
			target.localPosition = Vector3.Lerp(from, to, k);
		return p >= 1.0f;
	}
}

/// <summary>
/// Base of every UI element: place, scale, parent, anchors and animations.
/// </summary>
public class UIObject
{
	protected UIToolkit manager;
	UIObject parent;
	Vector3 pos;
	Vector3 scl = Vector3.one;
	Func<Vector2> anchor;

	public bool hidden;
	public int depth = 1;
	public Color color = Color.white;
	public bool autoRefreshPositionOnScaling = true;
	internal bool destroyed;

	// size before scaling
	internal virtual float baseWidth { get { return 0.0f; } }
	internal virtual float baseHeight { get { return 0.0f; } }

	internal float localWidth { get { return baseWidth * Mathf.Abs(scl.x); } }
	internal float localHeight { get { return baseHeight * Mathf.Abs(scl.y); } }

	public Vector3 worldScale
	{
		get { return parent == null ? scl : Mul(parent.worldScale, scl); }
	}

	// scaled size in screen pixels
	public float width { get { return baseWidth * Mathf.Abs(worldScale.x); } }
	public float height { get { return baseHeight * Mathf.Abs(worldScale.y); } }

	public Vector3 localScale
	{
		get { return scl; }
		set
		{
			if (!autoRefreshPositionOnScaling)
				Bake();
			scl = value;
		}
	}

	public Vector3 scale
	{
		get { return localScale; }
		set { localScale = value; }
	}

	public Vector3 localPosition
	{
		get
		{
			if (anchor == null)
				return pos;
			Vector2 w = anchor();
			return ToLocal(new Vector3(w.x, w.y, pos.z));
		}
		set
		{
			anchor = null;
			pos = value;
		}
	}

	// top-left corner on the screen
	public Vector3 position
	{
		get { return ToWorld(localPosition); }
		set { localPosition = ToLocal(value); }
	}

	public UIObject parentUIObject
	{
		get { return parent; }
		set
		{
			Vector3 w = position;
			Vector3 s = worldScale;
			anchor = null;
			parent = value;
			pos = ToLocal(w);
			scl = parent == null ? s : Div(s, parent.worldScale);
		}
	}

	static Vector3 Mul(Vector3 a, Vector3 b)
	{
		return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	}

	static Vector3 Div(Vector3 a, Vector3 b)
	{
		return new Vector3(b.x != 0 ? a.x / b.x : a.x, b.y != 0 ? a.y / b.y : a.y, b.z != 0 ? a.z / b.z : a.z);
	}

	Vector3 ToWorld(Vector3 local)
	{
		if (parent == null)
			return local;
		return parent.position + Mul(parent.worldScale, new Vector3(local.x, local.y, 0.0f)) + new Vector3(0, 0, local.z);
	}

	Vector3 ToLocal(Vector3 world)
	{
		if (parent == null)
			return world;
		Vector3 d = world - parent.position;
		return Div(new Vector3(d.x, d.y, 0.0f), parent.worldScale) + new Vector3(0, 0, world.z);
	}

	// fixes an anchored place as a plain local position
	void Bake()
	{
		if (anchor != null)
			localPosition = localPosition;
	}

	internal bool contains(float x, float y)
	{
		Vector3 p = position;
		return x >= p.x && x < p.x + width && y >= p.y && y < p.y + height;
	}

	// anchors: ax/ay 0 left/top, 0.5 centre, 1 right/bottom of the parent (else the screen),
	// plus an offset as a share of the parent's size

	void anchorAt(float ax, float ox, float ay, float oy)
	{
		anchor = () =>
		{
			float px = 0, py = 0, pw = Screen.width, ph = Screen.height;
			if (parent != null)
			{
				Vector3 pp = parent.position;
				px = pp.x;
				py = pp.y;
				pw = parent.width;
				ph = parent.height;
			}
			return new Vector2(px + ax * (pw - width) + ox * pw, py + ay * (ph - height) + oy * ph);
		};
	}

	public void positionCenter() { anchorAt(0.5f, 0, 0.5f, 0); }
	public void positionFromCenter() { anchorAt(0.5f, 0, 0.5f, 0); }
	public void positionFromCenter(float percentFromTop, float percentFromLeft) { anchorAt(0.5f, percentFromLeft, 0.5f, percentFromTop); }
	public void positionFromTop(float percentFromTop) { anchorAt(0.5f, 0, 0, percentFromTop); }
	public void positionFromBottom(float percentFromBottom) { anchorAt(0.5f, 0, 1, -percentFromBottom); }
	public void positionFromLeft(float percentFromLeft) { anchorAt(0, percentFromLeft, 0.5f, 0); }
	public void positionFromLeft(float percentFromTop, float percentFromLeft) { anchorAt(0, percentFromLeft, 0, percentFromTop); }
	public void positionFromRight(float percentFromRight) { anchorAt(1, -percentFromRight, 0.5f, 0); }
	public void positionFromRight(float percentFromTop, float percentFromRight) { anchorAt(1, -percentFromRight, 0, percentFromTop); }
	public void positionFromBottomLeft(float percentFromBottom, float percentFromLeft) { anchorAt(0, percentFromLeft, 1, -percentFromBottom); }
	public void positionFromBottomRight(float percentFromBottom, float percentFromRight) { anchorAt(1, -percentFromRight, 1, -percentFromBottom); }

	// animations

	public UIAnimation alphaTo(float duration, float alpha, Func<float, float> ease)
	{
		return Animate(new UIAnimation(this, true, duration, alpha, Vector3.zero, ease));
	}

	public UIAnimation positionTo(float duration, Vector3 target, Func<float, float> ease)
	{
		return Animate(new UIAnimation(this, false, duration, 0.0f, target, ease));
	}

	UIAnimation Animate(UIAnimation a)
	{
		UIToolkit toolkit = manager != null ? manager : UI.firstToolkit;
		if (toolkit == null)
		{
			a.Step(float.MaxValue);
			return a;
		}
		// a new animation replaces one of the same kind on this element
		toolkit.animations.RemoveAll(o => o.target == this && o.alpha == a.alpha);
		toolkit.animations.Add(a);
		return a;
	}

	public virtual void destroy()
	{
		destroyed = true;
		hidden = true;
		if (manager != null)
			manager.elements.Remove(this);
		UIAbstractContainer container = parent as UIAbstractContainer;
		if (container != null)
			container.removeChild(this);
	}

	// one line for the host: "(x, y, w, h)" on the screen, rounded
	protected string Rect(float w)
	{
		Vector3 p = position;
		return string.Format("({0}, {1}, {2}, {3})", R(p.x), R(p.y), R(w), R(height));
	}

	static int R(float v)
	{
		return (int)Math.Round(v);
	}
}

/// <summary>
/// A placeholder sprite: a name and one size.
/// </summary>
public class UISprite : UIObject
{
	public const float size = 64.0f;
	public string spriteName;

	// black_micro.png is, as its name says, tiny: its users scale it up.
	float side { get { return spriteName == "black_micro.png" ? 2.0f : size; } }

	internal override float baseWidth { get { return side; } }
	internal override float baseHeight { get { return side; } }

	public void setSpriteImage(string filename)
	{
		spriteName = filename;
	}

	protected string Alpha()
	{
		return color.a < 1.0f ? " alpha " + color.a.ToString("0.00") : "";
	}
}

public class UIButton : UISprite
{
	public int index;
	public bool disabled;
	public string highlightedSpriteName;
	public event Action<UIButton> onTouchUp;

	public static UIButton create(string filename, string highlightedFilename, int xPos, int yPos)
	{
		return create(UI.firstToolkit, filename, highlightedFilename, xPos, yPos, 1);
	}

	public static UIButton create(UIToolkit manager, string filename, string highlightedFilename, int xPos, int yPos)
	{
		return create(manager, filename, highlightedFilename, xPos, yPos, 1);
	}

	public static UIButton create(UIToolkit manager, string filename, string highlightedFilename, int xPos, int yPos, int depth)
	{
		UIButton b = new UIButton();
		b.manager = manager;
		b.spriteName = filename;
		b.highlightedSpriteName = highlightedFilename;
		b.depth = depth;
		b.localPosition = new Vector3(xPos, yPos, 0);
		if (manager != null)
		{
			b.index = manager.buttonCount++;
			manager.Add(b);
		}
		return b;
	}

	internal void touchUp()
	{
		if (onTouchUp != null)
			onTouchUp(this);
	}

	public override string ToString()
	{
		return "button " + spriteName + " " + Rect(width) + (disabled ? " disabled" : "") + Alpha();
	}
}

/// <summary>
/// A bar whose drawn width follows its value (0 to 1) from the left.
/// </summary>
public class UIProgressBar : UISprite
{
	float _value;
	public bool resizeTextureOnChange;

	public float value
	{
		get { return _value; }
		set { _value = Mathf.Clamp01(value); }
	}

	public static UIProgressBar create(string filename, int xPos, int yPos)
	{
		UIProgressBar bar = new UIProgressBar();
		bar.manager = UI.firstToolkit;
		bar.spriteName = filename;
		bar.localPosition = new Vector3(xPos, yPos, 0);
		if (bar.manager != null)
			bar.manager.Add(bar);
		return bar;
	}

	public override string ToString()
	{
		return "bar " + spriteName + " " + Rect(width * _value) + " value " + _value.ToString("0.00") + Alpha();
	}
}

public enum UITextAlignMode { Left, Center, Right }

/// <summary>
/// A font on a toolkit; makes the text instances.
/// </summary>
public class UIText
{
	UIToolkit manager;
	public string fontName, textureName;

	public UIText(UIToolkit manager, string fontFilename, string textureFilename)
	{
		this.manager = manager;
		fontName = fontFilename;
		textureName = textureFilename;
	}

	public UITextInstance addTextInstance(string text, float xPos, float yPos)
	{
		return addTextInstance(text, xPos, yPos, 1.0f, 1);
	}

	public UITextInstance addTextInstance(string text, float xPos, float yPos, float scale)
	{
		return addTextInstance(text, xPos, yPos, scale, 1);
	}

	public UITextInstance addTextInstance(string text, float xPos, float yPos, float scale, int depth)
	{
		UITextInstance t = new UITextInstance(manager, text, scale);
		t.depth = depth;
		t.localPosition = new Vector3(xPos, yPos, 0);
		if (manager != null)
			manager.Add(t);
		return t;
	}
}

/// <summary>
/// A block of text; its place is the block's top-left, lines aligned within the block.
/// </summary>
public class UITextInstance : UIObject
{
	public const float charWidth = 16.0f, charHeight = 32.0f;
	public string text;
	public float textScale;
	public UITextAlignMode alignMode = UITextAlignMode.Left;

	internal UITextInstance(UIToolkit manager, string text, float scale)
	{
		this.manager = manager;
		this.text = text;
		textScale = scale;
	}

	string[] Lines()
	{
		return (text ?? "").Split('\n');
	}

	internal override float baseWidth
	{
		get
		{
			int longest = 0;
			foreach (string line in Lines())
				longest = Mathf.Max(longest, line.Length);
			return longest * charWidth * textScale;
		}
	}

	internal override float baseHeight { get { return Lines().Length * charHeight * textScale; } }

	public override string ToString()
	{
		return "text \"" + (text ?? "").Replace("\n", "\\n") + "\" " + Rect(width);
	}
}

public struct UIEdgeInsets
{
	public int top, left, bottom, right;

	public UIEdgeInsets(int top, int left, int bottom, int right)
	{
		this.top = top;
		this.left = left;
		this.bottom = bottom;
		this.right = right;
	}
}

/// <summary>
/// Lays its children in a column or a row from its own place, inside its edge insets.
/// </summary>
public class UIAbstractContainer : UIObject
{
	protected List<UIObject> children = new List<UIObject>();
	bool vertical, updating, sizeSet;
	float setWidth, setHeight, contentWidth;
	protected float contentHeight;
	int _spacing;
	UIEdgeInsets _edgeInsets;
	protected float scrollOffset;

	protected UIAbstractContainer(bool vertical, int spacing)
	{
		this.vertical = vertical;
		_spacing = spacing;
	}

	public int spacing
	{
		get { return _spacing; }
		set { _spacing = value; layoutChildren(); }
	}

	public UIEdgeInsets edgeInsets
	{
		get { return _edgeInsets; }
		set { _edgeInsets = value; layoutChildren(); }
	}

	internal override float baseWidth { get { return sizeSet ? setWidth : contentWidth; } }
	internal override float baseHeight { get { return sizeSet ? setHeight : contentHeight; } }

	public void addChild(params UIObject[] objects)
	{
		foreach (UIObject o in objects)
		{
			o.parentUIObject = this;
			children.Add(o);
		}
		layoutChildren();
	}

	internal void removeChild(UIObject o)
	{
		if (children.Remove(o))
			layoutChildren();
	}

	public void beginUpdates()
	{
		updating = true;
	}

	public void endUpdates()
	{
		updating = false;
		layoutChildren();
	}

	public void setSize(float width, float height)
	{
		setWidth = width;
		setHeight = height;
		sizeSet = true;
	}

	public void matchSizeToContentSize()
	{
		sizeSet = false;
		layoutChildren();
	}

	protected void layoutChildren()
	{
		if (updating)
			return;
		UIEdgeInsets e = _edgeInsets;
		float along = vertical ? e.top : e.left;
		float across = 0.0f;
		foreach (UIObject c in children)
		{
			if (vertical)
			{
				c.localPosition = new Vector3(e.left, along + scrollOffset, 0);
				along += c.localHeight + _spacing;
				across = Mathf.Max(across, c.localWidth);
			}
			else
			{
				c.localPosition = new Vector3(along, e.top, 0);
				along += c.localWidth + _spacing;
				across = Mathf.Max(across, c.localHeight);
			}
		}
		if (children.Count > 0)
			along -= _spacing;
		contentWidth = vertical ? e.left + across + e.right : along + e.right;
		contentHeight = vertical ? along + e.bottom : e.top + across + e.bottom;
	}
}

public class UIVerticalLayout : UIAbstractContainer
{
	public UIVerticalLayout(int spacing) : base(true, spacing) { }
}

public class UIHorizontalLayout : UIAbstractContainer
{
	public UIHorizontalLayout(int spacing) : base(false, spacing) { }
}

/// <summary>
/// A column that a mouse drag over it scrolls within its size.
/// </summary>
public class UIScrollableVerticalLayout : UIVerticalLayout
{
	public UIScrollableVerticalLayout(int spacing) : base(spacing)
	{
		manager = UI.firstToolkit;
		if (manager != null)
			manager.scrollers.Add(this);
	}

	internal void scrollBy(float dy)
	{
		float lowest = Mathf.Min(0.0f, baseHeight - contentHeight);
		scrollOffset = Mathf.Clamp(scrollOffset + dy, lowest, 0.0f);
		layoutChildren();
	}
}

/// <summary>
/// Plain swipe reader: the scripts only switch it on and off.
/// </summary>
public class UISwipeDetector
{
	public bool disabled;
}

public enum SwipeDirection { Left, Right, Up, Down }

/// <summary>
/// An empty slot of a given size in a layout.
/// </summary>
public class UISpacer : UIObject
{
	float w, h;

	public UISpacer(int width, int height)
	{
		w = width;
		h = height;
	}

	internal override float baseWidth { get { return w; } }
	internal override float baseHeight { get { return h; } }
}
