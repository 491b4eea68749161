// Replacement for outside code that no package registry serves: the Unity flavour of ZXing.Net's
// BarcodeReader (the one in zxing.unity.dll, decoding UnityEngine.Color32[]). It hands on to the
// ZXing.Net package's BarcodeReaderGeneric.
using System;
using UnityEngine;

namespace ZXing
{
	public class BarcodeReader
	{
		readonly BarcodeReaderGeneric reader = new BarcodeReaderGeneric();

		/// <summary>Raised with each code that Decode finds.</summary>
		public event Action<Result> ResultFound;

		public bool AutoRotate
		{
			get { return reader.AutoRotate; }
			set { reader.AutoRotate = value; }
		}

		public bool TryHarder
		{
			get { return reader.Options.TryHarder; }
			set { reader.Options.TryHarder = value; }
		}

		/// <summary>
		/// Decodes Unity pixels (bottom row first, as GetPixels32 gives them); null when no code is
		/// found. The rows are turned back to top first, since a mirrored QR code is not read.
		/// </summary>
		public Result Decode(Color32[] pixels, int width, int height)
		{
			if (pixels == null) throw new ArgumentNullException("pixels");
			if (width <= 0 || height <= 0 || pixels.Length < width * height)
				throw new ArgumentException("pixels hold fewer than width * height colours");
			var rgba = new byte[width * height * 4];
			int o = 0;
			for (int y = height - 1; y >= 0; y--)
			{
				for (int x = 0; x < width; x++)
				{
					Color32 c = pixels[y * width + x];
					rgba[o++] = c.r;
					rgba[o++] = c.g;
					rgba[o++] = c.b;
					rgba[o++] = c.a;
				}
			}
			Result result = reader.Decode(rgba, width, height, RGBLuminanceSource.BitmapFormat.RGBA32);
			if (result != null && ResultFound != null) ResultFound(result);
			return result;
		}
	}
}
