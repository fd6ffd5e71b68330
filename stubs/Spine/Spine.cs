// Stand-in for the Spine runtime (spine-csharp / spine-unity 2.x): animations play by track with frame time and raise
// their event keys; the skeleton data comes from what a host registers. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine
{
	public class Event
	{
		public readonly string Name;
		public readonly float Time;
		public Event(string name, float time) { Name = name; Time = time; }
		public override string ToString() { return Name; }
	}

	public abstract class Timeline { }

	public class EventTimeline : Timeline
	{
		public Event[] Events;
		public EventTimeline(params Event[] events) { Events = events; }
	}

	public class Animation
	{
		public string Name;
		public float Duration;
		public List<Timeline> Timelines = new List<Timeline>();

		/// <summary>An animation of the given length whose event keys are (name, time) pairs.</summary>
		public Animation(string name, float duration, params Event[] events)
		{
			Name = name;
			Duration = duration;
			Timelines.Add(new EventTimeline(events));
		}

		internal IEnumerable<Event> Events { get { return Timelines.OfType<EventTimeline>().SelectMany(t => t.Events); } }
	}

	public class SkeletonData
	{
		public List<Animation> Animations = new List<Animation>();
		public bool Blank;

		/// <summary>A named animation; blank data (no skeleton registered) has every animation, one second long, with no events.</summary>
		public Animation FindAnimation(string name)
		{
			var found = Animations.FirstOrDefault(a => a.Name == name);
			if (found == null && Blank) { found = new Animation(name, 1); Animations.Add(found); }
			return found;
		}
	}

	public class Skeleton
	{
		/// <summary>
		/// This stub's skeleton holds only a tint colour, while the Spine runtime's skeleton also
		/// holds bones, slots and attachments.
		/// </summary>
		public float r = 1, g = 1, b = 1, a = 1;
		public float A { get { return a; } set { a = value; } }
	}

	public class TrackEntry
	{
		public Animation Animation;
		public bool Loop;
		public float Time, Delay;
		internal TrackEntry Next;
	}

	public class AnimationState
	{
		public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
		public event EventDelegate Event;
		readonly SkeletonData data;
		readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

		public AnimationState(SkeletonData data) { this.data = data; }

		TrackEntry Entry(string name, bool loop, float delay)
		{
			var animation = data.FindAnimation(name);
			if (animation == null) throw new ArgumentException("Animation not found: " + name);
			return new TrackEntry { Animation = animation, Loop = loop, Delay = delay };
		}

		public TrackEntry GetCurrent(int track) { TrackEntry e; return tracks.TryGetValue(track, out e) ? e : null; }

		public TrackEntry SetAnimation(int track, string name, bool loop)
		{
			var e = Entry(name, loop, 0);
			tracks[track] = e;
			return e;
		}

		/// <summary>Queues an animation after the track's last one: a delay of 0 or less counts from that one's end.</summary>
		public TrackEntry AddAnimation(int track, string name, bool loop, float delay)
		{
			var e = Entry(name, loop, delay);
			var last = GetCurrent(track);
			if (last == null) { e.Time = -Math.Max(0, delay); tracks[track] = e; return e; }
			while (last.Next != null) last = last.Next;
			if (delay <= 0) e.Delay = last.Animation.Duration + delay;
			last.Next = e;
			return e;
		}

		public void ClearTracks() { tracks.Clear(); }

		internal void Update(float delta)
		{
			foreach (int track in tracks.Keys.ToList())
			{
				var e = GetCurrent(track);
				if (e == null) continue;
				float before = e.Time;
				e.Time += delta;
				if (e.Next != null && e.Time >= e.Next.Delay)
				{
					float rest = e.Time - e.Next.Delay;
					Fire(track, e, before, e.Next.Delay);
					if (GetCurrent(track) != e) continue;
					tracks[track] = e.Next;
					e.Next.Time = rest;
					Fire(track, e.Next, 0, rest);
					continue;
				}
				Fire(track, e, before, e.Time);
			}
		}

		/// <summary>Raises the event keys in (from, to]; a track that has just started also raises its keys at 0.</summary>
		void Fire(int track, TrackEntry e, float from, float to)
		{
			float d = e.Animation.Duration, lo = from <= 0 ? -1e-6f : from;
			var keys = e.Animation.Events.OrderBy(k => k.Time).ToList();
			if (keys.Count == 0 || to < 0) return;
			int cycles = e.Loop && d > 0 ? (int)Math.Floor(to / d) : 0;
			for (int cycle = e.Loop && d > 0 ? (int)Math.Max(0, Math.Floor(lo / d)) : 0; cycle <= cycles; cycle++)
				foreach (var k in keys)
				{
					float t = cycle * d + k.Time;
					if (t > lo && t <= to && (e.Loop || k.Time <= d) && !Raise(track, e, k)) return;
				}
		}

		bool Raise(int track, TrackEntry e, Event k)
		{
			var handler = Event;
			if (handler != null) handler(this, track, k);
			return GetCurrent(track) == e;
		}
	}
}

public class SkeletonDataAsset : UnityEngine.Object
{
	public Spine.SkeletonData skeletonData;
	/// <summary>
	/// The quiet flag is ignored, and the assigned data is returned as is, with nothing loaded from
	/// an asset file.
	/// </summary>
	public Spine.SkeletonData GetSkeletonData(bool quiet) { return skeletonData; }
}

public class SkeletonRenderer : MonoBehaviour
{
	public SkeletonDataAsset skeletonDataAsset;
	Spine.Skeleton skeletonInstance;
	public Spine.Skeleton skeleton { get { Initialize(); return skeletonInstance; } }

	protected Spine.SkeletonData Data
	{
		get
		{
			if (skeletonDataAsset == null) skeletonDataAsset = new SkeletonDataAsset { name = "blank", skeletonData = new Spine.SkeletonData { Blank = true } };
			return skeletonDataAsset.GetSkeletonData(false);
		}
	}

	protected virtual void Initialize() { if (skeletonInstance == null) skeletonInstance = new Spine.Skeleton(); }
	protected virtual void Awake() { Initialize(); }
}

public class SkeletonAnimation : SkeletonRenderer
{
	public float timeScale = 1;
	public string AnimationName;
	public bool loop;
	Spine.AnimationState stateInstance;
	public Spine.AnimationState state { get { Initialize(); return stateInstance; } }

	protected override void Initialize()
	{
		base.Initialize();
		if (stateInstance != null) return;
		stateInstance = new Spine.AnimationState(Data);
		if (!string.IsNullOrEmpty(AnimationName)) stateInstance.SetAnimation(0, AnimationName, loop);
	}

	/// <summary>
	/// Only the animation state advances here, so no pose changes, whereas spine-unity also applies
	/// the state to the skeleton on each update.
	/// </summary>
	void Update() { state.Update(Time.deltaTime * timeScale); }
}
