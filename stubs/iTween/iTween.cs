// Stand-in for the iTween tween library: each tween is an iTween component on its target that
// advances linearly by Time.deltaTime each frame, calls its callbacks and then removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	float time = 1;
	float elapsed;
	bool paused;
	// A new move, rotation or punch drops the running one of its group on the same target.
	string group;
	Action onStart;
	Action onComplete;
	// Reads the start values when the tween starts, and gives the step for t from 0 to 1.
	Func<Action<float>> begin;
	Action<float> apply;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	// "from", "to", "onupdate" (Action<float>): the last update gets "to".
	public static void ValueTo(GameObject target, Hashtable args)
	{
		float from = Float(args, "from", 0), to = Float(args, "to", 0);
		var onUpdate = args["onupdate"] as Action<float>;
		Launch(target, args, null, () => t => { if (onUpdate != null) onUpdate(t < 1 ? from + (to - from) * t : to); });
	}

	// "x"/"y"/"z" (the given axes only) or "path" (Vector3[], visited in order); "islocal".
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Transform tr = target.transform;
		bool local = args["islocal"] != null && Convert.ToBoolean(args["islocal"]);
		var path = args["path"] as Vector3[];
		Launch(target, args, "move", () => {
			Vector3 start = local ? tr.localPosition : tr.position;
			var points = new Vector3[path != null ? path.Length + 1 : 2];
			points[0] = start;
			if (path != null) path.CopyTo(points, 1);
			else points[1] = Axes(args, start);
			return t => Place(tr, local, Along(points, t));
		});
	}

	// Jumps to the given "x"/"y"/"z", then moves back to where the target was.
	public static void MoveFrom(GameObject target, Hashtable args)
	{
		Transform tr = target.transform;
		Vector3 rest = tr.position, from = Axes(args, rest);
		tr.position = from;
		Launch(target, args, "move", () => t => tr.position = Along(new[] { from, rest }, t));
	}

	// Euler angles to reach.
	public static void RotateTo(GameObject target, Hashtable args)
	{
		Transform tr = target.transform;
		Launch(target, args, "rotate", () => {
			Vector3 start = tr.eulerAngles, end = Axes(args, start);
			return t => tr.eulerAngles = Along(new[] { start, end }, t);
		});
	}

	// Euler angles to add.
	public static void RotateAdd(GameObject target, Hashtable args)
	{
		Transform tr = target.transform;
		Launch(target, args, "rotate", () => {
			Vector3 start = tr.eulerAngles, end = start + Axes(args, Vector3.zero);
			return t => tr.eulerAngles = Along(new[] { start, end }, t);
		});
	}

	// The scale swings by amount three times, dies away and ends where it began.
	public static void PunchScale(GameObject target, Vector3 amount, float time)
	{
		Transform tr = target.transform;
		Launch(target, Hash("time", time), "punch", () => {
			Vector3 scale = tr.localScale;
			return t => tr.localScale = scale + amount * (Mathf.Abs(Mathf.Sin(t * Mathf.PI * 3)) * (1 - t));
		});
	}

	public static void Pause()
	{
		foreach (iTween tween in FindObjectsOfType(typeof(iTween))) tween.paused = true;
	}

	public static void Resume()
	{
		foreach (iTween tween in FindObjectsOfType(typeof(iTween))) tween.paused = false;
	}

	// Drops the target's tweens without their oncomplete.
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) tween.Drop();
	}

	static void Launch(GameObject target, Hashtable args, string group, Func<Action<float>> begin)
	{
		if (group != null)
		{
			foreach (iTween old in target.GetComponents<iTween>())
			{
				if (old.group == group) old.Drop();
			}
		}
		var tween = target.AddComponent<iTween>();
		tween.group = group;
		tween.begin = begin;
		tween.time = Float(args, "time", 1);
		tween.onStart = args["onstart"] as Action;
		tween.onComplete = args["oncomplete"] as Action;
	}

	void Update()
	{
		if (paused || begin == null) return;
		if (apply == null)
		{
			if (onStart != null) onStart();
			apply = begin();
		}
		elapsed += Time.deltaTime;
		float t = Mathf.Clamp01(elapsed / time);
		apply(t);
		if (t < 1) return;
		Drop();
		if (onComplete != null) onComplete();
	}

	void Drop()
	{
		begin = null;
		group = null;
		Destroy(this);
	}

	static float Float(Hashtable args, string key, float value)
	{
		return args[key] != null ? Convert.ToSingle(args[key]) : value;
	}

	static Vector3 Axes(Hashtable args, Vector3 v)
	{
		return new Vector3(Float(args, "x", v.x), Float(args, "y", v.y), Float(args, "z", v.z));
	}

	static void Place(Transform tr, bool local, Vector3 position)
	{
		if (local) tr.localPosition = position;
		else tr.position = position;
	}

	// The point at t of the way through the points, an equal share of the time for each leg.
	static Vector3 Along(Vector3[] points, float t)
	{
		if (t >= 1) return points[points.Length - 1];
		float leg = t * (points.Length - 1);
		int i = (int)leg;
		return points[i] + (points[i + 1] - points[i]) * (leg - i);
	}
}
