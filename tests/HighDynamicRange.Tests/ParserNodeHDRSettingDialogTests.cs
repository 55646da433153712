using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using FVIL.Data;
using FVIL.Forms;
using NUnit.Framework;

namespace HighDynamicRange.Tests {
	[Apartment(System.Threading.ApartmentState.STA)]
	public class ParserNodeHDRSettingDialogTests {
		List<CFviImage> m_shots;
		Form m_dialog;

		T Control<T>(string name) {
			return (T)m_dialog.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_dialog);
		}

		void Open(int channels) {
			m_shots = Scene.Shots(channels);
			ParserNodeHDR node = new ParserNodeHDR();
			node.DataIn[0].Data = m_shots;
			node.DataIn[1].Data = Scene.Ratios;
			m_dialog = node.Create(new CFviImageView());
			m_dialog.Show();
			Application.DoEvents();
		}

		[TearDown]
		public void Close() {
			m_dialog?.Dispose();
		}

		[Test]
		public void OpensWithTheConnectedDataListed() {
			Open(1);
			ListView list = Control<ListView>("listViewExpRatios");
			CFviImageView view = Control<CFviImageView>("cFviImageViewMain");
			Assert.That(list.Items.Cast<ListViewItem>().Select(item => item.Text), Is.EqualTo(new[] { "0.25", "1", "4" }));
			Assert.That(list.SelectedIndices.Cast<int>(), Is.EqualTo(new[] { 0 }));
			Assert.That(view.Image, Is.SameAs(m_shots[0]));

			list.Items[2].Selected = true;
			list.Items[0].Selected = false;
			Assert.That(view.Image, Is.SameAs(m_shots[2]));
		}

		[Test]
		public void LinearCalibrationShowsDetailsAndCurve() {
			Open(1);
			Control<Button>("buttonCalibLinear").PerformClick();
			Assert.That(Control<TextBox>("textBoxCalibDetail").Lines, Is.EqualTo(new[] { "画像型: UC8", "画像数: 0", "チャネル数: 1" }));
			Assert.That(Control<Chart>("chartICRF").Series.Single().Points.Count, Is.EqualTo(256));
		}

		[Test]
		public void RobertsonCalibrationShowsEachChannelsCurve() {
			Open(3);
			Control<NumericUpDown>("numericUpDownIterLimit").Value = 5;
			Control<Button>("buttonCalibRobertson").PerformClick();
			Assert.That(Control<TextBox>("textBoxCalibDetail").Lines, Is.EqualTo(new[] { "画像型: UC8", "画像数: 3", "チャネル数: 3" }));

			ComboBox channels = Control<ComboBox>("comboBoxICRFCh");
			Series curve = Control<Chart>("chartICRF").Series.Single();
			Assert.That(channels.Items.Cast<int>(), Is.EqualTo(new[] { 0, 1, 2 }));
			double top = curve.Points.Last().YValues[0];
			channels.SelectedIndex = 2;
			Assert.That(curve.Points.Count, Is.EqualTo(256));
			Assert.That(curve.Points.Last().YValues[0], Is.Not.EqualTo(top));
			Assert.That(curve.Points.Last().YValues[0], Is.GreaterThan(curve.Points[64].YValues[0]));
		}

		[Test]
		public void CloseButtonClosesTheDialog() {
			Open(1);
			Control<Button>("buttonClose").PerformClick();
			Assert.That(m_dialog.IsDisposed, Is.True);
		}
	}
}
