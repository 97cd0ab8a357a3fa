// Stand-in for the iTween tween library: each tween is an iTween component on its target that
// advances linearly by Time.deltaTime each frame, calls its callbacks and then removes itself.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One running tween. The static calls add one to the target; several may run on one target.
/// A new move (MoveTo, MoveFrom), rotation (RotateTo, RotateAdd) or PunchScale replaces a running
/// tween of the same group on that target (the old one is dropped without its oncomplete), so two
/// tweens never fight over the same transform value; ValueTo tweens never replace each other.
/// All state is private and not serialized, so a copy made by Instantiate gets no tween and its
/// component removes itself.
/// </summary>
public class iTween : MonoBehaviour
{
	enum Kind { None, Value, MoveTo, MovePath, RotateTo, RotateAdd, PunchScale }

	enum Group { None, Move, Rotate, Scale }

	// How many bounces PunchScale makes while it dies away.
	const float PunchBounces = 3f;

	Kind kind = Kind.None;
	float duration = 1f;
	float elapsed;
	bool started;
	bool paused;
	bool finished;

	Action onStart;
	Action<float> onUpdate;
	Action onComplete;

	// ValueTo
	float fromValue;
	float toValue;

	// MoveTo / MoveFrom / RotateTo / RotateAdd: which axes are driven, start and end (or amount).
	bool isLocal;
	bool hasX, hasY, hasZ;
	bool startGiven;
	Vector3 startVec;
	Vector3 endVec;

	// MoveTo with "path": the points after the start, and the polyline's length up to each one.
	Vector3[] path;
	float[] lengthTo;

	// PunchScale
	Vector3 baseScale;
	Vector3 punchAmount;

