/*
 * Stand-in for the maker's fvalgcli library (not served by any registry): handles, buffers, image
 * types and error codes, with only the members that HighDynamicRange calls. Images are held in
 * managed memory (FieImage) and reached through an FHANDLE, as the real library reaches its native
 * objects.
 */
using System;
using System.Collections.Generic;

namespace fvalgcli {
	/// <summary>Pixel types. The values match FVIL.ImageType where both have the type.</summary>
	public enum f_imgtype {
		UC8 = 0,
		US12 = 1,
		US16 = 2,
		DF = 3
	}

	/// <summary>Error codes; 0 is success.</summary>
	public enum f_err {
		F_ERR_NONE = 0,
		F_ERR_INVALID_PARAM = 1,
		F_ERR_INVALID_IMAGE = 2,
		F_ERR_INVALID_OBJECT = 3,
		F_ERR_CALC_IMPOSSIBLE = 4
	}

	/// <summary>How an image stack holds the images pushed into it.</summary>
	public enum f_imgstack_add_img_mode {
		HANDLE
	}

	/// <summary>Handle to a library object: an image, an image stack or a calibration.</summary>
	public class FHANDLE : IDisposable {
		/// <summary>The handle to no object; one instance, so callers may compare references.</summary>
		public static readonly FHANDLE Zero = new FHANDLE(null);

		internal object Target { get; private set; }

		internal FHANDLE(object target) {
			Target = target;
		}

		public void Dispose() {
			if (this != Zero) {
				Target = null;
			}
		}
	}

	/// <summary>A buffer of doubles handed to and from the library.</summary>
	public class DOUBLE_PTR : IDisposable {
		public static readonly DOUBLE_PTR Zero = new DOUBLE_PTR(null);

		internal double[] Values { get; private set; }

		DOUBLE_PTR(double[] values) {
			Values = values;
		}

		public static DOUBLE_PTR alloc(int count) {
			return new DOUBLE_PTR(new double[count]);
		}

		public double this[int index] {
			get { return Values[index]; }
			set { Values[index] = value; }
		}

		public void Dispose() {
			if (this != Zero) {
				Values = null;
			}
		}
	}

	/// <summary>An image: interleaved channels, each pixel value held as a double.</summary>
	internal class FieImage {
		internal int Width, Height, Channels;
		internal f_imgtype Type;
		internal double[] Data;

		internal FieImage(int width, int height, f_imgtype type, int channels) {
			Width = width;
			Height = height;
			Type = type;
			Channels = channels;
			Data = new double[width * height * channels];
		}

		/// <summary>Largest value of an integer type; DF has none.</summary>
		internal static double MaxValue(f_imgtype type) {
			switch (type) {
				case f_imgtype.UC8: return 255;
				case f_imgtype.US12: return 4095;
				case f_imgtype.US16: return 65535;
				default: return double.NaN;
			}
		}

		/// <summary>Writes a value, rounded and clipped to the range of an integer type.</summary>
		internal void Set(int index, double value) {
			double max = MaxValue(Type);
			Data[index] = double.IsNaN(max) ? value : Math.Round(Math.Max(0, Math.Min(max, value)));
		}

		internal bool SameShape(FieImage other) {
			return Width == other.Width && Height == other.Height
				&& Type == other.Type && Channels == other.Channels;
		}

		internal static FieImage Of(FHANDLE handle) {
			return handle?.Target as FieImage;
		}
	}

	/// <summary>
	/// A calibration: the inverse camera response (ICRF) per channel for one pixel type. Tables of
	/// types wider than 15 bits hold one entry per bin of BinWidth pixel values, so that they fit
	/// the 32768 values that callers allocate.
	/// </summary>
	internal class HdrObject {
		internal const int MaxTableLength = 32768;
		internal f_imgtype Type;
		internal int Channels, NumImages, BinWidth;
		internal double[][] Icrf;

		internal HdrObject(f_imgtype type, int channels) {
			Type = type;
			Channels = channels;
			int levels = (int)FieImage.MaxValue(type) + 1;
			BinWidth = Math.Max(1, levels / MaxTableLength);
			Icrf = new double[channels][];
			for (int c = 0; c < channels; ++c) {
				Icrf[c] = new double[levels / BinWidth];
			}
		}

		internal int Bin(double pixel) {
			return Math.Min(Icrf[0].Length - 1, (int)pixel / BinWidth);
		}

		/// <summary>Pixel value at the middle of a bin.</summary>
		internal double Level(int bin) {
			return bin * BinWidth + (BinWidth - 1) / 2.0;
		}

		/// <summary>Hat weight: 1 in the middle of the range, 0 at black and at saturation.</summary>
		internal double Weight(double pixel) {
			double half = FieImage.MaxValue(Type) / 2.0;
			double d = (pixel - half) / half;
			return Math.Max(0.0, 1.0 - d * d);
		}

		internal static HdrObject Of(FHANDLE handle) {
			return handle?.Target as HdrObject;
		}
	}

	/// <summary>Images pushed into an image stack; all match the first in size, type and channels.</summary>
	internal class ImageStack {
		internal List<FieImage> Images = new List<FieImage>();

		internal static ImageStack Of(FHANDLE handle) {
			return handle?.Target as ImageStack;
		}
	}
}
