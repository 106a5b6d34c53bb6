// Stands in for iTween (the tweening library) and its iTweenPath component, including the game's
// own two additions to it, PointOnPathMELREMEX and PutOnPathMELREMEX.
// A small working replacement written from the game's calls: each tween is an iTween component
// on the tweened object, run by its Update through the frame loop with Time.deltaTime; its
// callbacks go out by SendMessage with their params.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutQuad }

	public enum LoopType { none, pingPong }

	enum Kind { Value, Move, Rotate, Color, PunchScale }

	Kind kind;
	Hashtable args;
	string tweenName;
	float duration;
	float delay;
	EaseType easeType = EaseType.easeOutQuad;
	LoopType loopType = LoopType.none;
	float elapsed;
	bool started;
	bool stopped;
	bool reverse;

	float valueFrom, valueTo;
	Vector3 vectorFrom, vectorTo;
	Color colorFrom, colorTo;
	Vector3[] path;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	// Sends each value from "from" to "to" to the "onupdate" method.
	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Value);
	}

	// Moves the object along "path".
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Move);
	}

	// Turns the object to the Euler angles "x", "y", "z" (the ones given).
	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Rotate);
	}

	// Fades the colour of the object's material to "color".
	public static void ColorTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Color);
	}

	// Shakes the scale by "x", "y", "z" and settles back on the scale it had.
	public static void PunchScale(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.PunchScale);
	}

	public static void PunchScale(GameObject target, Vector3 amount, float time)
	{
		PunchScale(target, Hash("amount", amount, "time", time));
	}

	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween tween in target.transform.GetComponents<iTween>())
		{
			if (tween.tweenName == name)
				tween.Stop();
		}
	}

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.tweenName = args["name"] as string;
		tween.duration = args.Contains("time") ? System.Convert.ToSingle(args["time"]) : 1f;
		tween.delay = args.Contains("delay") ? System.Convert.ToSingle(args["delay"]) : 0f;
		if (args.Contains("easetype")) tween.easeType = (EaseType)args["easetype"];
		if (args.Contains("looptype")) tween.loopType = (LoopType)args["looptype"];
	}

	void Stop()
	{
		stopped = true;
		enabled = false;
		Destroy(this);
	}

	void Update()
	{
		if (stopped)
			return;
		float dt = Time.deltaTime;
		if (delay > 0f)
		{
			delay -= dt;
			if (delay > 0f)
				return;
			dt = -delay;
			delay = 0f;
		}
		if (!started)
		{
			started = true;
			TakeStartValues();
			Callback("onstart");
		}

		elapsed += dt;
		float t = duration > 0f ? elapsed / duration : 1f;
		if (t < 1f)
		{
			Apply(Ease(reverse ? 1f - t : t));
			return;
		}

		if (loopType == LoopType.pingPong && duration > 0f)
		{
			while (elapsed >= duration)
			{
				elapsed -= duration;
				reverse = !reverse;
			}
			t = elapsed / duration;
			Apply(Ease(reverse ? 1f - t : t));
			return;
		}

		Apply(1f);
		stopped = true;
		Callback("oncomplete");
		Destroy(this);
	}

	// The starting values are read when the tween starts (after its delay).
	void TakeStartValues()
	{
		switch (kind)
		{
			case Kind.Value:
				valueFrom = System.Convert.ToSingle(args["from"]);
				valueTo = System.Convert.ToSingle(args["to"]);
				break;
			case Kind.Move:
				path = (Vector3[])args["path"];
				break;
			case Kind.Rotate:
				vectorFrom = transform.eulerAngles;
				vectorTo = new Vector3(Part("x", vectorFrom.x), Part("y", vectorFrom.y), Part("z", vectorFrom.z));
				break;
			case Kind.Color:
				Renderer r = gameObject.renderer;
				colorTo = (Color)args["color"];
				colorFrom = r != null ? r.material.color : colorTo;
				break;
			case Kind.PunchScale:
				vectorFrom = transform.localScale;
				// A punch still running on the object is ended; its resting scale is the one kept.
				foreach (iTween other in transform.GetComponents<iTween>())
				{
					if (other != this && other.kind == Kind.PunchScale && other.started && !other.stopped)
					{
						vectorFrom = other.vectorFrom;
						other.Stop();
					}
				}
				vectorTo = args.Contains("amount") ? (Vector3)args["amount"]
					: new Vector3(Part("x", 0f), Part("y", 0f), Part("z", 0f));
				break;
		}
	}

	float Part(string key, float otherwise)
	{
		return args.Contains(key) ? System.Convert.ToSingle(args[key]) : otherwise;
	}

	float Ease(float t)
	{
		if (easeType == EaseType.linear)
			return t;
		return t * (2f - t);
	}

	// f runs from 0 (start) to 1 (end); 1 always lands exactly on the end value.
	void Apply(float f)
	{
		switch (kind)
		{
			case Kind.Value:
				float v = f >= 1f ? valueTo : valueFrom + (valueTo - valueFrom) * f;
				Callback("onupdate", v);
				break;
			case Kind.Move:
				if (path != null && path.Length > 0)
					transform.position = PointOnPath(path, f);
				break;
			case Kind.Rotate:
				Vector3 e = f >= 1f ? vectorTo : vectorFrom + (vectorTo - vectorFrom) * f;
				transform.rotation = Quaternion.Euler(e.x, e.y, e.z);
				break;
			case Kind.Color:
				Renderer r = gameObject.renderer;
				if (r == null) break;
				r.material.color = f >= 1f ? colorTo : new Color(colorFrom.r + (colorTo.r - colorFrom.r) * f,
					colorFrom.g + (colorTo.g - colorFrom.g) * f, colorFrom.b + (colorTo.b - colorFrom.b) * f,
					colorFrom.a + (colorTo.a - colorFrom.a) * f);
				break;
			case Kind.PunchScale:
				// Two swings, out first, that die away to nothing at the end (the curve is not eased).
				float t = f >= 1f ? 1f : elapsed / duration;
				float swing = (float)System.Math.Sin(t * System.Math.PI * 4.0) * (1f - t) * (1f - t) * (1f - t);
				transform.localScale = vectorFrom + vectorTo * swing;
				break;
		}
	}

	void Callback(string key)
	{
		if (!args.Contains(key))
			return;
		string param = key + "params";
		if (args.Contains(param))
			Callback(key, args[param]);
		else
			Target(key).SendMessage((string)args[key]);
	}

	void Callback(string key, object value)
	{
		if (!args.Contains(key))
			return;
		GameObject target = Target(key);
		string method = (string)args[key];
		target.SendMessage(method, ToParameterType(target, method, value));
	}

	GameObject Target(string key)
	{
		GameObject target = args[key + "target"] as GameObject;
		return target != null ? target : gameObject;
	}

	// A number goes out as the type the receiving method takes (the game counts cash in ints).
	static object ToParameterType(GameObject target, string method, object value)
	{
		if (!(value is System.IConvertible))
			return value;
		System.Type number = null;
		foreach (MonoBehaviour b in target.transform.GetComponents<MonoBehaviour>())
		{
			foreach (MethodInfo m in b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (m.Name != method)
					continue;
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length != 1)
					continue;
				if (ps[0].ParameterType.IsInstanceOfType(value))
					return value;
				if (ps[0].ParameterType.IsPrimitive && number == null)
					number = ps[0].ParameterType;
			}
		}
		return number != null ? System.Convert.ChangeType(value, number) : value;
	}

	// A point on the smooth (Catmull-Rom) curve through the points, by fraction 0..1 where each
	// stretch between two points counts the same; the curve's ends are shaped by control points
	// mirrored beyond the first and last point.
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		int n = path.Length;
		if (n == 1)
			return path[0];
		int sections = n - 1;
		float s = percent * sections;
		int i = (int)System.Math.Floor(s);
		if (i < 0) i = 0;
		if (i > sections - 1) i = sections - 1;
		float u = s - i;
		Vector3 p0 = i > 0 ? path[i - 1] : path[0] + (path[0] - path[1]);
		Vector3 p3 = i + 2 < n ? path[i + 2] : path[n - 1] + (path[n - 1] - path[n - 2]);
		return CatmullRom(p0, path[i], path[i + 1], p3, u);
	}

	public static void PutOnPath(GameObject target, Vector3[] path, float percent)
	{
		target.transform.position = PointOnPath(path, percent);
	}

	// The game's addition: the path is a closed lap (the last point joins back to the first,
	// smoothly) and percent is the fraction of the lap's length, wrapped into 0..1, so 1 and 0
	// are the same point and 1.05 is 0.05. Equal steps of percent are equal distances along the
	// track, which the rabbits rely on when they sample the lap into trackPartition points and
	// count progress in samples.
	public static Vector3 PointOnPathMELREMEX(Vector3[] path, float percent)
	{
		int n = path.Length;
		// A lap whose last point repeats the first is already closed.
		if (n > 2 && (path[n - 1] - path[0]).sqrMagnitude < 1e-8f)
			n--;
		if (n == 1)
			return path[0];

		float[] lengths = LapLengths(path, n);
		float total = lengths[lengths.Length - 1];

		float wrapped = percent - (float)System.Math.Floor(percent);
		float distance = wrapped * total;
		float before = 0f;
		for (int j = 0; j < lengths.Length; j++)
		{
			if (lengths[j] >= distance && lengths[j] > before)
			{
				float within = (distance - before) / (lengths[j] - before);
				return LoopPoint(path, n, j / LengthSteps, ((j % LengthSteps) + within) / LengthSteps);
			}
			before = lengths[j];
		}
		return path[0];
	}

	public static void PutOnPathMELREMEX(GameObject target, Vector3[] path, float percent)
	{
		target.transform.position = PointOnPathMELREMEX(path, percent);
	}

	// Each stretch of a lap is measured in this many straight pieces.
	const int LengthSteps = 32;

	static Vector3[] lapSource;
	static Vector3[] lapCopy;
	static float[] lapLengths;

	// The distance along the lap of the first n points at the end of each piece. The last lap
	// measured is kept while the same array comes back unchanged (the rabbits ask several times a
	// frame about their sampled lap).
	static float[] LapLengths(Vector3[] path, int n)
	{
		if (ReferenceEquals(path, lapSource) && lapLengths.Length == n * LengthSteps && Same(path, lapCopy))
			return lapLengths;

		float[] lengths = new float[n * LengthSteps];
		float total = 0f;
		for (int i = 0; i < n; i++)
		{
			Vector3 last = path[i];
			for (int k = 1; k <= LengthSteps; k++)
			{
				Vector3 next = LoopPoint(path, n, i, (float)k / LengthSteps);
				total += Mathf.Sqrt((next - last).sqrMagnitude);
				lengths[i * LengthSteps + k - 1] = total;
				last = next;
			}
		}
		lapSource = path;
		lapCopy = (Vector3[])path.Clone();
		lapLengths = lengths;
		return lengths;
	}

	static bool Same(Vector3[] a, Vector3[] b)
	{
		if (a.Length != b.Length)
			return false;
		for (int i = 0; i < a.Length; i++)
		{
			if (a[i].x != b[i].x || a[i].y != b[i].y || a[i].z != b[i].z)
				return false;
		}
		return true;
	}

	// The point at u (0..1) of stretch i of the closed lap of the first n points.
	static Vector3 LoopPoint(Vector3[] path, int n, int i, float u)
	{
		return CatmullRom(path[(i - 1 + n) % n], path[i % n], path[(i + 1) % n], path[(i + 2) % n], u);
	}

	static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float u)
	{
		float u2 = u * u;
		float u3 = u2 * u;
		return (p1 * 2f + (p2 - p0) * u + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * u2 + (p3 - p0 + (p1 - p2) * 3f) * u3) * 0.5f;
	}
}

// A named path of points placed in the scene.
public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	// The points of the live path with this name, or null when there is none.
	public static Vector3[] GetPath(string requestedName)
	{
		foreach (Object o in FindObjectsOfType(typeof(iTweenPath)))
		{
			iTweenPath p = (iTweenPath)o;
			if (p.pathName == requestedName)
				return p.nodes.ToArray();
		}
		return null;
	}
}
