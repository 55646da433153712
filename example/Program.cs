/*
 * Example program that does the host editor's part for the two nodes: it loads the images and
 * exposure ratios named on its command line, wires them into a ParserNodeHDR and a
 * ParserNodeHDRMertens, and shows a window to open the HDR settings dialog, run each node and
 * change their settings.
 * Usage: HighDynamicRange.Example a.bmp 0.25 b.bmp 1 c.bmp 4
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using FVIL.Data;
using FVIL.Forms;
using FVIL.Parser;

namespace HighDynamicRange.Example {
	static class Program {
		[STAThread]
		static int Main(string[] args) {
			List<CFviImage> images = new List<CFviImage>();
			List<double> ratios = new List<double>();
			for (int i = 0; i + 1 < args.Length; i += 2) {
				double ratio;
				if (!double.TryParse(args[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out ratio)) {
					break;
				}
				images.Add(new CFviImage(args[i]));
				ratios.Add(ratio);
			}
			if (0 == args.Length || images.Count * 2 != args.Length) {
				Console.Error.WriteLine("Usage: HighDynamicRange.Example image.bmp ratio [image.bmp ratio ...]");
				return 1;
			}

			ParserNodeHDR hdr = new ParserNodeHDR();
			hdr.DataIn[0].Data = images;
			hdr.DataIn[1].Data = ratios;
			ParserNodeHDRMertens mertens = new ParserNodeHDRMertens();
			mertens.DataIn[0].Data = images;

			Application.EnableVisualStyles();
			Application.Run(new MainForm(hdr, mertens));
			return 0;
		}
	}

	class MainForm : Form {
		readonly CFviImageView m_view = new CFviImageView { Dock = DockStyle.Fill };

		internal MainForm(ParserNodeHDR hdr, ParserNodeHDRMertens mertens) {
			Text = "HighDynamicRange";
			ClientSize = new Size(1000, 640);
			FlowLayoutPanel side = new FlowLayoutPanel {
				Dock = DockStyle.Right, Width = 320, FlowDirection = FlowDirection.TopDown, WrapContents = false
			};
			side.Controls.Add(Grid(hdr));
			side.Controls.Add(Grid(mertens));
			side.Controls.Add(Button("HDR 設定...", () => {
				using (Form dialog = hdr.Create(m_view)) {
					dialog.ShowDialog(this);
				}
			}));
			side.Controls.Add(Button("HDR 実行", () => Run(hdr)));
			side.Controls.Add(Button("Mertens 実行", () => Run(mertens)));
			Controls.Add(m_view);
			Controls.Add(side);
		}

		static PropertyGrid Grid(ParserNodeUnit node) {
			return new PropertyGrid { SelectedObject = node, Width = 310, Height = 220, ToolbarVisible = false };
		}

		static Button Button(string text, Action action) {
			Button button = new Button { Text = text, Width = 310, Height = 36 };
			button.Click += (sender, e) => {
				try {
					action();
				}
				catch (Exception ex) {
					MessageBox.Show(ex.Message, text);
				}
			};
			return button;
		}

		/// <summary>Reruns the node and shows its result, as the editor does after a change.</summary>
		void Run(ParserNodeUnit node) {
			node.Update(this, EventArgs.Empty);
			node.Draw(m_view);
			m_view.FitImageSize();
			m_view.Refresh();
		}
	}
}
