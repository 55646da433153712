/*
 * Stand-in for the maker's FVIL library (not served by any registry): FVIL.Forms.CFviImageView, a
 * Windows Forms control that paints its Image. UC8 pixels are shown as they are; other types are
 * scaled to 8 bits (12/16-bit by their range, DF by the image's maximum).
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FVIL.Data;
using FVIL.GDI;
using fvalgcli;

namespace FVIL.Forms {
	public class CFviImageView : Control {
		CFviImage m_image;
		Bitmap m_bitmap;
		RectangleF m_destination;

		public CFviImageView() {
			DoubleBuffered = true;
			ResizeRedraw = true;
			BackColor = Color.DimGray;
		}

		public CFviDisplay Display {
			get;
			set;
		}

		public CFviImage Image {
			get {
				return m_image;
			}
			set {
				m_image = value;
				m_bitmap?.Dispose();
				m_bitmap = null == value ? null : ToBitmap(value.Pixels);
				if (null != m_bitmap) {
					m_destination = new RectangleF(0, 0, m_bitmap.Width, m_bitmap.Height);
				}
				Invalidate();
			}
		}

		/// <summary>Scales the image to fit the control, keeping its aspect ratio, and centres it.</summary>
		public void FitImageSize() {
			if (null == m_bitmap || 1 > ClientSize.Width || 1 > ClientSize.Height) {
				return;
			}
			float zoom = Math.Min((float)ClientSize.Width / m_bitmap.Width, (float)ClientSize.Height / m_bitmap.Height);
			SizeF size = new SizeF(m_bitmap.Width * zoom, m_bitmap.Height * zoom);
			m_destination = new RectangleF(
				(ClientSize.Width - size.Width) / 2, (ClientSize.Height - size.Height) / 2, size.Width, size.Height);
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);
			if (null != m_bitmap) {
				e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
				e.Graphics.PixelOffsetMode = PixelOffsetMode.Half;
				e.Graphics.DrawImage(m_bitmap, m_destination);
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				m_bitmap?.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>Channel 0 as grey, or channels 0, 1 and 2 as red, green and blue.</summary>
		static Bitmap ToBitmap(FieImage image) {
			double max = FieImage.MaxValue(image.Type);
			if (double.IsNaN(max)) {
				max = Math.Max(double.Epsilon, image.Data.Max());
			}
			int ch = image.Channels;
			Bitmap bitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format24bppRgb);
			BitmapData data = bitmap.LockBits(new Rectangle(0, 0, image.Width, image.Height),
				ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
			byte[] row = new byte[data.Stride];
			for (int y = 0; y < image.Height; ++y) {
				for (int x = 0; x < image.Width; ++x) {
					for (int c = 0; c < 3; ++c) {
						double v = image.Data[(y * image.Width + x) * ch + (3 <= ch ? c : 0)];
						row[3 * x + 2 - c] = (byte)Math.Max(0.0, Math.Min(255.0, Math.Round(v * 255.0 / max)));
					}
				}
				Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, data.Stride);
			}
			bitmap.UnlockBits(data);
			return bitmap;
		}
	}
}
