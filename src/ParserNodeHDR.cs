/*
 * Merges a list of differently exposed images into one double-precision HDR image, then tone-maps
 * it into a viewable LDR image of the input's own type. The images and their exposure ratios come
 * from the two input ports and are paired by position. They are pushed into a native image stack
 * and merged through the m_hdrObj calibration handle. calibrateLinear or calibrateRobertson must
 * set that handle before Execute is useful. CalibrationData reads values back out of that handle
 * into managed lists, and Draw shows the LDR result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml.Serialization;
using FVIL;
using FVIL.Data;
using FVIL.Forms;
using FVIL.Parser;
using fvalgcli;

namespace HighDynamicRange {
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[Serializable()]
	public class ParserNodeHDR : ParserNodeUnit, IParserNodePropertyDialog {

		#region コンストラクタ
		/// <summary>
		/// Calling Setup here gives a freshly created node its two input and two output ports
		/// before any graph wiring happens.
		/// </summary>
		public ParserNodeHDR()
			: base() {
			Name = "複数枚画像からのHDR画像合成";
			this.ImageKey = "";
			this.Setup();
		}

		/// <summary>
		/// XML Desirialaizer用
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected ParserNodeHDR(
			SerializationInfo info,
			StreamingContext context)
			: base(info, context) {
		}
		#endregion
		#region シリアライズ
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData(info, context);
			// GetProperties returns only public properties, and the DeclaringType check keeps just
			// those declared on this exact class: Tonemapping and its two parameters. The m_hdrObj
			// calibration handle is a field, so it is never written to the stream.
			PropertyInfo[] pInfo = GetType().GetProperties();
			for (int i = 0; i < pInfo.Length; i++) {
				if (GetType() == pInfo[i].DeclaringType) {
					info.AddValue(pInfo[i].Name, pInfo[i].GetValue(this, null));
				}
			}
		}

		public override object CopyFrom(object src) {
			return base.CopyFrom(src);
		}
		#endregion
		#region 初期化関連メソッド
		public override void Setup() {
			base.Setup();

			// Ports are rebuilt only when the count differs, so a node restored with two ports
			// keeps the ones it already has.
			if (2 != DataIn.Count) {
				Resize(DataIn, 2);
				// Index 0 takes the images and index 1 one exposure ratio per image; Execute pairs
				// them by list position.
				DataIn[0] = new ParserProperty("画像リスト", null, typeof(IEnumerable<CFviImage>), false);
				DataIn[1] = new ParserProperty("露光量比", null, typeof(IEnumerable<double>), false);
			}

			if (2 != DataOut.Count) {
				Resize(DataOut, 2);
				DataOut[0] = new ParserProperty("HDR画像", null, typeof(CFviImage), false);
				DataOut[1] = new ParserProperty("LDR画像", null, typeof(CFviImage), false);
			}
		}
		#endregion
		#region 破棄系メソッド
		public override void Dispose() {
			base.Dispose();

			// The handle is released only when a calibration call has replaced the initial
			// FHANDLE.Zero.
			if (m_hdrObj != null && FHANDLE.Zero != m_hdrObj) {
				m_hdrObj.Dispose();
			}
		}

		public override void SetupOverlay(CFviImageView view) {
			base.SetupOverlay(view);
		}

		public override void DisposeOverlay(CFviImageView view) {
			base.DisposeOverlay(view);
		}
		#endregion

		/// <summary>
		/// ノード実行時の処理
		/// </summary>
		/// <param name="sender">実行のリクエストを送ったオブジェクト</param>
		/// <param name="e">追加情報を持ったデータ</param>
		public override void Execute(object sender, EventArgs e) {

			int fie_ret = 0;
			// Declared before the try so the finally block reaches it on every exit path,
			// including early validation failures.
			DOUBLE_PTR expRatioVal = DOUBLE_PTR.Zero;
			try {
				IEnumerable<CFviImage> imgList = this.DataIn[0].Data as IEnumerable<CFviImage>;
				if (null == imgList) {
					throw new Exception("入力画像がありません");
				}

				int imgListCount = imgList.Count();
				if (2 > imgListCount) {
					throw new Exception("2枚以上の入力画像が必要です");
				}

				IEnumerable<double> expRatio = this.DataIn[1].Data as IEnumerable<double>;
				if (null == expRatio) {
					throw new Exception("露光量比がありません");
				}
				// Example: three images with two ratios fails here, before any native stack or
				// buffer is allocated.
				if (expRatio.Count() != imgListCount) {
					throw new Exception(string.Format(
						"露光量比の個数 {0} が入力画像の枚数 {1} と一致しません",
						expRatio.Count(), imgListCount));
				}

				// Output dimensions, pixel type and channel count come from the first image only.
				int picWidth = imgList.First().HorzSize;
				int picHeight = imgList.First().VertSize;
				ImageType imgType = imgList.First().ImageType;
				int imgCh = imgList.First().Channel;

				// The stack is disposed when the using block ends, after both the merge and the
				// tone mapping have finished.
				using (FHANDLE imgStackPtr = api.fnFIE_imgstack_alloc(f_imgstack_add_img_mode.HANDLE, true)) {
					foreach (var itr in imgList) {
						fie_ret = api.fnFIE_imgstack_push_back(imgStackPtr, itr.GetFIERoot());
						if (0 != fie_ret) {
							throw new FvException((f_err)fie_ret);
						}
					}

					expRatioVal = DOUBLE_PTR.alloc(imgListCount);
					for (int i = 0; i < imgListCount; ++i) {
						expRatioVal[i] = expRatio.ElementAt(i);
					}

					// The HDR result is always of type DF, while the LDR result keeps the type of
					// the inputs.
					CFviImage hdrImage = new CFviImage(picWidth, picHeight, ImageType.DF, imgCh, 1);
					CFviImage ldrImage = new CFviImage(picWidth, picHeight, imgType, imgCh, 1);
					FHANDLE hdrImagePtr = hdrImage.GetFIERoot();
					FHANDLE ldrImagePtr = ldrImage.GetFIERoot();

					// Merging uses m_hdrObj. Only calibrateLinear and calibrateRobertson assign
					// it, so until one of them has run it still holds FHANDLE.Zero.
					fie_ret = api.fnFIE_hdr_execute(
						this.m_hdrObj, imgStackPtr, hdrImagePtr, expRatioVal);
					if (0 != fie_ret) {
						throw new FvException((f_err)fie_ret);
					}

					switch (this.Tonemapping) {
						case TonemappingMethod.Gamma:
							fie_ret = api.fnFIE_hdr_tonemap_gamma(
								hdrImagePtr, ldrImagePtr, this.TonemappingParamGamma);
							break;
						case TonemappingMethod.Hood:
							fie_ret = api.fnFIE_hdr_tonemap_hood(
								hdrImagePtr, ldrImagePtr, this.TonemappingParamAlpha);
							break;
						// Reached only for values outside the two enum members, for example an
						// integer cast to TonemappingMethod.
						default:
							throw new NotImplementedException(
								string.Format("未実装のトーンマッピング手法です: {0}", Tonemapping));
					}

					if (0 != fie_ret) {
						throw new FvException((f_err)fie_ret);
					}

					// Both outputs are assigned only after every native call has succeeded. Any
					// exception leaves the previous outputs in place.
					DataOut[0].Data = hdrImage;
					DataOut[1].Data = ldrImage;
				}
			}
			catch (Exception ex) {
				throw ex;
			}
			finally {
				expRatioVal.Dispose();
			}
		}

		/// <summary>
		/// ノード更新時の処理
		/// </summary>
		/// <param name="sender">実行のリクエストを送ったオブジェクト</param>
		/// <param name="e">追加情報を持ったデータ</param>
		public override void Update(object sender, EventArgs e) {
			base.Update(sender, e);
			// Every update reruns the full stack, merge and tone-mapping sequence.
			this.Execute(sender, e);
		}

		/// <summary>
		/// ノード実行前の処理
		/// </summary>
		/// <param name="sender">実行のリクエストを送ったオブジェクト</param>
		/// <param name="e">追加情報を持ったデータ</param>
		public override void Prepare(object sender, EventArgs e) {
			base.Prepare(sender, e);
		}

		/// <summary>
		/// 実行前の状態に戻す
		/// </summary>
		/// <param name="sender">実行のリクエストを送ったオブジェクト</param>
		/// <param name="e">追加情報を持ったデータ</param>
		public override void Restore(object sender, EventArgs e) {
			base.Restore(sender, e);
		}

		/// <summary>
		/// 最初の状態に戻す
		/// </summary>
		/// <param name="sender">実行のリクエストを送ったオブジェクト</param>
		/// <param name="e">追加情報を持ったデータ</param>
		public override void Reset(object sender, EventArgs e) {
			base.Reset(sender, e);
		}

		/// <summary>
		/// 描画時のオーバーレイ表示処理
		/// </summary>
		/// <param name="view">オーバーレイ表示対象のビュー</param>
		public override void Draw(CFviImageView view) {
			Clear(view);

			// 再生対象の画像を切り替える
			if (null != this.DataOut[1] &&
			    this.DataOut[1].Data is CFviImage) {
				view.Image = this.DataOut[1].Data as CFviImage;
			}
		}

		/// <summary>
		/// ビューのオーバーレイ表示をクリアする
		/// </summary>
		/// <param name="view">オーバーレイ表示対象のビュー</param>
		public override void Clear(CFviImageView view) {
			base.Clear(view);
		}

		/// <summary>
		/// ノードの表示レベルを変更する
		/// </summary>
		/// <param name="level">表示レベル</param>
		public override void ChangeVisibleLevel(VisibleLevel level) {
			base.ChangeVisibleLevel(level);
		}

		[Category("トーンマッピング")]
		[DisplayName("手法")]
		public TonemappingMethod Tonemapping {
			get;
			set;
		} = TonemappingMethod.Gamma;

		private double _tonemappingParamGamma = 2.2;
		[Category("トーンマッピング")]
		[DisplayName("手法Gammaのときのパラメータ")]
		[Description("ガンマ変換に用いられる値です。" +
			"0より大きい値を入力してください。" +
			"推奨値：2.2")]
		public double TonemappingParamGamma {
			get {
				return this._tonemappingParamGamma;
			}
			set {
				// Non-positive values are dropped silently; for example, setting 0 leaves the
				// previous value, 2.2 by default.
				if (0.0 < value) {
					this._tonemappingParamGamma = value;
				}
			}
		}

		private double _tonemappingParamAlpha = -1.0;
		[Category("トーンマッピング")]
		[DisplayName("手法Hoodのときのパラメータ")]
		[Description("濃度値 x を 1 / ( 1 + x ^ { 本パラメータ - 1}) に変換します。" +
			"-1 のときは自動計算されます。" +
			"手動で指定するときには 0 以上 1 未満の範囲で入力してください")]
		public double TonemappingParamAlpha {
			get {
				return this._tonemappingParamAlpha;
			}
			set {
				// Accepts exactly -1 (automatic) or values from 0 up to but not including 1.
				// Setting 1.0 or -0.5 keeps the old value.
				if (value == -1.0 ||
				   (0.0 <= value && 1.0 > value)) {
					this._tonemappingParamAlpha = value;
				}
			}
		}

		/// <summary>
		/// GUI メニューからパラメータ変更
		/// </summary>
		/// <param name="view">オーバーレイ表示対象のビュー</param>
		/// <param name="options"></param>
		public Form Create(CFviImageView view, params object[] options) {
			// The dialog receives this node, so settings it changes act on this instance.
			return new ParserNodeHDRSettingDialog(this);
		}

		/// <summary>
		/// Native calibration handle shared by Execute, getCalibrationData and Dispose. Each
		/// calibrate call releases the previous handle and overwrites it.
		/// </summary>
		FHANDLE m_hdrObj = FHANDLE.Zero;
		/// <summary>
		/// Builds the calibration from the pixel type and channel count alone, without sample
		/// images. The native error code comes back through err.
		/// </summary>
		internal void calibrateLinear(f_imgtype imgType, int channelNum) {
			int err = 0;
			if (m_hdrObj != null && FHANDLE.Zero != m_hdrObj) {
				m_hdrObj.Dispose();
			}
			this.m_hdrObj = api.fnFIE_hdr_calibrate_linear(imgType, channelNum, ref err);
			if (0 != err) {
				throw new FvException(err);
			}
		}

		/// <summary>
		/// iterLimit and earlyStopThre are passed straight to the native Robertson calibration; the
		/// defaults are 30 iterations and 0.01.
		/// </summary>
		internal void calibrateRobertson(
			IEnumerable<CFviImage> imageList, IEnumerable<double> expRatioList,
			int iterLimit = 30, double earlyStopThre = 0.01) {

			DOUBLE_PTR expRatio = DOUBLE_PTR.Zero;
			try {
				int err = 0;
				int imageNum = imageList.Count();
				if (2 > imageNum) {
					throw new Exception("2 枚以上の画像が必要です");
				}
				if (expRatioList.Count() != imageNum) {
					throw new Exception("露光量の比が画像枚数と一致していません");
				}

				using (FHANDLE imgStack = api.fnFIE_imgstack_alloc(
					f_imgstack_add_img_mode.HANDLE, true)) {

					expRatio = DOUBLE_PTR.alloc(imageNum);
					// Image i and ratio i are handled in the same pass, so the stack order and the
					// ratio buffer stay aligned.
					for (int i = 0; i < imageNum; ++i) {
						err = api.fnFIE_imgstack_push_back(
							imgStack, imageList.ElementAt(i).GetFIERoot());
						if (0 != err) {
							throw new FvException((f_err)err);
						}

						expRatio[i] = expRatioList.ElementAt(i);
					}

					if (m_hdrObj != null && FHANDLE.Zero != m_hdrObj) {
						m_hdrObj.Dispose();
					}
					// The resulting handle outlives the temporary stack, which is disposed when
					// the using block ends.
					this.m_hdrObj = api.fnFIE_hdr_calibrate_robertson(
						imgStack, expRatio, iterLimit, earlyStopThre, ref err);
					if (0 != err) {
						throw new FvException((f_err)err);
					}
				}
			}
			catch (Exception ex) {
				throw ex;
			}
			finally {
				expRatio.Dispose();
			}
		}

		internal ParserNodeHDR.CalibrationData getCalibrationData() {
			try {
				return new ParserNodeHDR.CalibrationData(this.m_hdrObj);
			}
			catch (Exception ex) {
				throw ex;
			}
		}

		public enum TonemappingMethod {
			Hood,
			Gamma
		}

		/// <summary>
		/// Holds the image type, image count, channel count and one value list per channel, read
		/// from a calibration handle.
		/// </summary>
		internal class CalibrationData : IDisposable {
			internal f_imgtype ImageType {
				get;
				private set;
			}

			internal int ImageNum {
				get;
				private set;
			}

			internal int ChannelNum {
				get;
				private set;
			}

			internal List<List<double>> ICRFDatas {
				get;
				private set;
			}

			internal CalibrationData() {
				this.ICRFDatas = new List<List<double>>();
			}

			internal CalibrationData(FHANDLE hdrObj) :
				this() {
				DOUBLE_PTR icrfVal = DOUBLE_PTR.Zero;
				try {
					f_imgtype imgType = api.fnFIE_hdr_get_imgtype(hdrObj);
					// Each native getter signals failure with -1, so every value is checked before
					// it is stored.
					if ((f_imgtype)(-1) == imgType) {
						throw new Exception("画像型取得エラー");
					}
					this.ImageType = imgType;

					int imageNum = api.fnFIE_hdr_get_num_images(hdrObj);
					if (-1 == imageNum) {
						throw new Exception("画像枚数取得エラー");
					}
					this.ImageNum = imageNum;
					int chNum = api.fnFIE_hdr_get_channels(hdrObj);
					if (-1 == chNum) {
						throw new Exception("チャネル数取得エラー");
					}
					this.ChannelNum = chNum;

					// Buffer capacity depends on the pixel type; any type other than UC8, US12 or
					// US16 is rejected.
					int fetchSize = 0;
					switch (this.ImageType) {
						case f_imgtype.UC8:
							fetchSize = 256;
							break;
						case f_imgtype.US12:
						case f_imgtype.US16:
							fetchSize = 32768;
							break;
						default:
							throw new Exception(
								string.Format("サポートされない画像型です: {0}", imgType));
					}

					icrfVal = DOUBLE_PTR.alloc(fetchSize);
					for (int i = 0; i < chNum; ++i) {
						// icrfSize is reset for each channel because the call overwrites it with
						// the number of values it wrote. Only that many values are copied.
						int icrfSize = fetchSize;
						int fie_ret = api.fnFIE_hdr_get_icrf(hdrObj, i, icrfVal, ref icrfSize);
						if (0 != fie_ret) {
							throw new FvException((f_err)fie_ret);
						}

						List<double> icrf = new List<double>();
						for (int k = 0; k < icrfSize; ++k) {
							icrf.Add(icrfVal[k]);
						}
						this.ICRFDatas.Add(icrf);
					}
				}
				catch (FvException e) {
					// Native errors are rewrapped with a prefix, with the original kept as the
					// inner exception.
					throw new Exception("ICRFデータ取得エラー: " + e.Message, e);
				}
				catch (Exception e) {
					throw e;
				}
				finally {
					icrfVal.Dispose();
				}
			}
			#region IDisposable Support

			/// <summary>
			/// Only the managed lists are cleared; no native resource is held here.
			/// </summary>
			public void Dispose() {
				foreach (var itr in this.ICRFDatas) {
					itr.Clear();
				}
				this.ICRFDatas.Clear();
			}
			#endregion
		}
	}
}
