// Stand-in for the Unity 3 engine's audio (AudioClip, AudioSource, AudioListener), animation
// (Animation, AnimationState, WrapMode) and legacy particles (ParticleEmitter, Particle). No sound or
// picture is made: each keeps the state that the scripts read (playing, clip time, particle energy).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		[NonSerialized] float clipLength;
		/// <summary>Host-facing: a blank placeholder clip of the given length in seconds.</summary>
		public AudioClip(string name, float length) { this.name = name; clipLength = length; }
		public float length { get { return clipLength; } }
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake;
		[NonSerialized] bool playing, paused;
		[NonSerialized] public float time;

		public bool isPlaying { get { return playing && !paused; } }
		public void Play()
		{
			if (!paused) time = 0f;
			paused = false;
			playing = clip != null;
		}
		public void Pause() { paused = playing; }
		public void Stop() { playing = paused = false; time = 0f; }

		/// <summary>Audio runs on real time, whatever Time.timeScale is, and stands while the listener is paused.</summary>
		internal static void Advance(float dt)
		{
			if (AudioListener.pause) return;
			foreach (AudioSource s in EngineHost.LiveComponents<AudioSource>())
			{
				if (!s.isPlaying) continue;
				s.time += dt;
				if (s.time < s.clip.length) continue;
				if (s.loop) s.time = s.clip.length > 0f ? s.time % s.clip.length : 0f;
				else s.Stop();
			}
		}
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationState
	{
		readonly Animation owner;
		readonly int index;
		internal AnimationState(Animation owner, int index) { this.owner = owner; this.index = index; }
		public string name { get { return owner.clipNames[index]; } }
		public float speed { get { return owner.speeds[index]; } set { owner.speeds[index] = value; } }
		public WrapMode wrapMode { get { return owner.wrapModes[index]; } set { owner.wrapModes[index] = value; } }
	}

	public class Animation : Behaviour
	{
		// Kept in arrays so that Instantiate gives each copy its own states.
		internal string[] clipNames = new string[0];
		internal float[] speeds = new float[0];
		internal WrapMode[] wrapModes = new WrapMode[0];
		string playing;

		/// <summary>Host-facing: adds a named clip (no key frames: only its state is kept).</summary>
		public void AddClip(string clipName)
		{
			int n = clipNames.Length;
			Array.Resize(ref clipNames, n + 1); Array.Resize(ref speeds, n + 1); Array.Resize(ref wrapModes, n + 1);
			clipNames[n] = clipName; speeds[n] = 1f;
		}
		public AnimationState this[string clipName]
		{
			get
			{
				int i = Array.IndexOf(clipNames, clipName);
				return i < 0 ? null : new AnimationState(this, i);
			}
		}
		public bool IsPlaying(string clipName) { return playing == clipName; }
		public void CrossFade(string clipName) { CrossFade(clipName, 0.3f); }
		public void CrossFade(string clipName, float fadeLength)
		{
			if (Array.IndexOf(clipNames, clipName) >= 0) playing = clipName;
		}
	}

	public struct Particle
	{
		public Vector3 position;
		public Vector3 velocity;
		public float energy;
		public float startEnergy;
		public float size;
		public Color color;
	}

	public class ParticleEmitter : Behaviour
	{
		public float minEnergy = 1f, maxEnergy = 1f;
		public float minEmission = 10f, maxEmission = 10f;
		public bool emit = true;
		/// <summary>Half-size of the box around the emitter in which particles are born.</summary>
		public Vector3 ellipsoid;
		public Vector3 localVelocity;
		[NonSerialized] List<Particle> live = new List<Particle>();
		[NonSerialized] float pending;

		public Particle[] particles { get { return live.ToArray(); } set { live = new List<Particle>(value); } }
		public int particleCount { get { return live.Count; } }

		/// <summary>Particles move and lose energy with scaled time, and are born while the emitter emits.</summary>
		internal static void Advance(float dt)
		{
			foreach (ParticleEmitter e in EngineHost.LiveComponents<ParticleEmitter>())
			{
				List<Particle> kept = new List<Particle>();
				foreach (Particle p in e.live)
				{
					Particle q = p;
					q.energy -= dt;
					q.position = q.position + q.velocity * dt;
					if (q.energy > 0f) kept.Add(q);
				}
				e.live = kept;
				if (!e.emit || dt <= 0f) continue;
				e.pending += Random.Range(e.minEmission, e.maxEmission) * dt;
				for (; e.pending >= 1f; e.pending -= 1f)
				{
					Vector3 c = e.transform.position, r = e.ellipsoid;
					float energy = Random.Range(e.minEnergy, e.maxEnergy);
					e.live.Add(new Particle
					{
						position = new Vector3(c.x + Random.Range(-r.x, r.x), c.y + Random.Range(-r.y, r.y), c.z + Random.Range(-r.z, r.z)),
						velocity = e.localVelocity, energy = energy, startEnergy = energy, size = 1f, color = Color.white
					});
				}
			}
		}
	}
}
