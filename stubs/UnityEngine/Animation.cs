// Stand-in for the Unity engine's legacy animation (UnityEngine namespace, Unity 4 API): Animation,
// AnimationState and AnimationClip. States keep their time, which advances with the frame clock while
// the animation plays; the clips' curves are not sampled (no renderer). With playAutomatically the
// default clip starts on the first frame its object is active, as when Unity loads the scene.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object {
		public float length = 1f;
		public WrapMode wrapMode;
	}

	public class AnimationState {
		public string name;
		public AnimationClip clip;
		public float time;
		public bool enabled;
		public WrapMode wrapMode;
		public float length { get { return clip == null ? 0f : clip.length; } }
	}

	public class Animation : Behaviour, IEnumerable {
		List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		bool autoStarted;

		public Animation() { Engine.Animate(this); }

		public void AddClip(AnimationClip c, string newName) {
			AnimationState s = this[newName];
			if (s == null) { s = new AnimationState(); s.name = newName; states.Add(s); }
			s.clip = c;
			if (clip == null) clip = c;
		}
		public AnimationState this[string n] {
			get { foreach (AnimationState s in states) if (s.name == n) return s; return null; }
		}
		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
		public bool isPlaying { get { foreach (AnimationState s in states) if (s.enabled) return true; return false; } }
		public bool IsPlaying(string n) { AnimationState s = this[n]; return s != null && s.enabled; }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string n) {
			AnimationState s = this[n];
			if (s == null) return false;
			foreach (AnimationState o in states) if (o != s) o.enabled = false;
			s.enabled = true;
			Engine.Animate(this);
			return true;
		}
		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; } }

		internal void Advance(float dt) {
			if (!autoStarted) {
				autoStarted = true;
				if (playAutomatically && enabled && clip != null) Play();
			}
			foreach (AnimationState s in states) {
				if (!s.enabled) continue;
				s.time += dt;
				WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : (wrapMode != WrapMode.Default ? wrapMode : (s.clip != null ? s.clip.wrapMode : WrapMode.Default));
				if (s.time < s.length) continue;
				if (w == WrapMode.Loop || w == WrapMode.PingPong) s.time = s.length > 0f ? s.time % s.length : 0f;
				else if (w == WrapMode.ClampForever) s.time = s.length;
				else { s.enabled = false; s.time = 0f; }
			}
		}
	}
}
