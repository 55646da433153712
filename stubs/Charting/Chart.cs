/*
 * Stand-in for System.Windows.Forms.DataVisualization.Charting off Windows: Mono's copy of that
 * assembly is an empty shell (ChartArea.AxisX is null, nothing is drawn), and no registry serves
 * another for net48. Only what the dialog uses: a Chart control that draws each series as a line
 * inside its chart area's axis range, with the ends of both ranges written at the axes. On Windows
 * the build references the real assembly instead.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace System.Windows.Forms.DataVisualization.Charting {
	public enum SeriesChartType {
		Line
	}

	public class Axis {
		/// <summary>NaN: taken from the data.</summary>
		public double Minimum { get; set; } = double.NaN;

		public double Maximum { get; set; } = double.NaN;
	}

	public class ChartArea {
		public ChartArea() {
		}

		public ChartArea(string name) {
			Name = name;
		}

		public string Name { get; set; } = "";

		public Axis AxisX { get; } = new Axis();

		public Axis AxisY { get; } = new Axis();
	}

	public class Legend {
		public string Name { get; set; } = "";
	}

	public class DataPoint {
		public double XValue { get; set; }

		public double[] YValues { get; set; }
	}

	/// <summary>Points of a series; Changed tells the chart to repaint.</summary>
	public class DataPointCollection : Collection<DataPoint> {
		internal event EventHandler Changed;

		public void AddXY(double x, double y) {
			Add(new DataPoint { XValue = x, YValues = new[] { y } });
		}

		protected override void InsertItem(int index, DataPoint item) {
			base.InsertItem(index, item);
			Changed?.Invoke(this, EventArgs.Empty);
		}

		protected override void ClearItems() {
			base.ClearItems();
			Changed?.Invoke(this, EventArgs.Empty);
		}
	}

	public class Series {
		public string Name { get; set; } = "";

		/// <summary>Name of the chart area; empty: the chart's first area.</summary>
		public string ChartArea { get; set; } = "";

		public string Legend { get; set; } = "";

		public SeriesChartType ChartType { get; set; }

		public string LegendText { get; set; } = "";

		public bool IsVisibleInLegend { get; set; } = true;

		public DataPointCollection Points { get; } = new DataPointCollection();
	}

	/// <summary>Series of a chart; the chart repaints when their points change.</summary>
	public class SeriesCollection : Collection<Series> {
		readonly Chart m_chart;

		internal SeriesCollection(Chart chart) {
			m_chart = chart;
		}

		protected override void InsertItem(int index, Series item) {
			base.InsertItem(index, item);
			item.Points.Changed += (sender, e) => m_chart.Invalidate();
			m_chart.Invalidate();
		}
	}

	public class Chart : Control, ISupportInitialize {
		public Chart() {
			Series = new SeriesCollection(this);
			DoubleBuffered = true;
			ResizeRedraw = true;
			BackColor = Color.White;
		}

		public List<ChartArea> ChartAreas { get; } = new List<ChartArea>();

		public List<Legend> Legends { get; } = new List<Legend>();

		public SeriesCollection Series { get; private set; }

		public void BeginInit() {
		}

		public void EndInit() {
		}

		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);
			if (0 == ChartAreas.Count) {
				return;
			}
			// The areas share the control's height, one above another.
			int areaHeight = ClientSize.Height / ChartAreas.Count;
			for (int a = 0; a < ChartAreas.Count; ++a) {
				ChartArea area = ChartAreas[a];
				List<Series> series = Series.Where(s => s.ChartArea == area.Name
					|| (0 == a && !ChartAreas.Any(other => other.Name == s.ChartArea))).ToList();
				List<DataPoint> all = series.SelectMany(s => s.Points).ToList();
				double minX = Range(area.AxisX.Minimum, all.Select(p => p.XValue), Enumerable.Min);
				double maxX = Range(area.AxisX.Maximum, all.Select(p => p.XValue), Enumerable.Max);
				double minY = Range(area.AxisY.Minimum, all.Select(p => p.YValues[0]), Enumerable.Min);
				double maxY = Range(area.AxisY.Maximum, all.Select(p => p.YValues[0]), Enumerable.Max);
				if (!(maxX > minX)) {
					maxX = minX + 1.0;
				}
				if (!(maxY > minY)) {
					maxY = minY + 1.0;
				}

				Rectangle plot = Rectangle.FromLTRB(60, a * areaHeight + 10,
					ClientSize.Width - 20, (a + 1) * areaHeight - 25);
				if (1 > plot.Width || 1 > plot.Height) {
					continue;
				}
				e.Graphics.DrawRectangle(Pens.Black, plot);
				e.Graphics.DrawString(minY.ToString("G4"), Font, Brushes.Black, 2, plot.Bottom - Font.Height);
				e.Graphics.DrawString(maxY.ToString("G4"), Font, Brushes.Black, 2, plot.Top);
				e.Graphics.DrawString(minX.ToString("G4"), Font, Brushes.Black, plot.Left, plot.Bottom + 2);
				string right = maxX.ToString("G4");
				e.Graphics.DrawString(right, Font, Brushes.Black,
					plot.Right - e.Graphics.MeasureString(right, Font).Width, plot.Bottom + 2);

				e.Graphics.SetClip(plot);
				foreach (Series s in series.Where(s => 1 < s.Points.Count)) {
					PointF[] line = s.Points.Select(p => new PointF(
						(float)(plot.Left + (p.XValue - minX) / (maxX - minX) * plot.Width),
						(float)(plot.Bottom - (p.YValues[0] - minY) / (maxY - minY) * plot.Height))).ToArray();
					e.Graphics.DrawLines(Pens.RoyalBlue, line);
				}
				e.Graphics.ResetClip();
			}
		}

		/// <summary>The axis's own end, or the data's when the axis leaves it at NaN.</summary>
		static double Range(double axisValue, IEnumerable<double> data,
			Func<IEnumerable<double>, double> pick) {
			if (!double.IsNaN(axisValue)) {
				return axisValue;
			}
			return data.Any() ? pick(data) : 0.0;
		}
	}
}
