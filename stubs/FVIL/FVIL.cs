/*
 * Stand-in for the maker's FVIL library (not served by any registry): its exception, its image
 * types and the display settings class that the dialog's designer file names.
 */
using System;
using fvalgcli;

namespace FVIL {
	/// <summary>An error reported by the image library.</summary>
	public class FvException : Exception {
		public FvException(f_err errorCode)
			: base("FVIL error: " + errorCode) {
		}

		public FvException(int errorCode)
			: this((f_err)errorCode) {
		}
	}

	/// <summary>Pixel types; the values are those of fvalgcli.f_imgtype.</summary>
	public enum ImageType {
		UC8 = f_imgtype.UC8,
		US16 = f_imgtype.US16,
		DF = f_imgtype.DF
	}
}

namespace FVIL.GDI {
	/// <summary>Display settings of an image view; the stand-in view has none to offer, and null means none.</summary>
	[Serializable]
	public class CFviDisplay {
	}
}
