// Stand-in for the Unity engine: textures and render targets are pixel buffers; nothing is drawn into them
// but clears, blits and camera backgrounds. EncodeToPNG writes a real PNG.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		ARGB32 = 5
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0
	}

	public class Texture : Object
	{
		Color[] m_Pixels;

		public virtual int width { get; set; }
		public virtual int height { get; set; }

		// Row-major from the bottom row, as the engine addresses pixels.
		internal Color[] Pixels
		{
			get
			{
				if (m_Pixels == null || m_Pixels.Length != width * height)
				{
					m_Pixels = new Color[width * height];
				}
				return m_Pixels;
			}
		}

		internal virtual void Fill(Color color)
		{
			Array.Fill(Pixels, color);
		}
	}

	public sealed class Texture2D : Texture
	{
		readonly TextureFormat m_Format;

		/// <summary>
		/// The mipmap flag is ignored, so no mip levels are made as Unity would make them.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			m_Format = format;
			Fill(new Color(0, 0, 0, 1));
		}

		internal override void Fill(Color color)
		{
			base.Fill(Stored(color));
		}

		// RGB24 keeps no alpha.
		Color Stored(Color c)
		{
			if (m_Format == TextureFormat.RGB24)
			{
				c.a = 1;
			}
			return c;
		}

		public Color GetPixel(int x, int y)
		{
			return Pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
		}

		// Copies the source rectangle of the active render target (the screen when none is active).
		public void ReadPixels(Rect source, int destX, int destY)
		{
			Texture from = RenderTexture.Target(RenderTexture.active);
			int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
			Color[] src = from.Pixels, dst = Pixels;
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					int fx = sx + x, fy = sy + y, tx = destX + x, ty = destY + y;
					if (fx >= 0 && fy >= 0 && fx < from.width && fy < from.height && tx >= 0 && ty >= 0 && tx < width && ty < height)
					{
						dst[ty * width + tx] = Stored(src[fy * from.width + fx]);
					}
				}
			}
		}

		/// <summary>
		/// Empty here, since pixel writes already land in the buffer that GetPixel and EncodeToPNG
		/// read; Unity's Apply uploads changed pixels to the GPU.
		/// </summary>
		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			bool alpha = m_Format != TextureFormat.RGB24;
			int bpp = alpha ? 4 : 3;
			var raw = new MemoryStream();
			Color32[] rows = new Color32[width];
			// PNG rows go top to bottom, each with filter byte 0.
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color32 c = Pixels[y * width + x];
					raw.WriteByte(c.r);
					raw.WriteByte(c.g);
					raw.WriteByte(c.b);
					if (alpha)
					{
						raw.WriteByte(c.a);
					}
				}
			}
			var zipped = new MemoryStream();
			using (var z = new ZLibStream(zipped, CompressionLevel.Optimal, true))
			{
				raw.Position = 0;
				raw.CopyTo(z);
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			var header = new byte[13];
			BigEndian(header, 0, (uint)width);
			BigEndian(header, 4, (uint)height);
			header[8] = 8;
			header[9] = (byte)(alpha ? 6 : 2);
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", zipped.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BigEndian(byte[] buffer, int offset, uint value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		static void WriteChunk(Stream png, string type, byte[] data)
		{
			var chunk = new byte[data.Length + 12];
			BigEndian(chunk, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++)
			{
				chunk[4 + i] = (byte)type[i];
			}
			data.CopyTo(chunk, 8);
			// CRC-32 over type and data.
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < data.Length + 8; i++)
			{
				crc ^= chunk[i];
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
				}
			}
			BigEndian(chunk, data.Length + 8, ~crc);
			png.Write(chunk);
		}
	}

	public sealed class RenderTexture : Texture
	{
		static RenderTexture s_Screen;

		/// <summary>
		/// Depth, and the format in the overload below, are ignored; only the size is kept.
		/// </summary>
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }

		public static RenderTexture active { get; set; }
		public bool isPowerOfTwo { get; set; }

		// The given target, or the screen's buffer (sized to the current screen) for null.
		internal static Texture Target(RenderTexture target)
		{
			if (target != null)
			{
				return target;
			}
			if (s_Screen == null || s_Screen.width != Screen.width || s_Screen.height != Screen.height)
			{
				s_Screen = new RenderTexture(Screen.width, Screen.height, 24);
			}
			return s_Screen;
		}

		public static void ReleaseTemporary(RenderTexture temp) { }

		/// <summary>
		/// Allocates nothing and always returns true; the buffer is made on first use of Pixels,
		/// while Unity creates the texture on the GPU here.
		/// </summary>
		public bool Create()
		{
			return true;
		}

		public void Release() { }

		public void DiscardContents() { }

		public void MarkRestoreExpected() { }
	}

	public sealed class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
		{
			// Depth is not kept, so clearDepth has no effect; only colour is filled.
			if (clearColor)
			{
				RenderTexture.Target(RenderTexture.active).Fill(backgroundColor);
			}
		}
	}

	public sealed class Graphics
	{
		// Drawing is not rebuilt: DrawMeshNow only records what it was given.
		public static int DrawMeshNowCount;
		public static Mesh LastDrawnMesh;

		public static void Blit(Texture source, RenderTexture dest)
		{
			Texture to = RenderTexture.Target(dest);
			Color[] src = source.Pixels, dst = to.Pixels;
			for (int y = 0; y < to.height; y++)
			{
				for (int x = 0; x < to.width; x++)
				{
					dst[y * to.width + x] = src[y * source.height / to.height * source.width + x * source.width / to.width];
				}
			}
		}

		public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix, int materialIndex)
		{
			DrawMeshNowCount++;
			LastDrawnMesh = mesh;
		}
	}
}
