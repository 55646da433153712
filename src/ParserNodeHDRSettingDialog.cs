/*
 * Runs the HDR calibration dialog for one ParserNodeHDR node. Images and exposure ratios come
 * either from the node's two inputs (the connected set) or from a folder of bitmaps plus
 * exp_ratio.csv (the loaded set). Two radio buttons pick the active set, and the list view, image
 * viewer and calibration buttons all read from that set. After linear or Robertson calibration
 * succeeds, the node's calibration data is fetched and kept in m_currentCalibData, and the chosen
 * channel's inverse response curve is drawn into one chart area and one series. The chart area and
 * series are created once on Load and then reused for every redraw.
 */
using FVIL.Data;
using FVIL.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace HighDynamicRange
{
    /**  HDRの設定ダイアログ  **/
    public partial class ParserNodeHDRSettingDialog : Form
    {
        /**  キャリブレーションを実行する HDR  **/
        private ParserNodeHDR m_parserNode = null;
        /**  現在のキャリブレーション結果データ  **/
        private ParserNodeHDR.CalibrationData m_currentCalibData = null;

        /**  現在のICRFグラフのチャート面  **/
        private ChartArea m_currentICRFChartArea = null;
        /**  現在のICRFグラフのデータ系列  **/
        private Series m_currentICRFSeries = null;

        /**  接続データの画像リスト  **/
        private List<CFviImage> m_connectedImageList = new List<CFviImage>();
        /**  接続データの露光量比リスト  **/
        private List<double> m_connectedExpRatioList = new List<double>();
        /**  読込データの画像リスト  **/
        private List<CFviImage> m_loadedImageList = new List<CFviImage>();
        /**  読込データの露光量比リスト  **/
        private List<double> m_loadedExpRatioList = new List<double>();

        /**  HDR の パラメータ設定ダイアログ  **/
        public ParserNodeHDRSettingDialog(ParserNodeHDR parserNodeHDR)
        {
            InitializeComponent();

            // The node is used later as the input source on Load and as the calibrator.
            // FormClosing sets it back to null, so the dialog cannot calibrate again after it
            // starts closing.
            m_parserNode = parserNodeHDR;
        }

        private void ParserNodeHDRSettingDialog_Load(object sender, EventArgs e)
        {
            // Loading the connected data selects row 0, and that selection shows its image.
            // _initChartArea then replaces the designer's default chart area and series with the
            // fields the ICRF drawing relies on.
            _initConnectedData();
            _initChartArea();
        }

        /**  HDR に接続されているデータを更新する  **/
        private void _initConnectedData()
        {
            _writeStatus("接続されているデータを反映中...");

            try {
                // The connected lists and rows are rebuilt from scratch. If the inputs are
                // invalid, or a count check throws, the lists stay empty and no row is added.
                m_connectedImageList = new List<CFviImage>();
                m_connectedExpRatioList = new List<double>();
                listViewExpRatios.Items.Clear();

                // Input 0 must enumerate CFviImage and input 1 must enumerate double. If either is
                // missing or has another type, nothing is loaded, and the status still reports
                // success.
                if (null != m_parserNode.DataIn[0].Data  // 接続データが有効なら
                    && m_parserNode.DataIn[0].Data is IEnumerable<CFviImage>
                    && null != m_parserNode.DataIn[1].Data
                    && m_parserNode.DataIn[1].Data is IEnumerable<double>) {
                    var imageEnumerable = m_parserNode.DataIn[0].Data as IEnumerable<CFviImage>;
                    var expRatioEnumerable = m_parserNode.DataIn[1].Data as IEnumerable<double>;

                    int len = imageEnumerable.Count();
                    // 個数を確認
                    if (2 > len) {  // 画像が足りなければ停止
                        // Caught below and shown only in the status label. For example, 1 image
                        // with 1 ratio stops here, and 3 images with 2 ratios stop at the next
                        // check.
                        throw new Exception($"入力の画像は 2 枚以上必要です: {len} {expRatioEnumerable.Count()}");
                    }
                    else if (expRatioEnumerable.Count() != len) {  // 入力の個数が不一致
                        throw new Exception($"入力の画像と露光量の比の個数が一致しません: {len} {expRatioEnumerable.Count()}");
                    }

                    for (int i = 0; i < len; ++i) {
                        m_connectedImageList.Add(imageEnumerable.ElementAt(i));
                        double expRatio = expRatioEnumerable.ElementAt(i);
                        m_connectedExpRatioList.Add(expRatio);
                        listViewExpRatios.Items.Add(expRatio.ToString());
                    }

                    // Selecting row 0 raises listViewExpRatios_SelectedIndexChanged, which puts
                    // the first connected image in the viewer.
                    listViewExpRatios.Items[0].Selected = true; // 選択を先頭に
                }
                _writeStatus("接続されているデータが反映されました");
            }
            catch (Exception e) {
                _writeStatus("接続されているデータの反映エラー: " + e.Message);
            }
        }

        /**  ICRF を描画するグラフを初期化する  **/
        private void _initChartArea()
        {
            // Removes the designer's ChartArea1 and Series1 so that only the area and series held
            // in the fields are drawn.
            chartICRF.ChartAreas.Clear();
            chartICRF.Series.Clear();

            // ICRF エリア
            m_currentICRFChartArea = new ChartArea("ICRF");
            // Only the X minimum is fixed here. The X maximum and the Y range are set for each
            // curve in _drawICRFGraph.
            m_currentICRFChartArea.AxisX.Minimum = 0.0;
            chartICRF.ChartAreas.Add(m_currentICRFChartArea);

            // ICRF はデフォルト系列を使う
            m_currentICRFSeries = new Series();
            // 線形
            m_currentICRFSeries.ChartType = SeriesChartType.Line;
            // 凡例表示をしない
            m_currentICRFSeries.LegendText = "";
            m_currentICRFSeries.IsVisibleInLegend = false;
            chartICRF.Series.Add(m_currentICRFSeries);
        }

        /// <summary>
        /// Empties the four lists and drops the node reference. Later handlers see empty lists, and
        /// _execCalibration would hit a null node.
        /// </summary>
        private void ParserNodeHDRSettingDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // データをクリア
            m_connectedImageList.Clear();
            m_connectedExpRatioList.Clear();
            m_loadedImageList.Clear();
            m_loadedExpRatioList.Clear();

            m_parserNode = null;
        }

        /**  「閉じる」ボタンの Click イベント  **/
        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void cFviImageViewMain_Resize(object sender, EventArgs e)
        {
            // Refits the shown image to the viewer's new size.
            cFviImageViewMain.FitImageSize();
            cFviImageViewMain.Refresh();
        }

        /**  作業ステータスを書き込む  **/
        private void _writeStatus(string statusMsg)
        {
            // Status writes can come from a thread other than the UI thread. In that case the call
            // is re-run on the label's thread through Invoke, and the original call returns.
            if (labelStatus.InvokeRequired) {
                labelStatus.Invoke(new MethodInvoker(() => _writeStatus(statusMsg)));
                return;
            }

            labelStatus.Text = statusMsg;
        }

        /**  露光比リスト接続データ、読み込みデータ選択の変更イベント  **/
        private void _connectedOrLoadedSelectionChanged(object sender, EventArgs e)
        {
            var radioButton = sender as RadioButton;
            if (null == radioButton) {
                return;
            }

            // CheckedChanged fires for the button being unchecked as well as the one being
            // checked. Ignoring the unchecked one rebuilds the list once per switch.
            if (true != radioButton.Checked) {
                return;
            }

            // The row text is the ratio's ToString, so row i matches index i of the matching image
            // list.
            listViewExpRatios.Items.Clear();
            if (radioButton.Equals(radioButtonConnectedData)) {
                foreach (var expRatio in m_connectedExpRatioList) {
                    listViewExpRatios.Items.Add(expRatio.ToString());
                }
            }
            else if (radioButton.Equals(radioButtonLoadedData)) {
                foreach (var expRatio in m_loadedExpRatioList) {
                    listViewExpRatios.Items.Add(expRatio.ToString());
                }
            }

            if (0 < listViewExpRatios.Items.Count) { // アイテムがあれば選択
                listViewExpRatios.Items[0].Selected = true;
            }
        }

        /**  露光量リストの選択中の序数が変更された  **/
        private void listViewExpRatios_SelectedIndexChanged(object sender, EventArgs e)
        {
            // 有効な序数の選択時のみ処理
            if (1 > listViewExpRatios.SelectedIndices.Count) {
                return;
            }

            // Only the first selected row is used to choose the image.
            int selIdx = listViewExpRatios.SelectedIndices[0];

            // 参照する画像リスト
            List<CFviImage> refImageList = null;
            if (radioButtonConnectedData.Checked) {   // 接続データ
                refImageList = m_connectedImageList;
            }
            else if (radioButtonLoadedData.Checked) {  // 読込データ
                refImageList = m_loadedImageList;
            }
            else {
                return;
            }

            // Skips an index that the chosen image list does not hold.
            if (0 > selIdx || refImageList.Count <= selIdx) {
                return;
            }

            // 画像を描画
            cFviImageViewMain.Image = refImageList[selIdx];
            cFviImageViewMain.FitImageSize();
            cFviImageViewMain.Refresh();
        }

        /**  「保存」「読込」ボタンの Click イベント  **/
        private void _loadOrSaveInputData(object sender, EventArgs e)
        {
            // sender が押したボタンを表している前提
            var button = sender as Button;
            if (null == button) {
                return;
            }

            // Saving always writes the connected set, whichever radio button is checked.
            if (button.Equals(buttonSaveCurrentData)) {
                // 保存ディレクトリを選択
                string saveDirPath = "";
                using (var folderSelDialog = new FolderBrowserDialog()) {
                    folderSelDialog.Description = "画像と露光量比を保存するフォルダを選択してください";
                    if (DialogResult.OK != folderSelDialog.ShowDialog()) {  // キャンセル
                        return;
                    }
                    saveDirPath = folderSelDialog.SelectedPath;
                }

                // Creates the chosen folder if it does not exist.
                if (!Directory.Exists(saveDirPath)) {   // 指定フォルダがなければ作成
                    Directory.CreateDirectory(saveDirPath);
                }

                // 露光量情報のために、ファイル名, 露光量を保持するCSVに追記していく
                string expRatioStringForCSV = "";

                for (int i = 0; i < m_connectedImageList.Count; ++i) {
                    // 画像を保存  書式: 00.bmp, 01.bmp, ...
                    string newImageFileName = $"{i:00}.bmp";
                    string newImageFilePath = Path.Combine(saveDirPath, newImageFileName);
                    m_connectedImageList[i].Save(newImageFilePath);

                    // 露光量情報をCSVで保存
                    expRatioStringForCSV += $"{newImageFileName}, {m_connectedExpRatioList[i].ToString(CultureInfo.InvariantCulture)}" + Environment.NewLine;
                }

                string csvFilePath = Path.Combine(saveDirPath, "exp_ratio.csv");
                // Replaces any exp_ratio.csv already in that folder, as the images above replace
                // theirs.
                File.WriteAllText(csvFilePath, expRatioStringForCSV);
            }
            else if (button.Equals(buttonLoadData)) {
                // 保存ディレクトリを選択
                string loadDirPath = "";
                using (var folderSelDialog = new FolderBrowserDialog()) {
                    folderSelDialog.Description = "画像と露光量比を保存したフォルダを選択してください";
                    if (DialogResult.OK != folderSelDialog.ShowDialog()) {  // キャンセル
                        return;
                    }
                    loadDirPath = folderSelDialog.SelectedPath;
                }

                string csvFilePath = Path.Combine(loadDirPath, "exp_ratio.csv");
                if (!File.Exists(csvFilePath)) {
                    MessageBox.Show("露光量比の保存されたcsvファイルがありません");
                    return;
                }

                // The previous loaded set is discarded before reading, even if every row is later
                // skipped.
                m_loadedImageList.Clear();
                m_loadedExpRatioList.Clear();
                listViewExpRatios.Items.Clear();

                // CSVを行の順に読み込み、対応する画像を読み込む
                var skippedFilePath = new List<string>();
                foreach (var line in File.ReadAllLines(csvFilePath)) {
                    // Splits on commas. Column 0 is the image path, relative to the folder, and
                    // column 1 is the ratio with a '.' decimal mark in any culture.
                    // Double.TryParse accepts the space left after the comma.
                    string[] ratioData = line.Split(',');
                    string relPath = ratioData[0];
                    // A row with no ratio, or whose ratio does not parse, is dropped without being
                    // listed in the skip message.
                    if (1 < ratioData.Length && double.TryParse(ratioData[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double expratio)) {
                        string path = Path.Combine(loadDirPath, relPath);
                        if (!File.Exists(path)) {
                            skippedFilePath.Add(relPath);
                            continue;
                        }

                        // Images and ratios are added together, so the two loaded lists stay the
                        // same length and keep the CSV order.
                        m_loadedImageList.Add(new CFviImage(path));
                        m_loadedExpRatioList.Add(expratio);
                    }
                }

                if (0 < skippedFilePath.Count) {
                    // 見つからなかったので、スキップした旨のメッセージを出す
                    MessageBox.Show("画像ファイルが見つからなかったためスキップしました: "
                        + Environment.NewLine
                        + string.Join(Environment.NewLine, skippedFilePath));
                }

                // The loaded-data button starts disabled in the designer and becomes usable after
                // the first load.
                radioButtonLoadedData.Enabled = true;
                if (radioButtonLoadedData.Checked) {    // 既に読込選択
                    // Setting Checked to a value it already has raises no CheckedChanged. The
                    // handler is therefore called directly to refresh the list with the new set.
                    _connectedOrLoadedSelectionChanged(radioButtonLoadedData, System.EventArgs.Empty);
                }
                else {
                    // Raises CheckedChanged on both radio buttons, and the handler then fills the
                    // list from the loaded set.
                    radioButtonLoadedData.Checked = true;
                }
            }
        }

        /**  「キャリブレーション実行」ボタンの Click イベント  **/
        private void _execCalibration(object sender, EventArgs e)
        {
            // 接続データか読込データを使うか
            List<CFviImage> imageList = null;
            List<double> expRatioList = null;
            // The same radio buttons that drive the list also decide which set is calibrated.
            if (radioButtonConnectedData.Checked) {
                imageList = m_connectedImageList;
                expRatioList = m_connectedExpRatioList;
            }
            else if (radioButtonLoadedData.Checked) {
                imageList = m_loadedImageList;
                expRatioList = m_loadedExpRatioList;
            }
            else {
                return;
            }

            // 入力は二枚以上必要
            if (2 > imageList.Count) {
                MessageBox.Show("入力画像は2枚以上必要です");
                return;
            }
            if (imageList.Count != expRatioList.Count) {
                MessageBox.Show("入力画像と露光量比の個数が不一致です");
                return;
            }

            bool calibSuccess = false;

            if (null == sender) {
                return;
            }
            else if (sender.Equals(buttonCalibLinear)) {
                _writeStatus("Linearモードでキャリブレーションを開始します");
                try {
                    var firstImage = imageList[0];
                    // The image type is read through the FIE root of the first image. A negative
                    // return is treated as failure.
                    int fvalgImgTypeInt = fvalgcli.api.fnFIE_img_get_type(imageList[0].GetFIERoot());
                    if (0 > fvalgImgTypeInt) {
                        throw new Exception("画像種別の取得に失敗");
                    }

                    // Linear mode receives only the first image's type and channel count, not the
                    // image or ratio lists.
                    m_parserNode.calibrateLinear((fvalgcli.f_imgtype)fvalgImgTypeInt, firstImage.Channel);
                    _writeStatus("Linearモードのキャリブレーションが完了しました");
                    calibSuccess = true;
                }
                catch (Exception ex) {
                    _writeStatus("Linearモードのキャリブレーションに失敗しました");
                    MessageBox.Show(ex.Message);
                    calibSuccess = false;
                }
            }
            else if (sender.Equals(buttonCalibRobertson)) {
                _writeStatus("Robertsonモードでキャリブレーションを開始します");
                try {
                    // The NumericUpDown decimals are cast. The designer defaults are 30 iterations
                    // and 0.01 for the early-stop threshold.
                    int iterLimit = (int)numericUpDownIterLimit.Value;
                    double earlyStopThre = (double)numericUpDownEarlyStopThre.Value;

                    m_parserNode.calibrateRobertson(imageList, expRatioList, iterLimit, earlyStopThre);
                    _writeStatus("Robertsonモードのキャリブレーションが完了しました");
                    calibSuccess = true;
                }
                catch (Exception ex) {
                    _writeStatus("Robertsonモードのキャリブレーションに失敗しました");
                    MessageBox.Show(ex.Message);
                    calibSuccess = false;
                }
            }
            else {
                return;
            }

            if (calibSuccess) {
                // 結果のキャリブレーションデータを受け取る
                m_currentCalibData?.Dispose();
                m_currentCalibData = m_parserNode.getCalibrationData();

                // ダイアログの画面を更新
                _showCalibrationData();
            }
        }

        /**  キャリブレーションデータを画面に反映する  **/
        private void _showCalibrationData()
        {
            // 詳細を表示
            textBoxCalibDetail.Text = $"画像型: {m_currentCalibData.ImageType}" + Environment.NewLine
                + $"画像数: {m_currentCalibData.ImageNum}" + Environment.NewLine
                + $"チャネル数: {m_currentCalibData.ChannelNum}";

            // 選択肢を初期化
            comboBoxICRFCh.Items.Clear();
            // ICRF チャネルを指定するコンボボックスアイテムを更新
            for (int i = 0; i < m_currentCalibData.ChannelNum; ++i) {
                // Items are the ints 0 to ChannelNum - 1, so a SelectedIndex is also a channel
                // number.
                comboBoxICRFCh.Items.Add(i);
            }
            if (0 < comboBoxICRFCh.Items.Count) {
                if (0 == comboBoxICRFCh.SelectedIndex)  // 同じ選択では変更イベントが発生しないので直接描画
                    _drawICRFGraph();
                else
                    comboBoxICRFCh.SelectedIndex = 0;
            }
        }

        /**  指定チャネルのICRFグラフを描画する  **/
        private void _drawICRFGraph()
        {
            // Returns -1 when no channel is chosen, for example before any calibration has run.
            int selectedCh = comboBoxICRFCh.SelectedIndex;
            if (0 > selectedCh) {   // 無効な選択
                return;
            }
            if (null == m_currentCalibData) {  // データなし
                return;
            }
            if (0 == m_currentCalibData.ICRFDatas.Count) {  // ICRF なし
                return;
            }
            if (m_currentCalibData.ICRFDatas.Count <= selectedCh) { // ICRF の数不足
                return;
            }

            // Layout is suspended while points are replaced, and the finally block resumes it even
            // if the drawing throws.
            chartICRF.SuspendLayout();
            try {
                var icrfData = m_currentCalibData.ICRFDatas[selectedCh];
                // データ系列をクリアしてグラフを新規作成
                m_currentICRFSeries.Points.Clear();
                for (int i = 0; i < icrfData.Count; ++i) {
                    // X is the index into the curve and Y is the stored value for that index.
                    m_currentICRFSeries.Points.AddXY(i, icrfData[i]);
                }
                // Example: a 256-entry curve with values from -2 to 300 gives an X range of 0 to
                // 255 and a Y range of -2 to 300. With values from 0 to 200, the Y maximum stays
                // at 255, so the Y axis is never shorter than the X range and never starts above
                // 0.
                m_currentICRFChartArea.AxisX.Maximum = icrfData.Count - 1;
                m_currentICRFChartArea.AxisY.Minimum = Math.Min(0.0, icrfData.Min());
                m_currentICRFChartArea.AxisY.Maximum = Math.Max(icrfData.Count - 1, icrfData.Max());
            }
            catch (Exception) {
                MessageBox.Show("逆カメラ応答関数のグラフ描画に失敗しました");
            }
            finally {
                chartICRF.ResumeLayout();
            }
        }

        private void comboBoxICRFCh_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Fires when the user picks a channel and when _showCalibrationData resets the
            // selection to 0.
            _drawICRFGraph();
        }
    }
}
