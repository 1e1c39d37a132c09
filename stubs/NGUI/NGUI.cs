// Stand-in for NGUI: widgets (UISprite on a blank placeholder atlas, UILabel), UIPanel, the drag helpers,
// the tweeners TweenColor/TweenScale/TweenAlpha and NGUITools.Broadcast.
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;
	public float alpha { get => color.a; set => color.a = value; }
}

// The stand-in atlas is a blank 1024x1024 placeholder in which every sprite is 64x64 pixels.
public class UISprite : UIWidget {
	static readonly Texture2D atlas = new Texture2D(1024, 1024);
	public string spriteName;
	public Rect outerUV => new Rect(0, 0, 64f / 1024, 64f / 1024);
	public Texture mainTexture => atlas;
}

public class UILabel : UIWidget {
	public string text = "";
}

public class UIPanel : MonoBehaviour {
	public Vector4 clipRange;
	public UIDrawCall.Clipping clipping;
}

public class UIDrawCall : MonoBehaviour {
	public enum Clipping { None, AlphaClip, SoftClip }
}

public class UIDraggableCamera : MonoBehaviour { }
public class UIDragCamera : MonoBehaviour { }
public class UIDragPanelContents : MonoBehaviour { }
public class SpringPanel : MonoBehaviour { }

// Runs its factor from 0 to 1 (or back) over duration seconds while enabled, then disables itself.
public abstract class UITweener : MonoBehaviour {
	public float duration = 1;
	float factor;
	bool forward = true;
	public void Reset() { factor = forward ? 0 : 1; Apply(factor); }
	public void Play(bool forward) { this.forward = forward; enabled = true; }
	void Update() {
		factor = Mathf.Clamp01(factor + (forward ? 1 : -1) * (duration > 0 ? Time.deltaTime / duration : 1));
		Apply(factor);
		if (factor == (forward ? 1 : 0)) enabled = false;
	}
	protected abstract void Apply(float factor);
}

public class TweenColor : UITweener {
	public Color from = Color.white, to = Color.white;
	protected override void Apply(float factor) { var w = GetComponent<UIWidget>(); if (w != null) w.color = Color.Lerp(from, to, factor); }
}

public class TweenScale : UITweener {
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override void Apply(float factor) => transform.localScale = Vector3.Lerp(from, to, factor);
}

public class TweenAlpha : UITweener {
	public float from = 1, to = 1;
	protected override void Apply(float factor) { var w = GetComponent<UIWidget>(); if (w != null) w.alpha = Mathf.Lerp(from, to, factor); }
}

public static class NGUITools {
	public static void Broadcast(string funcName) { foreach (var g in Active()) g.SendMessage(funcName); }
	public static void Broadcast(string funcName, object param) { foreach (var g in Active()) g.SendMessage(funcName, param); }
	static GameObject[] Active() => Host.all.Where(g => g.activeInHierarchy).ToArray();
}
