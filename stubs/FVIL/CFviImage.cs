/*
 * Stand-in for the maker's FVIL library (not served by any registry): FVIL.Data.CFviImage, an
 * image whose pixels live in an fvalgcli image reached through GetFIERoot(). It reads and writes
 * uncompressed .bmp files: 8-bit grey as one channel, 24-bit colour as three (R, G, B).
 */
using System;
using System.IO;
using System.Linq;
using fvalgcli;

namespace FVIL.Data {
	public class CFviImage {
		readonly FHANDLE m_root;

		internal FieImage Pixels {
			get { return FieImage.Of(m_root); }
		}

		public CFviImage(int width, int height, ImageType type, int channel, int depth) {
			if (1 > width || 1 > height || 1 > channel || !Enum.IsDefined(typeof(ImageType), type)) {
				throw new FvException(f_err.F_ERR_INVALID_PARAM);
			}
			m_root = new FHANDLE(new FieImage(width, height, (f_imgtype)type, channel));
		}

		/// <summary>Loads a .bmp file.</summary>
		public CFviImage(string path) {
			using (BinaryReader reader = new BinaryReader(File.OpenRead(path))) {
				if ('B' != reader.ReadByte() || 'M' != reader.ReadByte()) {
					throw new FvException(f_err.F_ERR_INVALID_IMAGE);
				}
				reader.BaseStream.Seek(10, SeekOrigin.Begin);
				int dataOffset = reader.ReadInt32();
				int headerSize = reader.ReadInt32();
				int width = reader.ReadInt32();
				int height = reader.ReadInt32();
				reader.ReadInt16();
				int bits = reader.ReadInt16();
				int compression = reader.ReadInt32();
				if (0 != compression || (8 != bits && 24 != bits) || 1 > width || 0 == height) {
					throw new FvException(f_err.F_ERR_INVALID_IMAGE);
				}

				byte[][] palette = new byte[256][];
				reader.BaseStream.Seek(14 + headerSize, SeekOrigin.Begin);
				for (int i = 0; 8 == bits && i < 256 && reader.BaseStream.Position + 4 <= dataOffset; ++i) {
					palette[i] = reader.ReadBytes(4);
				}
				// An 8-bit file is grey when its palette is; any other palette gives colour.
				bool grey = 8 == bits && palette.All(c => null == c || (c[0] == c[1] && c[1] == c[2]));
				int channel = grey ? 1 : 3;
				int rows = Math.Abs(height);
				FieImage image = new FieImage(width, rows, f_imgtype.UC8, channel);
				m_root = new FHANDLE(image);

				int stride = (width * bits / 8 + 3) / 4 * 4;
				reader.BaseStream.Seek(dataOffset, SeekOrigin.Begin);
				for (int r = 0; r < rows; ++r) {
					byte[] row = reader.ReadBytes(stride);
					int y = 0 < height ? rows - 1 - r : r;
					for (int x = 0; x < width; ++x) {
						byte[] bgr = 24 == bits ? new[] { row[3 * x], row[3 * x + 1], row[3 * x + 2] }
							: (palette[row[x]] ?? new byte[] { row[x], row[x], row[x] });
						for (int c = 0; c < channel; ++c) {
							image.Data[(y * width + x) * channel + c] = bgr[2 - c];
						}
					}
				}
			}
		}

		public int HorzSize {
			get { return Pixels.Width; }
		}

		public int VertSize {
			get { return Pixels.Height; }
		}

		public ImageType ImageType {
			get { return (ImageType)Pixels.Type; }
		}

		public int Channel {
			get { return Pixels.Channels; }
		}

		public FHANDLE GetFIERoot() {
			return m_root;
		}

		/// <summary>Writes a .bmp file; only UC8 images of one or three channels fit one.</summary>
		public void Save(string path) {
			FieImage image = Pixels;
			if (f_imgtype.UC8 != image.Type || (1 != image.Channels && 3 != image.Channels)) {
				throw new FvException(f_err.F_ERR_INVALID_IMAGE);
			}
			int bits = 8 * image.Channels;
			int stride = (image.Width * image.Channels + 3) / 4 * 4;
			int paletteSize = 8 == bits ? 1024 : 0;
			int dataOffset = 54 + paletteSize;
			using (BinaryWriter writer = new BinaryWriter(File.Create(path))) {
				writer.Write((byte)'B');
				writer.Write((byte)'M');
				writer.Write(dataOffset + stride * image.Height);
				writer.Write(0);
				writer.Write(dataOffset);
				writer.Write(40);
				writer.Write(image.Width);
				writer.Write(image.Height);
				writer.Write((short)1);
				writer.Write((short)bits);
				writer.Write(0);
				writer.Write(stride * image.Height);
				writer.Write(2835);
				writer.Write(2835);
				writer.Write(0);
				writer.Write(0);
				for (int i = 0; i < paletteSize / 4; ++i) {
					writer.Write(new byte[] { (byte)i, (byte)i, (byte)i, 0 });
				}
				for (int y = image.Height - 1; 0 <= y; --y) {
					byte[] row = new byte[stride];
					for (int x = 0; x < image.Width; ++x) {
						for (int c = 0; c < image.Channels; ++c) {
							row[x * image.Channels + image.Channels - 1 - c] =
								(byte)image.Data[(y * image.Width + x) * image.Channels + c];
						}
					}
					writer.Write(row);
				}
			}
		}
	}
}
