/*
 * Tests ParserNodeHDR's merge, tone mapping, calibration and persistence, plus the Mertens node's
 * settings. Node wires images into input 0 and exposure ratios into input 1. A calibration,
 * calibrateRobertson or calibrateLinear, must run before Update or Execute, which put the radiance
 * image in output 0 and an 8-bit tone-mapped image in output 1. Row and AssertRising read channel
 * 0 of a row and check that it brightens to the right. Other tests round-trip settings through
 * BinaryFormatter, check that setters ignore bad values and that failed runs leave output 1 null,
 * and read back calibration tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using FVIL;
using FVIL.Data;
using FVIL.Forms;
using NUnit.Framework;
using fvalgcli;

namespace HighDynamicRange.Tests {
	public class ParserNodeHDRTests {
		static ParserNodeHDR Node(IEnumerable<CFviImage> images, IEnumerable<double> ratios) {
			ParserNodeHDR node = new ParserNodeHDR();
			node.DataIn[0].Data = images;
			node.DataIn[1].Data = ratios;
			return node;
		}

		static double[] Row(CFviImage image, int y = 0) {
			// Pixels are interleaved, so index (y * width + x) * Channel picks channel 0 of each
			// pixel.
			return Enumerable.Range(0, image.HorzSize)
				.Select(x => image.Pixels.Data[(y * image.HorzSize + x) * image.Channel]).ToArray();
		}

		static void AssertRising(double[] values, double tolerance = 0.0) {
			// Each even index is compared with the value two columns back, allowing a drop of at
			// most tolerance, and the last value must exceed the first. For example, {1, 5, 2, 4}
			// passes: 2 ≥ 1 and 4 > 1.
			for (int x = 2; x < values.Length; x += 2) {
				Assert.That(values[x], Is.GreaterThanOrEqualTo(values[x - 2] - tolerance), "at " + x);
			}
			Assert.That(values.Last(), Is.GreaterThan(values.First()));
		}

		[Test]
		public void MergeWithGammaGivesRadianceAndViewableImage() {
			List<CFviImage> shots = Scene.Shots();
			ParserNodeHDR node = Node(shots, Scene.Ratios);
			// Robertson calibration on the same shots and ratios must come first; the
			// MergeBeforeCalibration case shows that merging without it fails.
			node.calibrateRobertson(shots, Scene.Ratios);
			node.Update(this, EventArgs.Empty);

			CFviImage hdr = (CFviImage)node.DataOut[0].Data;
			CFviImage ldr = (CFviImage)node.DataOut[1].Data;
			Assert.That(hdr.ImageType, Is.EqualTo(ImageType.DF));
			Assert.That(ldr.ImageType, Is.EqualTo(ImageType.UC8));
			double[] radiance = Row(hdr);
			AssertRising(radiance);
			// The scene spans three decades; the merge keeps far more than one shot's range.
			Assert.That(radiance.Last() / radiance.First(), Is.GreaterThan(100.0));
			// The viewable image is stretched so that its brightest pixel reaches 255.
			Assert.That(ldr.Pixels.Data.Max(), Is.EqualTo(255.0));

			using (CFviImageView view = new CFviImageView()) {
				node.Draw(view);
				Assert.That(view.Image, Is.SameAs(ldr));
			}
		}

		[Test]
		public void HoodToneMapWithAutomaticAndManualAlpha() {
			List<CFviImage> shots = Scene.Shots();
			ParserNodeHDR node = Node(shots, Scene.Ratios);
			// Linear calibration for one UC8 channel stands in for Robertson here.
			node.calibrateLinear(f_imgtype.UC8, 1);
			node.Tonemapping = ParserNodeHDR.TonemappingMethod.Hood;

			// Executes once with the default alpha and again with alpha 0. The two rows must
			// differ, while both still rise.
			node.Execute(this, EventArgs.Empty);
			double[] automatic = Row((CFviImage)node.DataOut[1].Data);
			node.TonemappingParamAlpha = 0.0;
			node.Execute(this, EventArgs.Empty);
			double[] manual = Row((CFviImage)node.DataOut[1].Data);

			AssertRising(automatic);
			AssertRising(manual);
			Assert.That(automatic, Is.Not.EqualTo(manual));
			Assert.That(((CFviImage)node.DataOut[1].Data).Pixels.Data.Max(), Is.EqualTo(255.0));
		}

		[Test]
		public void SettingsSurviveSaveAndLoad() {
			ParserNodeHDR node = new ParserNodeHDR();
			node.Tonemapping = ParserNodeHDR.TonemappingMethod.Hood;
			node.TonemappingParamGamma = 1.8;
			node.TonemappingParamAlpha = 0.3;
			ParserNodeHDRMertens mertens = new ParserNodeHDRMertens();
			mertens.PyramidLevelLimit = 3;

			// Both nodes are written one after the other into one stream and read back in the same
			// order after rewinding. Their input and output counts must be restored too.
			BinaryFormatter formatter = new BinaryFormatter();
			using (MemoryStream stream = new MemoryStream()) {
				formatter.Serialize(stream, node);
				formatter.Serialize(stream, mertens);
				stream.Position = 0;
				ParserNodeHDR loaded = (ParserNodeHDR)formatter.Deserialize(stream);
				ParserNodeHDRMertens loadedMertens = (ParserNodeHDRMertens)formatter.Deserialize(stream);

				Assert.That(loaded.Name, Is.EqualTo(node.Name));
				Assert.That(loaded.Tonemapping, Is.EqualTo(ParserNodeHDR.TonemappingMethod.Hood));
				Assert.That(loaded.TonemappingParamGamma, Is.EqualTo(1.8));
				Assert.That(loaded.TonemappingParamAlpha, Is.EqualTo(0.3));
				Assert.That(loaded.DataIn.Count, Is.EqualTo(2));
				Assert.That(loaded.DataOut.Count, Is.EqualTo(2));
				Assert.That(loadedMertens.PyramidLevelLimit, Is.EqualTo(3));
				Assert.That(loadedMertens.DataIn.Count, Is.EqualTo(1));
			}
		}

		[Test]
		public void SettersKeepTheOldValueOnBadInput() {
			ParserNodeHDR node = new ParserNodeHDR();
			// A gamma of 0 is rejected, so the value stays at the default 2.2. For alpha, 0 and
			// -1.0 are kept while 1.0 and -0.5 are ignored. A level limit of 0 or -2 keeps the
			// earlier 2.
			node.TonemappingParamGamma = 0.0;
			Assert.That(node.TonemappingParamGamma, Is.EqualTo(2.2));
			node.TonemappingParamAlpha = 0.0;
			node.TonemappingParamAlpha = 1.0;
			Assert.That(node.TonemappingParamAlpha, Is.EqualTo(0.0));
			node.TonemappingParamAlpha = -0.5;
			Assert.That(node.TonemappingParamAlpha, Is.EqualTo(0.0));
			node.TonemappingParamAlpha = -1.0;
			Assert.That(node.TonemappingParamAlpha, Is.EqualTo(-1.0));

			ParserNodeHDRMertens mertens = new ParserNodeHDRMertens();
			mertens.PyramidLevelLimit = 2;
			mertens.PyramidLevelLimit = 0;
			Assert.That(mertens.PyramidLevelLimit, Is.EqualTo(2));
			mertens.PyramidLevelLimit = -2;
			Assert.That(mertens.PyramidLevelLimit, Is.EqualTo(2));
		}

		static IEnumerable<TestCaseData> ExecuteErrors() {
			// Each case holds the images, the ratios and whether the node is linearly calibrated
			// before Execute.
			yield return new TestCaseData(null, Scene.Ratios, false).SetName("NoImages");
			yield return new TestCaseData(Scene.Shots(1, new[] { 1.0 }), new[] { 1.0 }, true).SetName("OneImage");
			yield return new TestCaseData(Scene.Shots(), null, true).SetName("NoRatios");
			yield return new TestCaseData(Scene.Shots(), new[] { 1.0, 2.0 }, true).SetName("CountMismatch");
			yield return new TestCaseData(Scene.Shots(), Scene.Ratios, false).SetName("MergeBeforeCalibration");
			// The three-channel shots do not match a one-channel calibration.
			yield return new TestCaseData(Scene.Shots(3), Scene.Ratios, true).SetName("ImagesUnlikeCalibration");
		}

		[TestCaseSource(nameof(ExecuteErrors))]
		public void ExecuteReportsBadInputAndKeepsOutputs(List<CFviImage> images, double[] ratios, bool calibrated) {
			ParserNodeHDR node = Node(images, ratios);
			if (calibrated) {
				node.calibrateLinear(f_imgtype.UC8, 1);
			}
			Exception error = Assert.Catch(() => node.Execute(this, EventArgs.Empty));
			// Only the cases with at least two images and three ratios (merge before calibration,
			// and images unlike the calibration) must fail with FvException. The others may throw
			// any exception.
			if (null != images && 1 < images.Count && null != ratios && 3 == ratios.Length) {
				Assert.That(error, Is.TypeOf<FvException>());
			}
			// On a fresh node, the failed Execute must leave output 1 unset.
			Assert.That(node.DataOut[1].Data, Is.Null);
		}

		/// <summary>
		/// The table lengths are 256 entries for UC8 and 32768 for US16.
		/// </summary>
		[TestCase(f_imgtype.UC8, 256)]
		[TestCase(f_imgtype.US16, 32768)]
		public void CalibrationDataReadsBackTheCalibration(f_imgtype type, int tableLength) {
			ParserNodeHDR node = new ParserNodeHDR();
			node.calibrateLinear(type, 2);
			// CalibrationData is disposable, so the using block releases it. Linear calibration
			// reports 0 images and one table per channel, and channel 1's table must rise.
			using (ParserNodeHDR.CalibrationData data = node.getCalibrationData()) {
				Assert.That(data.ImageType, Is.EqualTo(type));
				Assert.That(data.ImageNum, Is.EqualTo(0));
				Assert.That(data.ChannelNum, Is.EqualTo(2));
				Assert.That(data.ICRFDatas.Select(icrf => icrf.Count), Is.EqualTo(new[] { tableLength, tableLength }));
				AssertRising(data.ICRFDatas[1].ToArray());
			}
		}

		[Test]
		public void CalibrationDataRejectsANodeNeverCalibrated() {
			// A node that was never calibrated has no image type, so reading calibration data
			// throws.
			Assert.That(() => new ParserNodeHDR().getCalibrationData(), Throws.Exception.With.Message.EqualTo("画像型取得エラー"));
		}

		[Test]
		public void RobertsonRejectsCountMismatch() {
			ParserNodeHDR node = new ParserNodeHDR();
			// Robertson checks the ratio count against the image count: here 3 shots meet 2
			// ratios.
			Assert.That(() => node.calibrateRobertson(Scene.Shots(), new[] { 1.0, 2.0 }),
				Throws.Exception.With.Message.EqualTo("露光量の比が画像枚数と一致していません"));
		}
	}
}
