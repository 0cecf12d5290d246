// Stand-in for UnityEngine's Texture, Texture2D, TextureFormat and TextureWrapMode; the engine is not rebuilt.
// Pixels live in memory as Color[] (row by row from the bottom, index y * width + x); there is no GPU copy.
using System;
namespace UnityEngine {

public enum TextureFormat { RGBA32, RGB24 }
public enum TextureWrapMode { Repeat, Clamp }

public class Texture : Object {
	protected int w, h;
	public int width { get { return w; } }
	public int height { get { return h; } }
	public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
}

public class Texture2D : Texture {
	Color[] pixels;
	TextureFormat format;

	public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) {}
	public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.format = format; Resize(width, height); }

	// Like Unity, the contents are undefined after a resize: here they are cleared.
	public bool Resize(int width, int height) { w = width; h = height; pixels = new Color[width * height]; return true; }

	// Coordinates outside the texture wrap (Repeat, negatives included) or stick to the edge (Clamp).
	int index(int x, int y) {
		if (wrapMode == TextureWrapMode.Clamp) { x = Math.Clamp(x, 0, w - 1); y = Math.Clamp(y, 0, h - 1); }
		else { x = (x % w + w) % w; y = (y % h + h) % h; }
		return y * w + x;
	}

	// The formats used hold 8 bits per channel, so values are kept in 0..1; RGB24 has no alpha and reads back 1.
	Color stored(Color c) {
		for (int i = 0; i < 4; i++) c[i] = Math.Clamp(c[i], 0f, 1f);
		if (format == TextureFormat.RGB24) c.a = 1;
		return c;
	}

	void check_block(int x, int y, int bw, int bh) {
		if (x < 0 || y < 0 || bw < 0 || bh < 0 || x + bw > w || y + bh > h) throw new ArgumentException("Texture rectangle is out of bounds");
	}

	public Color GetPixel(int x, int y) { return pixels[index(x, y)]; }
	public void SetPixel(int x, int y, Color color) { pixels[index(x, y)] = stored(color); }

	public Color[] GetPixels() { return (Color[])pixels.Clone(); }
	public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) {
		check_block(x, y, blockWidth, blockHeight);
		Color[] c = new Color[blockWidth * blockHeight];
		for (int j = 0; j < blockHeight; j++)
			Array.Copy(pixels, (y + j) * w + x, c, j * blockWidth, blockWidth);
		return c;
	}

	// As in Unity, the array must hold exactly one colour per pixel of the texture (or block).
	public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }
	public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors) {
		check_block(x, y, blockWidth, blockHeight);
		if (colors.Length != blockWidth * blockHeight) throw new ArgumentException("SetPixels called with invalid number of pixels in the array");
		for (int j = 0; j < blockHeight; j++)
			for (int i = 0; i < blockWidth; i++) pixels[(y + j) * w + x + i] = stored(colors[j * blockWidth + i]);
	}

	// The pixels held here are the only copy, so there is nothing to upload.
	public void Apply() {}
}
}
