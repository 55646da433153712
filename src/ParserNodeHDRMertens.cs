/*
 * Blends a list of same-sized, single-channel UC8 exposures into one 8-bit image with the native
 * Mertens fusion, without exposure ratios or calibration. The images from the single input port
 * are pushed into a native stack, fused, and the result is placed on the single output port.
 * PyramidLevelLimit is the only setting, and Update reruns the whole fusion. Draw shows the fused
 * image.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;
using FVIL;
using FVIL.Data;
using FVIL.Forms;
using FVIL.Parser;
using fvalgcli;

namespace HighDynamicRange {
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[Serializable()]
	public class ParserNodeHDRMertens : ParserNodeUnit {
		#region パラメータ
		/// <summary>
		/// -1 is the default, and any positive value is also accepted; 0 or other negative values
		/// are ignored, keeping the previous limit.
		/// </summary>
		private int _pyramidLevelLimit = -1;
		[Category("パラメータ")]
		[DisplayName("ピラミッドの深さ上限")]
		public int PyramidLevelLimit {
			get {
				return this._pyramidLevelLimit;
			}
			set {
				if (-1 == value || 0 < value) {
					this._pyramidLevelLimit = value;
				}
			}
		}
		#endregion

		#region コンストラクタ
		public ParserNodeHDRMertens()
			: base() {
			Name = "複数枚画像からのMertensによる画像合成（Exposure fusion）";
			this.ImageKey = "";
			this.Setup();
		}

		/// <summary>
		/// XML Desirialaizer用
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected ParserNodeHDRMertens(
			SerializationInfo info,
			StreamingContext context)
			: base(info, context) {
		}
		#endregion
		#region シリアライズ
		/// <summary>
		/// Only PyramidLevelLimit is declared on this class, so it is the only extra value
		/// serialized.
		/// </summary>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData(info, context);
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

			// Ports are recreated only when the count differs from one, so restored nodes keep the
			// port they already have.
			if (1 != DataIn.Count) {
				Resize(DataIn, 1);
				DataIn[0] = new ParserProperty("画像リスト", null, typeof(IEnumerable<CFviImage>), false);

			}

			if (1 != DataOut.Count) {
				Resize(DataOut, 1);
				DataOut[0] = new ParserProperty("LDR画像", null, typeof(CFviImage), false);
			}
		}
		#endregion
		#region 破棄系メソッド
		public override void Dispose() {
			base.Dispose();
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
			try {
				IEnumerable<CFviImage> imgList = this.DataIn[0].Data as IEnumerable<CFviImage>;
				if (null == imgList) {
					throw new Exception("入力画像がありません");
				}

				// Fusion needs at least two exposures; a list of one fails here.
				int imgListCount = imgList.Count();
				if (2 > imgListCount) {
					throw new Exception("複数枚の画像が必要です");
				}

				int picWidth = imgList.First().HorzSize;
				int picHeight = imgList.First().VertSize;
				ImageType imgType = imgList.First().ImageType;
				int imgCh = imgList.First().Channel;
				// The channel and type check looks only at the first image; the rest are pushed as
				// they are.
				if (1 == imgCh && ImageType.UC8 == imgType) {

					// The stack lives only for this fusion call and is disposed when the using
					// block ends.
					using (FHANDLE imgStackPtr =
						api.fnFIE_imgstack_alloc(f_imgstack_add_img_mode.HANDLE, true)) {

						foreach (var itr in imgList) {

							fie_ret = api.fnFIE_imgstack_push_back(imgStackPtr,
								itr.GetFIERoot());

							if (0 != fie_ret) {
								throw new FvException((f_err)fie_ret);
							}
						}

						// The output matches the first image's size, and is therefore also UC8
						// with one channel.
						CFviImage ldrImage = new CFviImage(picWidth, picHeight, imgType, imgCh, 1);
						FHANDLE ldrImagePtr = ldrImage.GetFIERoot();

						// The pyramid limit is passed unchanged, including -1.
						fie_ret = api.fnFIE_hdr_mertens(imgStackPtr,
							ldrImagePtr, this.PyramidLevelLimit);
						if (0 != fie_ret) {
							throw new FvException((f_err)fie_ret);
						}

						// The output is assigned only after the native call succeeds; on failure
						// the previous result remains.
						DataOut[0].Data = ldrImage;

					}
				} else {
					throw new Exception(
						"Mertens の手法では、入力画像はチャネル数 1 で画像型 UC8 のみに対応しています");
				}
			}
			catch (Exception ex) {
				throw ex;
			}
		}

		/// <summary>
		/// ノード更新時の処理
		/// </summary>
		/// <param name="sender">実行のリクエストを送ったオブジェクト</param>
		/// <param name="e">追加情報を持ったデータ</param>
		public override void Update(object sender, EventArgs e) {
			base.Update(sender, e);
			// Each update repeats validation, stacking and fusion from scratch.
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

			// The view switches to the fused image only when the output port holds a CFviImage.
			if (null != this.DataOut[0] &&
			    this.DataOut[0].Data is CFviImage) {
				view.Image = this.DataOut[0].Data as CFviImage;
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
	}
}
