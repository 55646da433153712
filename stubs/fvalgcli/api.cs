/*
 * Stand-in for the maker's fvalgcli library (not served by any registry): the image stack, the
 * HDR calibrations (linear and Robertson), the HDR merge and the gamma and Hood tone maps, computed
 * in managed code from the images handed in. Functions return an f_err code (0 on success) as the
 * callers expect; getters return -1 on a bad handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace fvalgcli {
	public static partial class api {
		const int OK = (int)f_err.F_ERR_NONE;
		const int INVALID_PARAM = (int)f_err.F_ERR_INVALID_PARAM;
		const int INVALID_IMAGE = (int)f_err.F_ERR_INVALID_IMAGE;
		const int INVALID_OBJECT = (int)f_err.F_ERR_INVALID_OBJECT;

		#region 画像
		public static int fnFIE_img_get_type(FHANDLE img) {
			FieImage image = FieImage.Of(img);
			return null == image ? -1 : (int)image.Type;
		}

		public static FHANDLE fnFIE_imgstack_alloc(f_imgstack_add_img_mode mode, bool ownsImages) {
			return new FHANDLE(new ImageStack());
		}

		/// <summary>Adds an image; it must match the first image in size, type and channels.</summary>
		public static int fnFIE_imgstack_push_back(FHANDLE stack, FHANDLE img) {
			ImageStack imgStack = ImageStack.Of(stack);
			FieImage image = FieImage.Of(img);
			if (null == imgStack) {
				return INVALID_OBJECT;
			}
			if (null == image || (0 < imgStack.Images.Count && !imgStack.Images[0].SameShape(image))) {
				return INVALID_IMAGE;
			}
			imgStack.Images.Add(image);
			return OK;
		}
		#endregion

		#region キャリブレーション
		/// <summary>A linear ICRF: each pixel value stands for a radiance of the same value.</summary>
		public static FHANDLE fnFIE_hdr_calibrate_linear(f_imgtype type, int channels, ref int err) {
			if (f_imgtype.DF == type || !Enum.IsDefined(typeof(f_imgtype), type) || 1 > channels) {
				err = INVALID_PARAM;
				return FHANDLE.Zero;
			}
			HdrObject hdr = new HdrObject(type, channels);
			for (int c = 0; c < channels; ++c) {
				for (int b = 0; b < hdr.Icrf[c].Length; ++b) {
					hdr.Icrf[c][b] = hdr.Level(b);
				}
			}
			err = OK;
			return new FHANDLE(hdr);
		}

		/// <summary>
		/// Robertson's estimate, per channel: from the current ICRF I, each pixel's radiance is
		/// E = sum(w t I(z)) / sum(w t^2) over the images (t the exposure ratio, w the hat weight);
		/// then I(z) becomes the mean of t E over every sample that has value z, scaled so that the
		/// middle value keeps its own value. It stops after iterLimit rounds, or sooner when the
		/// mean relative change of I falls under earlyStopThre.
		/// </summary>
		public static FHANDLE fnFIE_hdr_calibrate_robertson(
			FHANDLE stack, DOUBLE_PTR ratios, int iterLimit, double earlyStopThre, ref int err) {
			List<FieImage> images;
			err = CheckInput(stack, ratios, out images);
			if (OK == err && (1 > iterLimit || 0.0 > earlyStopThre)) {
				err = INVALID_PARAM;
			}
			if (OK == err && (2 > images.Count || !Enum.IsDefined(typeof(f_imgtype), images[0].Type)
				|| f_imgtype.DF == images[0].Type)) {
				err = INVALID_IMAGE;
			}
			if (OK != err) {
				return FHANDLE.Zero;
			}

			FieImage first = images[0];
			HdrObject hdr = new HdrObject(first.Type, first.Channels);
			hdr.NumImages = images.Count;
			int pixels = first.Width * first.Height;
			int bins = hdr.Icrf[0].Length;
			int midBin = bins / 2;
			double[] energy = new double[pixels];
			for (int c = 0; c < hdr.Channels; ++c) {
				double[] icrf = hdr.Icrf[c];
				for (int b = 0; b < bins; ++b) {
					icrf[b] = hdr.Level(b);
				}
				for (int iter = 0; iter < iterLimit; ++iter) {
					for (int j = 0; j < pixels; ++j) {
						double num = 0.0, den = 0.0;
						for (int i = 0; i < images.Count; ++i) {
							double z = images[i].Data[j * hdr.Channels + c];
							double t = ratios[i];
							num += hdr.Weight(z) * t * icrf[hdr.Bin(z)];
							den += hdr.Weight(z) * t * t;
						}
						energy[j] = 0.0 < den ? num / den : double.NaN;
					}

					double[] sum = new double[bins];
					int[] count = new int[bins];
					for (int i = 0; i < images.Count; ++i) {
						for (int j = 0; j < pixels; ++j) {
							if (!double.IsNaN(energy[j])) {
								int b = hdr.Bin(images[i].Data[j * hdr.Channels + c]);
								sum[b] += ratios[i] * energy[j];
								count[b]++;
							}
						}
					}
					double[] next = FillGaps(sum, count);
					if (null == next || 0.0 >= next[midBin]) {
						err = (int)f_err.F_ERR_CALC_IMPOSSIBLE;
						return FHANDLE.Zero;
					}
					double scale = hdr.Level(midBin) / next[midBin];
					double change = 0.0, total = 0.0;
					for (int b = 0; b < bins; ++b) {
						next[b] *= scale;
						change += Math.Abs(next[b] - icrf[b]);
						total += Math.Abs(icrf[b]);
					}
					Array.Copy(next, icrf, bins);
					if (change <= earlyStopThre * total) {
						break;
					}
				}
			}
			return new FHANDLE(hdr);
		}

		/// <summary>Means of the bins that have samples; empty bins are interpolated between them.</summary>
		static double[] FillGaps(double[] sum, int[] count) {
			double[] values = new double[sum.Length];
			int last = -1;
			for (int b = 0; b < sum.Length; ++b) {
				if (0 == count[b]) {
					continue;
				}
				values[b] = sum[b] / count[b];
				for (int k = last + 1; k < b; ++k) {
					values[k] = 0 > last ? values[b]
						: values[last] + (values[b] - values[last]) * (k - last) / (b - last);
				}
				last = b;
			}
			if (0 > last) {
				return null;
			}
			for (int k = last + 1; k < sum.Length; ++k) {
				values[k] = values[last];
			}
			return values;
		}

		public static f_imgtype fnFIE_hdr_get_imgtype(FHANDLE hdrObj) {
			HdrObject hdr = HdrObject.Of(hdrObj);
			return null == hdr ? (f_imgtype)(-1) : hdr.Type;
		}

		public static int fnFIE_hdr_get_num_images(FHANDLE hdrObj) {
			HdrObject hdr = HdrObject.Of(hdrObj);
			return null == hdr ? -1 : hdr.NumImages;
		}

		public static int fnFIE_hdr_get_channels(FHANDLE hdrObj) {
			HdrObject hdr = HdrObject.Of(hdrObj);
			return null == hdr ? -1 : hdr.Channels;
		}

		/// <summary>Copies channel ch's ICRF into buf; size is the capacity in, the count written out.</summary>
		public static int fnFIE_hdr_get_icrf(FHANDLE hdrObj, int ch, DOUBLE_PTR buf, ref int size) {
			HdrObject hdr = HdrObject.Of(hdrObj);
			if (null == hdr) {
				return INVALID_OBJECT;
			}
			if (0 > ch || hdr.Channels <= ch || null == buf?.Values) {
				return INVALID_PARAM;
			}
			double[] icrf = hdr.Icrf[ch];
			if (size < icrf.Length || buf.Values.Length < icrf.Length) {
				return INVALID_PARAM;
			}
			Array.Copy(icrf, buf.Values, icrf.Length);
			size = icrf.Length;
			return OK;
		}
		#endregion

		#region 合成とトーンマッピング
		/// <summary>
		/// Radiance of each pixel: the hat-weighted mean of ICRF(z) / t over the images. Where every
		/// image is black or saturated, the image whose value lies nearest the middle gives it.
		/// </summary>
		public static int fnFIE_hdr_execute(FHANDLE hdrObj, FHANDLE stack, FHANDLE hdrDst, DOUBLE_PTR ratios) {
			HdrObject hdr = HdrObject.Of(hdrObj);
			FieImage dst = FieImage.Of(hdrDst);
			if (null == hdr) {
				return INVALID_OBJECT;
			}
			List<FieImage> images;
			int err = CheckInput(stack, ratios, out images);
			if (OK != err) {
				return err;
			}
			FieImage first = images[0];
			if (hdr.Type != first.Type || hdr.Channels != first.Channels || null == dst
				|| f_imgtype.DF != dst.Type || dst.Channels != first.Channels
				|| dst.Width != first.Width || dst.Height != first.Height) {
				return INVALID_IMAGE;
			}

			double half = FieImage.MaxValue(hdr.Type) / 2.0;
			for (int k = 0; k < dst.Data.Length; ++k) {
				double[] icrf = hdr.Icrf[k % hdr.Channels];
				double num = 0.0, den = 0.0, nearest = double.MaxValue, fallback = 0.0;
				for (int i = 0; i < images.Count; ++i) {
					double z = images[i].Data[k];
					double radiance = icrf[hdr.Bin(z)] / ratios[i];
					num += hdr.Weight(z) * radiance;
					den += hdr.Weight(z);
					if (Math.Abs(z - half) < nearest) {
						nearest = Math.Abs(z - half);
						fallback = radiance;
					}
				}
				dst.Data[k] = 0.0 < den ? num / den : fallback;
			}
			return OK;
		}

		public static int fnFIE_hdr_tonemap_gamma(FHANDLE hdrSrc, FHANDLE ldrDst, double gamma) {
			if (!(0.0 < gamma)) {
				return INVALID_PARAM;
			}
			return Tonemap(hdrSrc, ldrDst, x => Math.Pow(x, 1.0 / gamma));
		}

		/// <summary>
		/// Maps x, the radiance divided by its maximum, to 1 / (1 + x^(alpha - 1)), divided by its
		/// value at x = 1 so that the maximum becomes white. Automatic alpha (-1): the alpha that
		/// maps the geometric mean of x to half of white, kept within [0, 0.99].
		/// </summary>
		public static int fnFIE_hdr_tonemap_hood(FHANDLE hdrSrc, FHANDLE ldrDst, double alpha) {
			FieImage src = FieImage.Of(hdrSrc);
			if (-1.0 != alpha && !(0.0 <= alpha && 1.0 > alpha)) {
				return INVALID_PARAM;
			}
			if (-1.0 == alpha && null != src) {
				double max = src.Data.Max();
				double[] positive = src.Data.Where(v => 0.0 < v).ToArray();
				double mean = 0 < positive.Length ? Math.Exp(positive.Average(v => Math.Log(v / max))) : 1.0;
				// 2 m^k / (1 + m^k) = 1/2 gives m^k = 1/3, and alpha = 1 - k.
				alpha = 1.0 > mean ? 1.0 - Math.Log(1.0 / 3.0) / Math.Log(mean) : 0.0;
				alpha = Math.Max(0.0, Math.Min(0.99, alpha));
			}
			double a = alpha;
			return Tonemap(hdrSrc, ldrDst, x => 2.0 / (1.0 + Math.Pow(x, a - 1.0)));
		}

		/// <summary>Applies curve to the radiance divided by its maximum, and scales to the LDR type.</summary>
		static int Tonemap(FHANDLE hdrSrc, FHANDLE ldrDst, Func<double, double> curve) {
			FieImage src = FieImage.Of(hdrSrc);
			FieImage dst = FieImage.Of(ldrDst);
			if (null == src || null == dst || f_imgtype.DF != src.Type || double.IsNaN(FieImage.MaxValue(dst.Type))
				|| src.Width != dst.Width || src.Height != dst.Height || src.Channels != dst.Channels) {
				return INVALID_IMAGE;
			}
			double max = src.Data.Max();
			double white = FieImage.MaxValue(dst.Type);
			for (int k = 0; k < src.Data.Length; ++k) {
				double x = 0.0 < max ? Math.Max(0.0, src.Data[k]) / max : 0.0;
				dst.Set(k, 0.0 < x ? white * curve(x) : 0.0);
			}
			return OK;
		}

		/// <summary>A stack of at least one image, with a positive ratio for each.</summary>
		static int CheckInput(FHANDLE stack, DOUBLE_PTR ratios, out List<FieImage> images) {
			images = ImageStack.Of(stack)?.Images;
			if (null == images) {
				return INVALID_OBJECT;
			}
			if (0 == images.Count) {
				return INVALID_IMAGE;
			}
			if (null == ratios?.Values || ratios.Values.Length < images.Count
				|| ratios.Values.Take(images.Count).Any(t => !(0.0 < t))) {
				return INVALID_PARAM;
			}
			return OK;
		}
		#endregion
	}
}
