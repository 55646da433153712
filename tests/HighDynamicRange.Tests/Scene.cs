/*
 * Test images made in code: one scene, lit from 1/1000 on the left to 1 on the right, each row a
 * little brighter than the one above and every second row half as bright again (a stripe texture),
 * photographed at several exposures by a camera whose response is a gamma curve clipped at white.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FVIL;
using FVIL.Data;
using fvalgcli;

namespace HighDynamicRange.Tests {
	static class Scene {
		internal const int Width = 64, Height = 16;
		internal static readonly double[] Ratios = { 0.25, 1.0, 4.0 };

		internal static double Radiance(int x, int y) {
			double light = Math.Exp(Math.Log(0.001) * (1.0 - (x + (double)y / Height) / Width));
			return light * (1.0 + 0.5 * (y % 2));
		}

		internal static List<CFviImage> Shots(int channels = 1, double[] ratios = null) {
			return (ratios ?? Ratios).Select(t => Shot(t, channels)).ToList();
		}

		internal static CFviImage Shot(double ratio, int channels) {
			CFviImage image = new CFviImage(Width, Height, ImageType.UC8, channels, 1);
			for (int y = 0; y < Height; ++y) {
				for (int x = 0; x < Width; ++x) {
					for (int c = 0; c < channels; ++c) {
						double e = Math.Min(1.0, Radiance(x, y) * ratio / (1.0 + c));
						image.Pixels.Data[(y * Width + x) * channels + c] = Math.Round(255.0 * Math.Pow(e, 1 / 2.2));
					}
				}
			}
			return image;
		}
	}
}
