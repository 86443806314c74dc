// Stand-in for the Unity engine's audio (UnityEngine namespace, Unity 4 API): AudioClip, read from a WAV
// file, and AudioSource, whose time advances with the frame clock while it plays; nothing is heard.
using System;
using System.IO;

namespace UnityEngine {

	public class AudioClip : Object {
		float[] data = new float[0];
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return frequency == 0 ? 0f : (float)samples / frequency; } }
		/// <summary>Reads a PCM WAV file (8, 16 or 32 bit): its format and its samples.</summary>
		internal static AudioClip FromWav(string name, byte[] bytes) {
			AudioClip clip = new AudioClip();
			clip.name = name;
			int bits = 16, pos = 12;
			while (pos + 8 <= bytes.Length) {
				string id = System.Text.Encoding.ASCII.GetString(bytes, pos, 4);
				int size = BitConverter.ToInt32(bytes, pos + 4);
				int body = pos + 8;
				if (id == "fmt ") {
					clip.channels = BitConverter.ToInt16(bytes, body + 2);
					clip.frequency = BitConverter.ToInt32(bytes, body + 4);
					bits = BitConverter.ToInt16(bytes, body + 14);
				} else if (id == "data") {
					int bytesPer = bits / 8;
					size = Math.Min(size, bytes.Length - body);
					int count = size / bytesPer;
					clip.data = new float[count];
					for (int i = 0; i < count; i++) {
						int p = body + i * bytesPer;
						clip.data[i] = bits == 8 ? (bytes[p] - 128) / 128f : bits == 16 ? BitConverter.ToInt16(bytes, p) / 32768f : BitConverter.ToInt32(bytes, p) / 2147483648f;
					}
					clip.samples = clip.channels == 0 ? 0 : count / clip.channels;
				}
				pos = body + size + (size & 1);
			}
			return clip;
		}
		public bool GetData(float[] output, int offsetSamples) {
			int start = offsetSamples * channels;
			for (int i = 0; i < output.Length; i++) output[i] = start + i < data.Length ? data[start + i] : 0f;
			return true;
		}
	}

	public class AudioSource : Behaviour {
		AudioClip m_clip;
		bool playing;
		float m_time;
		public float volume = 1f;

		public AudioClip clip { get { return m_clip; } set { m_clip = value; m_time = 0f; } }
		public bool isPlaying { get { return playing; } }
		public float time {
			get { return m_time; }
			set { m_time = m_clip == null ? 0f : Mathf.Clamp(value, 0f, m_clip.length); }
		}

		public void Play() {
			if (m_clip == null) return;
			if (!playing) Console.WriteLine("[Audio] " + name + " plays " + m_clip.name + " from " + m_time.ToString("0.00") + " s");
			playing = true;
		}
		public void Pause() { playing = false; }
		public void Stop() {
			if (playing && m_clip != null) Console.WriteLine("[Audio] " + name + " stops " + m_clip.name);
			playing = false;
			m_time = 0f;
		}
		/// <summary>
		/// Only prints the clip's name, unlike Unity, where the clip is played once over whatever
		/// the source is already playing; here no time passes for it and nothing is heard.
		/// </summary>
		public void PlayOneShot(AudioClip c) {
			if (c != null) Console.WriteLine("[Audio] " + name + " plays one shot " + c.name);
		}

		/// <summary>
		/// Reaching the clip's end always stops the source and rewinds it to 0. Unity's AudioSource
		/// instead restarts the clip when its loop flag is set.
		/// </summary>
		internal void Advance(float dt) {
			if (!playing || m_clip == null) return;
			m_time += dt;
			if (m_time < m_clip.length) return;
			Console.WriteLine("[Audio] " + name + " reached the end of " + m_clip.name);
			playing = false;
			m_time = 0f;
		}
	}
}
