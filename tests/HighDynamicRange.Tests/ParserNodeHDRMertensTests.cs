/*
 * Tests the Mertens exposure-fusion node on the synthetic Scene shots. Fuse wires a list of images
 * into the node's first input, sets the pyramid level limit, runs Update and reads the first
 * output, and Detail measures how much stripe texture survives in a column range. The tests check
 * that the fused 8-bit, one-channel result keeps texture that each single shot loses at one end.
 * They also check that a level limit changes the pixels, that Draw shows the output image, and
 * that wrong types, wrong channel counts and a single image throw with exact messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FVIL;
using FVIL.Data;
using FVIL.Forms;
using NUnit.Framework;

namespace HighDynamicRange.Tests {
	public class ParserNodeHDRMertensTests {
		/// <summary>
		/// Update gets a null sender, and the cast assumes the node has put a CFviImage in its
		/// first output.
		/// </summary>
		static CFviImage Fuse(IEnumerable<CFviImage> images, int levelLimit = -1) {
			ParserNodeHDRMertens node = new ParserNodeHDRMertens();
			node.DataIn[0].Data = images;
			node.PyramidLevelLimit = levelLimit;
			node.Update(null, EventArgs.Empty);
			return (CFviImage)node.DataOut[0].Data;
		}

		/// <summary>Mean difference between the two stripes of the texture over a range of columns.</summary>
		static double Detail(CFviImage image, int from, int to) {
			// Pixel x of row 0 is compared with pixel x of row 1, which works only for one-channel
			// images. Scene makes odd rows 1.5 times brighter, so a visible stripe gives a
			// difference. For example, in shots[2] (ratio 4) at column 56 the radiance is about
			// 0.42, times 4 is 1.68, which clips to 255 in both rows, giving a difference of 0.
			double[] v = image.Pixels.Data;
			return Enumerable.Range(from, to - from).Average(x => Math.Abs(v[x] - v[image.HorzSize + x]));
		}

		[Test]
		public void FusionKeepsDetailFromDarkAndBrightExposures() {
			List<CFviImage> shots = Scene.Shots();
			CFviImage fused = Fuse(shots);

			Assert.That(fused.ImageType, Is.EqualTo(ImageType.UC8));
			Assert.That(fused.Channel, Is.EqualTo(1));
			// The dark left end has texture only in the long exposure, the bright right end only
			// in the short one; the fused image keeps both.
			Assert.That(Detail(shots[0], 0, 8), Is.LessThan(2.0));
			Assert.That(Detail(shots[2], 56, 64), Is.LessThan(2.0));
			Assert.That(Detail(fused, 0, 8), Is.GreaterThan(2.0));
			Assert.That(Detail(fused, 56, 64), Is.GreaterThan(2.0));

			// A level limit of 1 must give pixels different from the default limit.
			Assert.That(Fuse(shots, 1).Pixels.Data, Is.Not.EqualTo(fused.Pixels.Data));
			using (CFviImageView view = new CFviImageView()) {
				ParserNodeHDRMertens node = new ParserNodeHDRMertens();
				// The output is set directly on a fresh node, without Update, so Draw must show
				// exactly that instance.
				node.DataOut[0].Data = fused;
				node.Draw(view);
				Assert.That(view.Image, Is.SameAs(fused));
			}
		}

		/// <summary>
		/// The two cases are three-channel UC8 shots and two blank 8×8 US16 images.
		/// </summary>
		static IEnumerable<TestCaseData> Rejected() {
			yield return new TestCaseData(Scene.Shots(3)).SetName("ThreeChannels");
			yield return new TestCaseData(Enumerable.Range(0, 2).Select(i => new CFviImage(8, 8, ImageType.US16, 1, 1)).ToList())
				.SetName("SixteenBit");
		}

		[TestCaseSource(nameof(Rejected))]
		public void FusionRejectsOtherTypesAndChannels(List<CFviImage> images) {
			Assert.That(() => Fuse(images),
				Throws.Exception.With.Message.EqualTo("Mertens の手法では、入力画像はチャネル数 1 で画像型 UC8 のみに対応しています"));
		}

		[Test]
		public void FusionNeedsTwoImages() {
			Assert.That(() => Fuse(Scene.Shots(1, new[] { 1.0 })), Throws.Exception.With.Message.EqualTo("複数枚の画像が必要です"));
		}
	}
}
