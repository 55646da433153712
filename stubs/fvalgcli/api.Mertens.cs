/*
 * Stand-in for the maker's fvalgcli library (not served by any registry): Mertens exposure fusion
 * of single-channel UC8 images. Each pixel of each image is weighted by its contrast (absolute
 * Laplacian) times its well-exposedness (a Gaussian around mid-grey); the weights, normalised over
 * the images, are blended with the images level by level in Gaussian and Laplacian pyramids.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace fvalgcli {
	public static partial class api {
		/// <summary>levelLimit: -1 for as many pyramid levels as the size allows, else at most that many.</summary>
		public static int fnFIE_hdr_mertens(FHANDLE stack, FHANDLE dst, int levelLimit) {
			List<FieImage> images = ImageStack.Of(stack)?.Images;
			FieImage output = FieImage.Of(dst);
			if (null == images) {
				return INVALID_OBJECT;
			}
			if (0 == levelLimit || -1 > levelLimit) {
				return INVALID_PARAM;
			}
			if (0 == images.Count || null == output || f_imgtype.UC8 != output.Type || 1 != output.Channels
				|| f_imgtype.UC8 != images[0].Type || 1 != images[0].Channels
				|| output.Width != images[0].Width || output.Height != images[0].Height) {
				return INVALID_IMAGE;
			}

			int width = output.Width, height = output.Height;
			int levels = 1;
			while ((width >> levels) > 0 && (height >> levels) > 0) {
				levels++;
			}
			if (0 < levelLimit) {
				levels = Math.Min(levels, levelLimit);
			}

			List<Plane> weights = images.Select(img => Weights(img)).ToList();
			for (int p = 0; p < width * height; ++p) {
				double total = weights.Sum(w => w.V[p]);
				foreach (Plane w in weights) {
					w.V[p] /= total;
				}
			}

			Plane[] blended = null;
			for (int i = 0; i < images.Count; ++i) {
				Plane[] gauss = new Plane[levels];
				Plane[] lap = new Plane[levels];
				gauss[0] = weights[i];
				lap[0] = new Plane(width, height, images[i].Data.Select(v => v / 255.0).ToArray());
				for (int l = 1; l < levels; ++l) {
					gauss[l] = gauss[l - 1].Down();
					lap[l] = lap[l - 1].Down();
				}
				for (int l = 0; l < levels - 1; ++l) {
					lap[l] = lap[l].Minus(lap[l + 1].Up(lap[l].W, lap[l].H));
				}
				if (null == blended) {
					blended = lap.Select(p => new Plane(p.W, p.H, new double[p.V.Length])).ToArray();
				}
				for (int l = 0; l < levels; ++l) {
					for (int p = 0; p < blended[l].V.Length; ++p) {
						blended[l].V[p] += gauss[l].V[p] * lap[l].V[p];
					}
				}
			}

			Plane result = blended[levels - 1];
			for (int l = levels - 2; 0 <= l; --l) {
				result = blended[l].Minus(result.Up(blended[l].W, blended[l].H), -1.0);
			}
			for (int p = 0; p < result.V.Length; ++p) {
				output.Set(p, result.V[p] * 255.0);
			}
			return OK;
		}

		/// <summary>Contrast times well-exposedness, plus a small floor so no pixel has zero total.</summary>
		static Plane Weights(FieImage img) {
			int w = img.Width, h = img.Height;
			Plane weight = new Plane(w, h, new double[w * h]);
			for (int y = 0; y < h; ++y) {
				for (int x = 0; x < w; ++x) {
					double v = img.Data[y * w + x] / 255.0;
					double laplacian = img.Data[y * w + Math.Max(0, x - 1)] + img.Data[y * w + Math.Min(w - 1, x + 1)]
						+ img.Data[Math.Max(0, y - 1) * w + x] + img.Data[Math.Min(h - 1, y + 1) * w + x]
						- 4.0 * img.Data[y * w + x];
					double exposedness = Math.Exp(-(v - 0.5) * (v - 0.5) / (2.0 * 0.2 * 0.2));
					weight.V[y * w + x] = Math.Abs(laplacian / 255.0) * exposedness + 1e-12;
				}
			}
			return weight;
		}

		/// <summary>One level of a pyramid.</summary>
		class Plane {
			internal int W, H;
			internal double[] V;

			internal Plane(int w, int h, double[] v) {
				W = w;
				H = h;
				V = v;
			}

			double At(int x, int y) {
				return V[Math.Max(0, Math.Min(H - 1, y)) * W + Math.Max(0, Math.Min(W - 1, x))];
			}

			/// <summary>Blurs with the 1-4-6-4-1 kernel and keeps every second pixel.</summary>
			internal Plane Down() {
				int[] kernel = { 1, 4, 6, 4, 1 };
				int w = (W + 1) / 2, h = (H + 1) / 2;
				double[] v = new double[w * h];
				for (int y = 0; y < h; ++y) {
					for (int x = 0; x < w; ++x) {
						double sum = 0.0;
						for (int j = 0; j < 5; ++j) {
							for (int i = 0; i < 5; ++i) {
								sum += kernel[j] * kernel[i] * At(2 * x + i - 2, 2 * y + j - 2);
							}
						}
						v[y * w + x] = sum / 256.0;
					}
				}
				return new Plane(w, h, v);
			}

			/// <summary>Enlarges to w x h by bilinear interpolation.</summary>
			internal Plane Up(int w, int h) {
				double[] v = new double[w * h];
				for (int y = 0; y < h; ++y) {
					double sy = Math.Max(0.0, Math.Min(H - 1, y / 2.0 - 0.25));
					int y0 = (int)sy;
					for (int x = 0; x < w; ++x) {
						double sx = Math.Max(0.0, Math.Min(W - 1, x / 2.0 - 0.25));
						int x0 = (int)sx;
						double top = At(x0, y0) + (At(x0 + 1, y0) - At(x0, y0)) * (sx - x0);
						double bottom = At(x0, y0 + 1) + (At(x0 + 1, y0 + 1) - At(x0, y0 + 1)) * (sx - x0);
						v[y * w + x] = top + (bottom - top) * (sy - y0);
					}
				}
				return new Plane(w, h, v);
			}

			internal Plane Minus(Plane other, double sign = 1.0) {
				return new Plane(W, H, V.Select((value, p) => value - sign * other.V[p]).ToArray());
			}
		}
	}
}
