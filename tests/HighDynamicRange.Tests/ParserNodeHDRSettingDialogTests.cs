/*
 * Drives the HDR node's settings dialog as a real WinForms form on an STA thread. Open builds
 * shots, feeds them and their ratios into a ParserNodeHDR, creates the dialog with Create, shows
 * it and pumps messages. Control reads the dialog's private fields by name through reflection.
 * Click presses a button while a timer answers the modal windows its handler opens. The tests
 * cover the listed ratios and image selection, saving to and loading from a temporary folder under
 * a comma-decimal culture, calibration messages and curves, and closing. TearDown disposes the
 * dialog and deletes the temporary folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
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
		/// <summary>
		/// The folder gets a random name under the temp path and is created only by saves, so
		/// TearDown deletes it only when it exists.
		/// </summary>
		readonly string m_folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

		T Control<T>(string name) {
			// GetField returns null for an unknown name, so a renamed control fails here with a
			// NullReferenceException rather than an assertion.
			return (T)m_dialog.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_dialog);
		}

		static IEnumerable<string> Rows(ListView list) {
			return list.Items.Cast<ListViewItem>().Select(item => item.Text);
		}

		void Open(int channels, double[] ratios = null) {
			m_shots = Scene.Shots(channels, ratios);
			ParserNodeHDR node = new ParserNodeHDR();
			node.DataIn[0].Data = m_shots;
			// With no ratios given, both the shots and the ratios fall back to Scene.Ratios, so
			// their counts match.
			node.DataIn[1].Data = ratios ?? Scene.Ratios;
			m_dialog = node.Create(new CFviImageView());
			m_dialog.Show();
			// Processes the shown form's pending messages before the tests read its controls.
			Application.DoEvents();
		}

		/// <summary>
		/// Clicks the button and answers the modal windows that its handler opens, as a user would:
		/// the folder dialog with folder and OK, each message box with OK. Returns the messages
		/// shown. It reaches into Mono's dialog forms, so it runs under Mono only.
		/// </summary>
		List<string> Click(string button, string folder = null) {
			List<string> messages = new List<string>();
			BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
			// This is the WinForms Timer: its Tick runs on the UI thread inside the modal loop
			// that PerformClick enters, so it can answer dialogs that would otherwise block the
			// click. Leaving the using block disposes the timer and stops it.
			using (Timer timer = new Timer { Interval = 20 }) {
				timer.Tick += (sender, e) => {
					// ToList takes a snapshot, because closing forms changes OpenForms while the
					// loop runs.
					foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f != m_dialog && f.Visible).ToList()) {
						FolderBrowserDialog folderDialog = form.GetType().GetField("owner", flags)?.GetValue(form) as FolderBrowserDialog;
						FieldInfo text = form.GetType().GetField("msgbox_text", flags);
						if (null != folderDialog) {
							// Writing the private selectedPath field stands for the user picking
							// the folder. It is null for buttons that need no folder.
							typeof(FolderBrowserDialog).GetField("selectedPath", flags).SetValue(folderDialog, folder);
						}
						else if (null != text) {
							messages.Add((string)text.GetValue(form));
						}
						// Setting DialogResult on a modal form closes it with OK, for folder
						// dialogs and message boxes alike.
						form.DialogResult = DialogResult.OK;
					}
				};
				timer.Start();
				Control<Button>(button).PerformClick();
			}
			return messages;
		}

		[TearDown]
		public void Close() {
			m_dialog?.Dispose();
			if (Directory.Exists(m_folder)) {
				Directory.Delete(m_folder, true);
			}
		}

		[Test]
		public void OpensWithTheConnectedDataListed() {
			Open(1);
			ListView list = Control<ListView>("listViewExpRatios");
			CFviImageView view = Control<CFviImageView>("cFviImageViewMain");
			// At open, the rows list the ratios, the first row is selected and the view shows the
			// first shot.
			Assert.That(Rows(list), Is.EqualTo(new[] { "0.25", "1", "4" }));
			Assert.That(list.SelectedIndices.Cast<int>(), Is.EqualTo(new[] { 0 }));
			Assert.That(view.Image, Is.SameAs(m_shots[0]));

			// The view follows the selection, so after this change it shows the third shot.
			list.Items[2].Selected = true;
			list.Items[0].Selected = false;
			Assert.That(view.Image, Is.SameAs(m_shots[2]));
		}

		[Test]
		public void SavingTwiceKeepsOneRowPerImage() {
			Open(1);
			// Neither save shows a message. The second save into the same folder overwrites,
			// leaving three bitmaps and a CSV with exactly one line per image.
			Assert.That(Click("buttonSaveCurrentData", m_folder), Is.Empty);
			Assert.That(Click("buttonSaveCurrentData", m_folder), Is.Empty);
			Assert.That(Directory.GetFiles(m_folder).Select(Path.GetFileName).OrderBy(name => name),
				Is.EqualTo(new[] { "00.bmp", "01.bmp", "02.bmp", "exp_ratio.csv" }));
			Assert.That(File.ReadAllLines(Path.Combine(m_folder, "exp_ratio.csv")).Length, Is.EqualTo(3));
		}

		/// <summary>Runs where the decimal mark is the comma that also parts the CSV's columns.</summary>
		[Test, SetCulture("de-DE")]
		public void LoadingReadsASavedFolderMovedElsewhere() {
			Open(1);
			// The folder name contains a comma, and under de-DE the decimal mark is a comma too.
			string saved = Path.Combine(m_folder, "saved, 1");
			string moved = Path.Combine(m_folder, "moved");
			Click("buttonSaveCurrentData", saved);
			// Loading must find the images in the folder where they now lie, not where they were
			// saved.
			Directory.Move(saved, moved);
			Assert.That(Click("buttonLoadData", moved), Is.Empty);

			ListView list = Control<ListView>("listViewExpRatios");
			Assert.That(Control<RadioButton>("radioButtonLoadedData").Checked, Is.True);
			// Rows are formatted in the current culture, so 0.25 appears as "0,25".
			Assert.That(Rows(list), Is.EqualTo(new[] { "0,25", "1", "4" }));
			Assert.That(Control<CFviImageView>("cFviImageViewMain").Image.Pixels.Data, Is.EqualTo(m_shots[0].Pixels.Data));

			// With 01.bmp missing, the load shows one message naming the skipped file and drops
			// that image's row.
			File.Delete(Path.Combine(moved, "01.bmp"));
			Assert.That(Click("buttonLoadData", moved), Is.EqualTo(new[] { "画像ファイルが見つからなかったためスキップしました: " + Environment.NewLine + "01.bmp" }));
			Assert.That(Rows(list), Is.EqualTo(new[] { "0,25", "4" }));
			// m_folder now holds only the moved subfolder and no CSV, which gives the no-CSV
			// message.
			Assert.That(Click("buttonLoadData", m_folder), Is.EqualTo(new[] { "露光量比の保存されたcsvファイルがありません" }));
		}

		[Test]
		public void CalibrationStopsAtTooFewImages() {
			Open(1, new[] { 1.0 });
			// With a single shot, linear calibration shows one message and leaves the detail box
			// empty.
			Assert.That(Click("buttonCalibLinear"), Is.EqualTo(new[] { "入力画像は2枚以上必要です" }));
			Assert.That(Control<TextBox>("textBoxCalibDetail").Text, Is.Empty);
		}

		[Test]
		public void LinearCalibrationShowsDetailsAndCurve() {
			Open(1);
			Control<Button>("buttonCalibLinear").PerformClick();
			// Linear calibration reports image type UC8, image count 0 and one channel, and plots
			// one point per UC8 level.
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
			// Scene divides channel c's exposure by 1 + c, so the channels differ. The top of
			// channel 0's curve is recorded here; choosing channel 2 refills the same single
			// series, which must change its top value and still rise.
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
			// The close button must dispose the form, not just hide it.
			Assert.That(m_dialog.IsDisposed, Is.True);
		}
	}
}
