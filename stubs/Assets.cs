// Stand-in for Unity's assets and their loading: Resources, PlayerPrefs, text, textures (with a real PNG coder),
// materials, renderers, audio (playing state over the clip's length, printed), particles, WWW and Profiler.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine {

	public static class Resources {
		static Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		// A file of that name (any extension) under Resources/, else an asset the host registered, else null.
		public static Object Load(string path) {
			Object o;
			if (loaded.TryGetValue(path, out o)) return o;
			string dir = Path.Combine(folder, Path.GetDirectoryName(path) ?? string.Empty);
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if (file == null) {
				Engine.assets.TryGetValue(path, out o);
				return o;
			}
			byte[] data = File.ReadAllBytes(file);
			switch (Path.GetExtension(file).ToLowerInvariant()) {
				case ".png": Texture2D t = new Texture2D(2, 2); t.LoadImage(data); o = t; break;
				case ".wav": o = new AudioClip(data); break;
				default: o = new TextAsset(Encoding.UTF8.GetString(data)); break;
			}
			o.name = Path.GetFileName(path);
			loaded[path] = o;
			return o;
		}

		/// <summary>
		/// Does nothing in this stub; Unity frees assets that nothing uses any more.
		/// </summary>
		public static void UnloadUnusedAssets() {}
	}

	public static class PlayerPrefs {
		static Dictionary<string, string> prefs;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		static Dictionary<string, string> Prefs {
			get {
				if (prefs == null) {
					prefs = new Dictionary<string, string>();
					if (File.Exists(FilePath)) {
						foreach (string line in File.ReadAllLines(FilePath)) {
							string[] kv = line.Split('\t');
							if (kv.Length == 2) prefs[Uri.UnescapeDataString(kv[0])] = Uri.UnescapeDataString(kv[1]);
						}
					}
				}
				return prefs;
			}
		}
		internal static void Reload() { prefs = null; }

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int def) { string v; return Prefs.TryGetValue(key, out v) && int.TryParse(v, out int i) ? i : def; }
		public static void SetInt(string key, int value) { Prefs[key] = value.ToString(); }
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string def) { string v; return Prefs.TryGetValue(key, out v) ? v : def; }
		public static void SetString(string key, string value) { Prefs[key] = value; }
		public static void DeleteAll() { Prefs.Clear(); }
		public static void Save() {
			File.WriteAllLines(FilePath, Prefs.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
		}
	}

	public class TextAsset : Object {
		public readonly string text;
		public TextAsset(string text) { this.text = text; }
	}

	public class Texture : Object {
		public int width, height;
	}

	public class Sprite : Object {}

	public class Texture2D : Texture {
		Color[] pixels;
		static Texture2D white;

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}
		public static Texture2D whiteTexture {
			get {
				if (white == null) { white = new Texture2D(4, 4); for (int i = 0; i < 16; i++) white.pixels[i] = Color.white; }
				return white;
			}
		}
		internal override void Copied() { pixels = (Color[])pixels.Clone(); }

		/// <summary>
		/// Out-of-range coordinates are always clamped in this stub; Unity clamps or repeats them
		/// according to the texture's wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		public void SetPixel(int x, int y, Color c) { if (0 <= x && x < width && 0 <= y && y < height) pixels[y * width + x] = c; }
		/// <summary>
		/// Empty in this stub, since pixels live only in the array; Unity uploads the changes to
		/// the graphics card here.
		/// </summary>
		public void Apply() {}

		// The screen is blank: what it reads is the clear colour. It is drawn only at the end of a frame.
		public void ReadPixels(Rect source, int destX, int destY) {
			if (!Engine.endOfFrame) Debug.LogError("ReadPixels before the frame is drawn");
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
		}

		public byte[] EncodeToPNG() {
			MemoryStream raw = new MemoryStream();
			for (int y = height - 1; 0 <= y; y--) {
				raw.WriteByte(0);
				for (int x = 0; x < width; x++) {
					Color c = pixels[y * width + x];
					foreach (float f in new float[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Mathf.Clamp((float)Math.Round(f * 255), 0, 255));
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			byte[] ihdr = new byte[13];
			BigEndian(ihdr, 0, width);
			BigEndian(ihdr, 4, height);
			ihdr[8] = 8;
			ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		// 8-bit grey, RGB or RGBA PNGs are decoded; any other kind keeps only its size.
		public bool LoadImage(byte[] data) {
			// Data that is not PNG gives false in this stub, whereas Unity also decodes JPG.
			if (data.Length < 24 || data[1] != 'P') return false;
			width = ReadBigEndian(data, 16);
			height = ReadBigEndian(data, 20);
			pixels = new Color[width * height];
			int depth = data[24], kind = data[25];
			int bpp = kind == 6 ? 4 : kind == 2 ? 3 : kind == 0 ? 1 : 0;
			if (depth != 8 || bpp == 0 || data[28] != 0) return true;
			MemoryStream idat = new MemoryStream();
			for (int p = 8; p + 8 <= data.Length; ) {
				int len = ReadBigEndian(data, p);
				if (Encoding.ASCII.GetString(data, p + 4, 4) == "IDAT") idat.Write(data, p + 8, len);
				p += len + 12;
			}
			idat.Position = 0;
			MemoryStream raw = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(raw);
			byte[] b = raw.ToArray();
			int stride = width * bpp;
			byte[] prev = new byte[stride], line = new byte[stride];
			for (int y = 0; y < height; y++) {
				int f = b[y * (stride + 1)];
				for (int i = 0; i < stride; i++) {
					int a = i < bpp ? 0 : line[i - bpp], u = prev[i], c = i < bpp ? 0 : prev[i - bpp];
					int pa = Math.Abs(u - c), pb = Math.Abs(a - c), pc = Math.Abs(a + u - 2 * c);
					int pred = f == 1 ? a : f == 2 ? u : f == 3 ? (a + u) / 2 : f == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? u : c) : 0;
					line[i] = (byte)(b[y * (stride + 1) + 1 + i] + pred);
				}
				for (int x = 0; x < width; x++) {
					int o = x * bpp;
					pixels[(height - 1 - y) * width + x] = bpp == 1 ? new Color(line[o] / 255f, line[o] / 255f, line[o] / 255f)
						: new Color(line[o] / 255f, line[o + 1] / 255f, line[o + 2] / 255f, bpp == 4 ? line[o + 3] / 255f : 1f);
				}
				byte[] t = prev; prev = line; line = t;
			}
			return true;
		}

		static int ReadBigEndian(byte[] b, int o) { return b[o] << 24 | b[o + 1] << 16 | b[o + 2] << 8 | b[o + 3]; }
		static void BigEndian(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data) {
			byte[] head = new byte[8];
			BigEndian(head, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			s.Write(head);
			s.Write(data);
			byte[] crc = new byte[4];
			BigEndian(crc, 0, (int)Crc(head.Skip(4).Concat(data)));
			s.Write(crc);
		}
		static uint Crc(IEnumerable<byte> bytes) {
			uint c = 0xffffffff;
			foreach (byte x in bytes) {
				c ^= x;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xedb88320 ^ (c >> 1) : c >> 1;
			}
			return c ^ 0xffffffff;
		}
	}

	public class Material : Object {
		Dictionary<string, Color> colors = new Dictionary<string, Color> { { "_Color", Color.white } };
		public Texture mainTexture;
		public Vector2 mainTextureScale = Vector2.one;
		public Vector2 mainTextureOffset;

		/// <summary>
		/// Takes the names of extra colour properties, each starting white, unlike Unity's
		/// constructors, which take a shader or another material.
		/// </summary>
		public Material(params string[] colorProperties) {
			foreach (string p in colorProperties) colors[p] = Color.white;
		}
		internal override void Copied() { colors = new Dictionary<string, Color>(colors); }

		public Color color { get { return colors["_Color"]; } set { colors["_Color"] = value; } }
		public bool HasProperty(string n) { return colors.ContainsKey(n); }
		public Color GetColor(string n) { return colors[n]; }
		public void SetColor(string n, Color c) { colors[n] = c; }
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material sharedMaterial;
		bool own;

		// Like the engine: the first use of material gives this renderer its own copy.
		public Material material {
			get {
				if (!own && sharedMaterial != null) { sharedMaterial = Object.Instantiate(sharedMaterial); own = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; own = true; }
		}
	}

	public class AudioClip : Object {
		public readonly float length;

		// Length from the WAV header: the data chunk's size over the byte rate.
		internal AudioClip(byte[] wav) {
			int byteRate = BitConverter.ToInt32(wav, 28);
			for (int p = 12; p + 8 <= wav.Length; p += 8 + BitConverter.ToInt32(wav, p + 4)) {
				if (Encoding.ASCII.GetString(wav, p, 4) == "data") length = (float)BitConverter.ToInt32(wav, p + 4) / byteRate;
			}
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		bool playing;
		float start;

		/// <summary>
		/// Pitch is ignored in this stub; in Unity a pitch other than 1 changes how long the clip
		/// plays.
		/// </summary>
		public bool isPlaying { get { return playing && clip != null && (loop || Time.time - start < clip.length); } }
		public void Play() {
			if (clip == null) return;
			playing = true;
			start = Time.time;
			Console.WriteLine("Play " + clip.name + (mute ? " (muted)" : string.Empty));
		}
		public void Stop() { playing = false; }
		/// <summary>
		/// Same as Stop in this stub, with no position kept; Unity's Pause keeps the position for
		/// UnPause.
		/// </summary>
		public void Pause() { playing = false; }
	}

	public class ParticleSystem : Component {
		public bool loop = true;
		public float duration = 1f;
		public bool enableEmission = true;
		float start = Time.time;

		public int particleCount { get; private set; }
		/// <summary>
		/// Only emission and the duration count in this stub; Unity's IsAlive also stays true while
		/// particles already emitted are still alive.
		/// </summary>
		public bool IsAlive() { return enableEmission && (loop || Time.time - start < duration); }
		/// <summary>
		/// Particles never die in this stub, so particleCount only grows; in Unity particles expire
		/// after their lifetime.
		/// </summary>
		public void Emit(int count) { particleCount += count; }
	}

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class Font : Object {
		public void RequestCharactersInTexture(string characters, int size, FontStyle style) {}
	}

	// Synchronous: file:// reads the file, http(s):// asks with HttpClient.
	public class WWW {
		public readonly byte[] bytes = new byte[0];
		public readonly string error;
		public float progress { get { return error == null ? 1f : 0f; } }
		public bool isDone { get { return true; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public WWW(string url) {
			try {
				if (url.StartsWith("file://")) bytes = File.ReadAllBytes(new Uri(url).LocalPath);
				else using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient()) bytes = client.GetByteArrayAsync(url).Result;
			}
			catch (Exception e) {
				error = e.GetBaseException().Message;
			}
		}
		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }
		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
	}

	// Figures from the .NET runtime.
	public static class Profiler {
		static uint Clip(long v) { return (uint)Math.Min(uint.MaxValue, Math.Max(1, v)); }
		public static uint GetMonoUsedSize() { return Clip(GC.GetTotalMemory(false)); }
		public static uint GetMonoHeapSize() { return Clip(Math.Max(GC.GetGCMemoryInfo().HeapSizeBytes, GC.GetTotalMemory(false))); }
		public static uint GetTotalAllocatedMemory() { return Clip(GC.GetGCMemoryInfo().TotalCommittedBytes); }
		public static uint GetTotalReservedMemory() { return Clip(Math.Max(Environment.WorkingSet, GC.GetGCMemoryInfo().TotalCommittedBytes)); }
	}
}