	/// <summary>Builds the argument table from key, value pairs (keys ignore case).</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		if (args == null)
			return table;
		if (args.Length % 2 != 0)
			throw new ArgumentException("iTween.Hash needs key, value pairs; got an odd number of arguments");
		for (int i = 0; i < args.Length; i += 2)
		{
			string key = args[i] as string;
			if (key == null)
				throw new ArgumentException("iTween.Hash: key " + (i / 2) + " is not a string");
			table[key] = args[i + 1];
		}
		return table;
	}

	/// <summary>Tweens a number from "from" to "to", passing it to "onupdate" each frame.</summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, Kind.Value, args);
		if (tween == null)
			return;
		tween.fromValue = ArgFloat(args, "from", 0f);
		tween.toValue = ArgFloat(args, "to", 0f);
	}

	/// <summary>Moves to "x"/"y"/"z" (only the given axes), or along "path"; "islocal" uses localPosition.</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		if (target == null)
		{
			Debug.LogWarning("iTween.MoveTo: no target");
			return;
		}
		DropGroup(target, Group.Move);
		object pathArg = Arg(args, "path");
		if (pathArg != null)
		{
			Vector3[] points = pathArg as Vector3[];
			if (points == null || points.Length == 0)
			{
				Debug.LogWarning("iTween.MoveTo: \"path\" must be a non-empty Vector3[]");
				return;
			}
			iTween pathTween = Launch(target, Kind.MovePath, args);
			pathTween.isLocal = ArgBool(args, "islocal");
			pathTween.path = (Vector3[])points.Clone();
			return;
		}
		iTween tween = Launch(target, Kind.MoveTo, args);
		tween.isLocal = ArgBool(args, "islocal");
		tween.ReadAxes(args, ref tween.endVec);
	}

	/// <summary>Jumps to the given "x"/"y"/"z" at once, then moves back to where the object was.</summary>
	public static void MoveFrom(GameObject target, Hashtable args)
	{
		if (target == null)
		{
			Debug.LogWarning("iTween.MoveFrom: no target");
			return;
		}
		iTween dropped = DropGroup(target, Group.Move);
		bool local = ArgBool(args, "islocal");
		Vector3 rest = local ? target.transform.localPosition : target.transform.position;
		// If a move was cut short, come back to where that move would have left the object.
		if (dropped != null && dropped.isLocal == local)
			rest = dropped.RestingPoint(rest);

		iTween tween = Launch(target, Kind.MoveTo, args);
		tween.isLocal = local;
		Vector3 from = rest;
		tween.ReadAxes(args, ref from);
		tween.startVec = from;
		tween.endVec = rest;
		tween.startGiven = true;
		tween.SetPosition(from);
	}

	/// <summary>Rotates to the Euler angles "x"/"y"/"z" (only the given axes).</summary>
	public static void RotateTo(GameObject target, Hashtable args)
	{
		if (target == null)
		{
			Debug.LogWarning("iTween.RotateTo: no target");
			return;
		}
		DropGroup(target, Group.Rotate);
		iTween tween = Launch(target, Kind.RotateTo, args);
		tween.ReadAxes(args, ref tween.endVec);
	}

	/// <summary>Adds the Euler angles "x"/"y"/"z" over the time.</summary>
	public static void RotateAdd(GameObject target, Hashtable args)
	{
		if (target == null)
		{
			Debug.LogWarning("iTween.RotateAdd: no target");
			return;
		}
		DropGroup(target, Group.Rotate);
		iTween tween = Launch(target, Kind.RotateAdd, args);
		Vector3 amount = Vector3.zero;
		tween.ReadAxes(args, ref amount);
		tween.endVec = amount;
	}

	/// <summary>Makes localScale bounce by amount, dying away and ending where it began.</summary>
	public static void PunchScale(GameObject target, Vector3 amount, float time)
	{
		if (target == null)
		{
			Debug.LogWarning("iTween.PunchScale: no target");
			return;
		}
		iTween dropped = DropGroup(target, Group.Scale);
		Vector3 scale = target.transform.localScale;
		// A punch cut short by a new one must not leave its swing in the scale.
		if (dropped != null && dropped.kind == Kind.PunchScale)
		{
			scale = dropped.baseScale;
			target.transform.localScale = scale;
		}
		iTween tween = Launch(target, Kind.PunchScale, null);
		tween.duration = time;
		tween.baseScale = scale;
		tween.punchAmount = amount;
	}

	/// <summary>Pauses every running tween; a paused tween does not advance.</summary>
	public static void Pause()
	{
		foreach (iTween tween in AllTweens())
			tween.paused = true;
	}

	/// <summary>Lets every paused tween go on.</summary>
	public static void Resume()
	{
		foreach (iTween tween in AllTweens())
			tween.paused = false;
	}

	/// <summary>Drops the target's tweens at once, without calling their oncomplete.</summary>
	public static void Stop(GameObject target)
	{
		if (target == null)
			return;
		foreach (iTween tween in target.GetComponents<iTween>())
			tween.Drop();
	}

	void Update()
	{
		if (finished || paused)
			return;
		if (kind == Kind.None)
		{
			// A copy made by Instantiate, or a component added by hand: nothing to run.
			Drop();
			return;
		}
		if (!started)
		{
			Begin();
			if (finished)
				return;
		}
		elapsed += Time.deltaTime;
		float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		Apply(t);
		if (finished)
			return;
		if (t >= 1f)
		{
			finished = true;
			Destroy(this);
			if (onComplete != null)
				onComplete();
		}
	}

	void Begin()
	{
		started = true;
		if (onStart != null)
		{
			onStart();
			if (finished)
				return;
		}
		switch (kind)
		{
			case Kind.MoveTo:
				if (!startGiven)
					startVec = GetPosition();
				break;
			case Kind.MovePath:
				startVec = GetPosition();
				BuildPathLengths();
				break;
			case Kind.RotateTo:
			case Kind.RotateAdd:
				startVec = transform.eulerAngles;
				break;
		}
	}

	void Apply(float t)
	{
		switch (kind)
		{
			case Kind.Value:
				float value = Step(fromValue, toValue, t);
				if (onUpdate != null)
					onUpdate(value);
				break;
			case Kind.MoveTo:
				Vector3 pos = GetPosition();
				if (hasX) pos.x = Step(startVec.x, endVec.x, t);
				if (hasY) pos.y = Step(startVec.y, endVec.y, t);
				if (hasZ) pos.z = Step(startVec.z, endVec.z, t);
				SetPosition(pos);
				break;
			case Kind.MovePath:
				SetPosition(PathPoint(t));
				break;
			case Kind.RotateTo:
				Vector3 angles = startVec;
				if (hasX) angles.x = Step(startVec.x, endVec.x, t);
				if (hasY) angles.y = Step(startVec.y, endVec.y, t);
				if (hasZ) angles.z = Step(startVec.z, endVec.z, t);
				transform.eulerAngles = angles;
				break;
			case Kind.RotateAdd:
				transform.eulerAngles = new Vector3(
					Step(startVec.x, startVec.x + endVec.x, t),
					Step(startVec.y, startVec.y + endVec.y, t),
					Step(startVec.z, startVec.z + endVec.z, t));
				break;
			case Kind.PunchScale:
				if (t >= 1f)
				{
					transform.localScale = baseScale;
				}
				else
				{
					float swing = Mathf.Abs(Mathf.Sin(t * (float)Math.PI * PunchBounces)) * (1f - t);
					transform.localScale = baseScale + punchAmount * swing;
				}
				break;
		}
	}

	// Linear step that gives exactly b at the end.
	static float Step(float a, float b, float t)
	{
		return t >= 1f ? b : a + (b - a) * t;
	}

	Vector3 GetPosition()
	{
		return isLocal ? transform.localPosition : transform.position;
	}

	void SetPosition(Vector3 pos)
	{
		if (isLocal)
			transform.localPosition = pos;
		else
			transform.position = pos;
	}

	// Where this move leaves the object, seen from the given current position.
	Vector3 RestingPoint(Vector3 current)
	{
		if (kind == Kind.MovePath)
			return path[path.Length - 1];
		if (kind != Kind.MoveTo)
			return current;
		if (hasX) current.x = endVec.x;
		if (hasY) current.y = endVec.y;
		if (hasZ) current.z = endVec.z;
		return current;
	}

	void BuildPathLengths()
	{
		lengthTo = new float[path.Length];
		Vector3 previous = startVec;
		float total = 0f;
		for (int i = 0; i < path.Length; i++)
		{
			total += Distance(previous, path[i]);
			lengthTo[i] = total;
			previous = path[i];
		}
	}

	// The point a fraction t along the polyline start, path[0], path[1]...; at an even pace, or
	// an equal share of the time per point when the points do not move.
	Vector3 PathPoint(float t)
	{
		if (t >= 1f)
			return path[path.Length - 1];
		float total = lengthTo[path.Length - 1];
		if (total <= 0f)
		{
			int leg = Mathf.Min((int)(t * path.Length), path.Length - 1);
			return path[leg];
		}
		float along = total * t;
		Vector3 previous = startVec;
		float before = 0f;
		for (int i = 0; i < path.Length; i++)
		{
			if (along <= lengthTo[i])
			{
				float legLength = lengthTo[i] - before;
				float f = legLength > 0f ? (along - before) / legLength : 1f;
				return previous + (path[i] - previous) * f;
			}
			before = lengthTo[i];
			previous = path[i];
		}
		return path[path.Length - 1];
	}

	static float Distance(Vector3 a, Vector3 b)
	{
		float dx = b.x - a.x, dy = b.y - a.y, dz = b.z - a.z;
		return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
	}

	void ReadAxes(Hashtable args, ref Vector3 values)
	{
		object x = Arg(args, "x"), y = Arg(args, "y"), z = Arg(args, "z");
		hasX = x != null;
		hasY = y != null;
		hasZ = z != null;
		if (hasX) values.x = Convert.ToSingle(x);
		if (hasY) values.y = Convert.ToSingle(y);
		if (hasZ) values.z = Convert.ToSingle(z);
	}

	void Drop()
	{
		if (finished)
			return;
		finished = true;
		Destroy(this);
	}

	static Group GroupOf(Kind kind)
	{
		switch (kind)
		{
			case Kind.MoveTo:
			case Kind.MovePath:
				return Group.Move;
			case Kind.RotateTo:
			case Kind.RotateAdd:
				return Group.Rotate;
			case Kind.PunchScale:
				return Group.Scale;
			default:
				return Group.None;
		}
	}

	// Drops the target's live tweens of the group; gives the last one dropped, or null.
	static iTween DropGroup(GameObject target, Group group)
	{
		iTween dropped = null;
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			if (tween.finished || GroupOf(tween.kind) != group)
				continue;
			tween.Drop();
			dropped = tween;
		}
		return dropped;
	}

	static iTween Launch(GameObject target, Kind kind, Hashtable args)
	{
		if (target == null)
		{
			Debug.LogWarning("iTween: no target for " + kind);
			return null;
		}
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.duration = ArgFloat(args, "time", 1f);
		tween.onStart = ArgCallback<Action>(args, "onstart");
		tween.onUpdate = ArgCallback<Action<float>>(args, "onupdate");
		tween.onComplete = ArgCallback<Action>(args, "oncomplete");
		return tween;
	}

	static List<iTween> AllTweens()
	{
		List<iTween> tweens = new List<iTween>();
		foreach (UnityEngine.Object found in FindObjectsOfType(typeof(iTween)))
		{
			iTween tween = found as iTween;
			if (tween != null && !tween.finished)
				tweens.Add(tween);
		}
		return tweens;
	}

	static object Arg(Hashtable args, string key)
	{
		if (args == null || !args.ContainsKey(key))
			return null;
		return args[key];
	}

	static float ArgFloat(Hashtable args, string key, float fallback)
	{
		object value = Arg(args, key);
		return value == null ? fallback : Convert.ToSingle(value);
	}

	static bool ArgBool(Hashtable args, string key)
	{
		object value = Arg(args, key);
		return value != null && Convert.ToBoolean(value);
	}

	static T ArgCallback<T>(Hashtable args, string key) where T : class
	{
		object value = Arg(args, key);
		if (value == null)
			return null;
		T callback = value as T;
		if (callback == null)
			Debug.LogWarning("iTween: \"" + key + "\" must be a " + typeof(T).Name + ", not " + value.GetType().Name);
		return callback;
	}
}
