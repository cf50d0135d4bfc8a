// Stand-in for Unity's legacy animation: Animation, AnimationState, AnimationClip, AnimationEvent, Motion,
// TrackedReference, AnimationCurve, Keyframe and WrapMode. Nothing is posed; Animation only keeps time:
// its Update advances the playing state by Time.deltaTime * speed and, as the time passes each AnimationEvent of
// the clip, sends the event's functionName to the object's components (SendMessage). A Loop/PingPong clip wraps;
// ClampForever holds at the end; any other clip stops at its end and rewinds, as Unity's do.
// A clip name the component does not hold (the scene's clips are not available) gets a blank clip of that name,
// one second long. AnimationClip.length and wrapMode are settable so the start program can shape blank clips.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8,
	}

	public class Motion : Object
	{
	}

	public class AnimationEvent
	{
		public string functionName { get; set; } = "";
		public float time { get; set; }
	}

	public class AnimationClip : Motion
	{
		AnimationEvent[] clipEvents = new AnimationEvent[0];

		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }

		public AnimationEvent[] events
		{
			get { return (AnimationEvent[])clipEvents.Clone(); }
			set { clipEvents = value == null ? new AnimationEvent[0] : (AnimationEvent[])value.Clone(); }
		}

		public void AddEvent(AnimationEvent evt)
		{
			Array.Resize(ref clipEvents, clipEvents.Length + 1);
			clipEvents[clipEvents.Length - 1] = evt;
		}
	}

	public class TrackedReference
	{
		protected TrackedReference()
		{
		}
	}

	public class AnimationState : TrackedReference
	{
		internal bool playing;
		internal bool fresh;

		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		int playCount;

		public AnimationClip clip { get; set; }

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state = states.Find(s => s.name == name);
				if (state == null && name != null)
				{
					AddClip(new AnimationClip { name = name }, name);
					state = states[states.Count - 1];
				}
				return state;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null)
				return;
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = clip });
		}

		public void RemoveClip(AnimationClip clip)
		{
			states.RemoveAll(s => s.clip == clip);
		}

		public bool Play()
		{
			if (clip == null)
				return false;
			AnimationState state = states.Find(s => s.clip == clip);
			if (state == null)
			{
				AddClip(clip, clip.name);
				state = states[states.Count - 1];
			}
			return Play(state);
		}

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			return state != null && Play(state);
		}

		// Stops (and rewinds) the other states; a state already playing keeps its time.
		bool Play(AnimationState state)
		{
			foreach (AnimationState other in states)
				if (other != state && other.playing)
				{
					other.playing = false;
					other.time = 0f;
				}
			if (!state.playing)
			{
				state.playing = true;
				state.fresh = true;
			}
			playCount++;
			return true;
		}

		public IEnumerator GetEnumerator()
		{
			return states.ToArray().GetEnumerator();
		}

		void Update()
		{
			AnimationState state = states.Find(s => s.playing);
			if (state == null || state.clip == null)
				return;
			float length = state.length;
			float from = state.time;
			bool fromInclusive = state.fresh;
			state.fresh = false;
			float to = from + Time.deltaTime * state.speed;
			List<AnimationEvent> due = new List<AnimationEvent>();
			AnimationEvent[] events = state.clip.events;
			Array.Sort(events, (a, b) => a.time.CompareTo(b.time));
			WrapMode mode = state.clip.wrapMode;
			if (to < length)
			{
				Collect(events, from, to, fromInclusive, due);
				state.time = to;
			}
			else if ((mode == WrapMode.Loop || mode == WrapMode.PingPong) && length > 0f)
			{
				Collect(events, from, length, fromInclusive, due);
				to = (to - length) % length;
				Collect(events, 0f, to, true, due);
				state.time = to;
			}
			else
			{
				Collect(events, from, length, fromInclusive, due);
				if (mode == WrapMode.ClampForever)
					state.time = length;
				else
				{
					state.playing = false;
					state.time = 0f;
				}
			}
			int count = playCount;
			foreach (AnimationEvent evt in due)
			{
				if (count != playCount || destroyed || !gameObject.activeInHierarchy)
					break;
				gameObject.SendMessage(evt.functionName);
			}
		}

		static void Collect(AnimationEvent[] events, float from, float to, bool fromInclusive, List<AnimationEvent> due)
		{
			foreach (AnimationEvent evt in events)
				if ((evt.time > from || (fromInclusive && evt.time == from)) && evt.time <= to)
					due.Add(evt);
		}
	}

	public struct Keyframe
	{
		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	// Evaluate: cubic Hermite between keys using their tangents, clamped to the first and last key outside them.
	public class AnimationCurve
	{
		Keyframe[] curveKeys;

		public AnimationCurve(params Keyframe[] keys)
		{
			curveKeys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
			Array.Sort(curveKeys, (a, b) => a.time.CompareTo(b.time));
		}

		public Keyframe[] keys
		{
			get { return (Keyframe[])curveKeys.Clone(); }
			set
			{
				curveKeys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
				Array.Sort(curveKeys, (a, b) => a.time.CompareTo(b.time));
			}
		}

		public int length { get { return curveKeys.Length; } }
		public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

		public float Evaluate(float time)
		{
			if (curveKeys.Length == 0)
				return 0f;
			if (time <= curveKeys[0].time)
				return curveKeys[0].value;
			for (int i = 1; i < curveKeys.Length; i++)
			{
				Keyframe k0 = curveKeys[i - 1], k1 = curveKeys[i];
				if (time > k1.time)
					continue;
				float dt = k1.time - k0.time;
				if (dt <= 0f)
					return k1.value;
				float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
				return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent
					+ (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
			}
			return curveKeys[curveKeys.Length - 1].value;
		}
	}
}
