// Stand-in for Unity's legacy Animation and a minimal Animator (UnityEngine.dll): clip states whose time advances with the frames; nothing is posed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine {
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum AnimationBlendMode { Blend, Additive }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public class AnimationClip : Object {
		internal float len = 1;
		public float length { get => len; set => len = value; }
		public WrapMode wrapMode;
		public bool legacy = true;
		public Bounds localBounds;
	}
	public class AnimationState : TrackedReference {
		internal Animation owner; internal float fadeOut = -1, sampled = -1;
		public string name;
		public AnimationClip clip;
		public float time, speed = 1, weight;
		public float length => clip != null ? clip.length : 0;
		public float normalizedTime { get => length > 0 ? time / length : 0; set => time = value * length; }
		public WrapMode wrapMode;
		public int layer;
		public bool enabled;
		public AnimationBlendMode blendMode;
		internal WrapMode Wrap => wrapMode != WrapMode.Default ? wrapMode : owner != null && owner.wrapMode != WrapMode.Default ? owner.wrapMode : WrapMode.Once;
		internal void Advance(float dt) {
			if (!enabled) return;
			time += dt * speed;
			// Weight drops by 1 each second whatever the fade length, unlike Unity, where it
			// reaches 0 just as the fade ends.
			if (fadeOut >= 0) { fadeOut -= dt; weight = Mathf.Max(0, weight - dt); if (fadeOut < 0) { enabled = false; time = 0; fadeOut = -1; return; } }
			float l = length;
			switch (Wrap) {
				case WrapMode.Loop: if (l > 0) { time %= l; if (time < 0) time += l; } break;
				case WrapMode.PingPong: if (l > 0 && (time > l || time < 0)) { speed = -speed; time = Mathf.Clamp(time, 0, l); } break;
				case WrapMode.ClampForever: time = Mathf.Clamp(time, 0, l); break;
				default: if (time >= l || time < 0) { enabled = false; time = 0; } break;
			}
		}
	}
	public class Animation : Behaviour, IEnumerable {
		internal List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		public Bounds localBounds;
		bool woke;
		public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);
		public IEnumerator GetEnumerator() => states.ToList().GetEnumerator();
		public void AddClip(AnimationClip clip, string newName) {
			if (clip == null) { Debug.LogError("AddClip: clip is null"); return; }
			AnimationState s = this[newName];
			if (s == null) states.Add(s = new AnimationState { owner = this, name = newName });
			s.clip = clip; s.wrapMode = clip.wrapMode;
			if (this.clip == null) this.clip = clip;
		}
		/// <summary>
		/// firstFrame and lastFrame are ignored and the whole clip is added, unlike Unity, which
		/// adds only the part between them.
		/// </summary>
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) => AddClip(clip, newName);
		public void RemoveClip(string clipName) => states.RemoveAll(s => s.name == clipName);
		public void RemoveClip(AnimationClip clip) => states.RemoveAll(s => s.clip == clip);
		public bool isPlaying => states.Any(s => s.enabled);
		AnimationState Default() => clip == null ? null : states.FirstOrDefault(s => s.clip == clip) ?? Add(clip);
		AnimationState Add(AnimationClip c) { AddClip(c, c.name); return this[c.name]; }
		public bool Play() => Default() != null && Play(Default().name, PlayMode.StopSameLayer);
		public bool Play(PlayMode mode) => Default() != null && Play(Default().name, mode);
		public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
		// Play: the others of the layer stop; a state already playing goes on from where it is
		public bool Play(string animation, PlayMode mode) {
			AnimationState s = this[animation];
			if (s == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState o in states) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.enabled = false; o.time = 0; o.fadeOut = -1; }
			s.enabled = true; s.weight = 1; s.fadeOut = -1;
			return true;
		}
		public void CrossFade(string animation) => CrossFade(animation, 0.3f, PlayMode.StopSameLayer);
		public void CrossFade(string animation, float fadeLength) => CrossFade(animation, fadeLength, PlayMode.StopSameLayer);
		public void CrossFade(string animation, float fadeLength, PlayMode mode) {
			AnimationState s = this[animation];
			if (s == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return; }
			foreach (AnimationState o in states) if (o != s && o.enabled && (mode == PlayMode.StopAll || o.layer == s.layer)) o.fadeOut = fadeLength;
			// The new state's weight jumps to 1 at once here, unlike Unity, which fades it in over
			// fadeLength.
			s.enabled = true; s.fadeOut = -1; s.weight = 1;
		}
		/// <summary>
		/// targetWeight is set at once and fadeLength is ignored, unlike Unity, which fades the
		/// weight toward it over fadeLength.
		/// </summary>
		public void Blend(string animation, float targetWeight = 1, float fadeLength = 0.3f) { AnimationState s = this[animation]; if (s != null) { s.enabled = true; s.weight = targetWeight; } }
		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0; s.fadeOut = -1; } }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0; s.fadeOut = -1; } }
		public void Rewind() { foreach (AnimationState s in states) s.time = 0; }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0; }
		// Sample applies the states at their current time: here it records that time
		public void Sample() { foreach (AnimationState s in states) s.sampled = s.enabled ? s.time : -1; }
		internal override void OnCloned(Component source) {
			states = ((Animation)source).states.Select(s => new AnimationState { owner = this, name = s.name, clip = s.clip, time = s.time, speed = s.speed, weight = s.weight, wrapMode = s.wrapMode, layer = s.layer, enabled = s.enabled, blendMode = s.blendMode }).ToList();
			woke = false;
		}
		internal void Advance(float dt) {
			if (!woke) { woke = true; if (playAutomatically && clip != null && !isPlaying) Play(); }
			foreach (AnimationState s in states.ToArray()) s.Advance(dt);
		}
	}
	// Animator: only the state name that CrossFade/Play asked for; the transition lasts until the end of that frame
	public class Animator : Behaviour {
		public float speed = 1;
		internal string state = ""; internal int transitionFrame = -1; internal float stateTime;
		public void CrossFade(string stateName, float transitionDuration) => CrossFade(stateName, transitionDuration, -1);
		/// <summary>
		/// layer and transitionDuration have no effect here, unlike Unity, which blends into the
		/// state over that time on that layer.
		/// </summary>
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime = 0) { state = stateName; stateTime = normalizedTime; transitionFrame = Time.frameCount; }
		public void Play(string stateName, int layer = -1, float normalizedTime = 0) { state = stateName; stateTime = normalizedTime; transitionFrame = -1; }
		public bool IsInTransition(int layerIndex) => transitionFrame == Time.frameCount;
		internal void Advance() { if (isEnabled && go.activeInHierarchy) stateTime += Time.deltaTime * speed; }
	}
}
