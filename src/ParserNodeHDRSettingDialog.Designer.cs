namespace HighDynamicRange {
    partial class ParserNodeHDRSettingDialog {
        /**
         ** @brief   Required designer variable.
         **/
        private System.ComponentModel.IContainer components = null;

        /**
         ** @brief   Clean up any resources being used.
         ** @param   disposing  true if managed resources should be disposed; otherwise, false.
         **/
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /**
         ** @brief   Required method for Designer support - do not modify
         **          the contents of this method with the code editor.
         **/
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParserNodeHDRSettingDialog));
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.labelStatus = new System.Windows.Forms.Label();
            this.buttonClose = new System.Windows.Forms.Button();
            this.splitContainerMainOrCalibData = new System.Windows.Forms.SplitContainer();
            this.splitContainerViewOrCtrl = new System.Windows.Forms.SplitContainer();
            this.cFviImageViewMain = new FVIL.Forms.CFviImageView();
            this.groupBoxCalibRobertson = new System.Windows.Forms.GroupBox();
            this.numericUpDownEarlyStopThre = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownIterLimit = new System.Windows.Forms.NumericUpDown();
            this.labelEarlyStopThre = new System.Windows.Forms.Label();
            this.labelIterLimit = new System.Windows.Forms.Label();
            this.buttonCalibRobertson = new System.Windows.Forms.Button();
            this.groupBoxCalibLinear = new System.Windows.Forms.GroupBox();
            this.buttonCalibLinear = new System.Windows.Forms.Button();
            this.groupBoxImages = new System.Windows.Forms.GroupBox();
            this.buttonLoadData = new System.Windows.Forms.Button();
            this.buttonSaveCurrentData = new System.Windows.Forms.Button();
            this.radioButtonLoadedData = new System.Windows.Forms.RadioButton();
            this.radioButtonConnectedData = new System.Windows.Forms.RadioButton();
            this.listViewExpRatios = new System.Windows.Forms.ListView();
            this.columnHeaderExpRatio = new System.Windows.Forms.ColumnHeader();
            this.splitContainerCalibDataDetail = new System.Windows.Forms.SplitContainer();
            this.chartICRF = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.labelICRFCh = new System.Windows.Forms.Label();
            this.comboBoxICRFCh = new System.Windows.Forms.ComboBox();
            this.textBoxCalibDetail = new System.Windows.Forms.TextBox();
            this.panelBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMainOrCalibData)).BeginInit();
            this.splitContainerMainOrCalibData.Panel1.SuspendLayout();
            this.splitContainerMainOrCalibData.Panel2.SuspendLayout();
            this.splitContainerMainOrCalibData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerViewOrCtrl)).BeginInit();
            this.splitContainerViewOrCtrl.Panel1.SuspendLayout();
            this.splitContainerViewOrCtrl.Panel2.SuspendLayout();
            this.splitContainerViewOrCtrl.SuspendLayout();
            this.groupBoxCalibRobertson.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownEarlyStopThre)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownIterLimit)).BeginInit();
            this.groupBoxCalibLinear.SuspendLayout();
            this.groupBoxImages.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerCalibDataDetail)).BeginInit();
            this.splitContainerCalibDataDetail.Panel1.SuspendLayout();
            this.splitContainerCalibDataDetail.Panel2.SuspendLayout();
            this.splitContainerCalibDataDetail.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartICRF)).BeginInit();
            this.SuspendLayout();
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.labelStatus);
            this.panelBottom.Controls.Add(this.buttonClose);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 714);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(1008, 47);
            this.panelBottom.TabIndex = 0;
            // 
            // labelStatus
            // 
            this.labelStatus.AutoSize = true;
            this.labelStatus.Location = new System.Drawing.Point(12, 15);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(0, 19);
            this.labelStatus.TabIndex = 3;
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new System.Drawing.Point(911, 7);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(85, 34);
            this.buttonClose.TabIndex = 2;
            this.buttonClose.Text = "閉じる";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // splitContainerMainOrCalibData
            // 
            this.splitContainerMainOrCalibData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerMainOrCalibData.Location = new System.Drawing.Point(0, 0);
            this.splitContainerMainOrCalibData.Name = "splitContainerMainOrCalibData";
            this.splitContainerMainOrCalibData.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainerMainOrCalibData.Panel1
            // 
            this.splitContainerMainOrCalibData.Panel1.Controls.Add(this.splitContainerViewOrCtrl);
            // 
            // splitContainerMainOrCalibData.Panel2
            // 
            this.splitContainerMainOrCalibData.Panel2.Controls.Add(this.splitContainerCalibDataDetail);
            this.splitContainerMainOrCalibData.Size = new System.Drawing.Size(1008, 714);
            this.splitContainerMainOrCalibData.SplitterDistance = 561;
            this.splitContainerMainOrCalibData.TabIndex = 1;
            // 
            // splitContainerViewOrCtrl
            // 
            this.splitContainerViewOrCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerViewOrCtrl.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainerViewOrCtrl.IsSplitterFixed = true;
            this.splitContainerViewOrCtrl.Location = new System.Drawing.Point(0, 0);
            this.splitContainerViewOrCtrl.Name = "splitContainerViewOrCtrl";
            // 
            // splitContainerViewOrCtrl.Panel1
            // 
            this.splitContainerViewOrCtrl.Panel1.Controls.Add(this.cFviImageViewMain);
            // 
            // splitContainerViewOrCtrl.Panel2
            // 
            this.splitContainerViewOrCtrl.Panel2.Controls.Add(this.groupBoxCalibRobertson);
            this.splitContainerViewOrCtrl.Panel2.Controls.Add(this.groupBoxCalibLinear);
            this.splitContainerViewOrCtrl.Panel2.Controls.Add(this.groupBoxImages);
            this.splitContainerViewOrCtrl.Size = new System.Drawing.Size(1008, 561);
            this.splitContainerViewOrCtrl.SplitterDistance = 700;
            this.splitContainerViewOrCtrl.TabIndex = 0;
            // 
            // cFviImageViewMain
            // 
            this.cFviImageViewMain.Display = ((FVIL.GDI.CFviDisplay)(resources.GetObject("cFviImageViewMain.Display")));
            this.cFviImageViewMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cFviImageViewMain.Location = new System.Drawing.Point(0, 0);
            this.cFviImageViewMain.Name = "cFviImageViewMain";
            this.cFviImageViewMain.Size = new System.Drawing.Size(700, 561);
            this.cFviImageViewMain.TabIndex = 0;
            this.cFviImageViewMain.Resize += new System.EventHandler(this.cFviImageViewMain_Resize);
            // 
            // groupBoxCalibRobertson
            // 
            this.groupBoxCalibRobertson.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.groupBoxCalibRobertson.Controls.Add(this.numericUpDownEarlyStopThre);
            this.groupBoxCalibRobertson.Controls.Add(this.numericUpDownIterLimit);
            this.groupBoxCalibRobertson.Controls.Add(this.labelEarlyStopThre);
            this.groupBoxCalibRobertson.Controls.Add(this.labelIterLimit);
            this.groupBoxCalibRobertson.Controls.Add(this.buttonCalibRobertson);
            this.groupBoxCalibRobertson.Location = new System.Drawing.Point(2, 410);
            this.groupBoxCalibRobertson.Name = "groupBoxCalibRobertson";
            this.groupBoxCalibRobertson.Size = new System.Drawing.Size(298, 148);
            this.groupBoxCalibRobertson.TabIndex = 5;
            this.groupBoxCalibRobertson.TabStop = false;
            this.groupBoxCalibRobertson.Text = "Robertsonモード";
            // 
            // numericUpDownEarlyStopThre
            // 
            this.numericUpDownEarlyStopThre.DecimalPlaces = 3;
            this.numericUpDownEarlyStopThre.Increment = new decimal(new int[] {
            1,
            0,
            0,
            196608});
            this.numericUpDownEarlyStopThre.Location = new System.Drawing.Point(183, 61);
            this.numericUpDownEarlyStopThre.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownEarlyStopThre.Name = "numericUpDownEarlyStopThre";
            this.numericUpDownEarlyStopThre.Size = new System.Drawing.Size(107, 26);
            this.numericUpDownEarlyStopThre.TabIndex = 8;
            this.numericUpDownEarlyStopThre.Value = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            // 
            // numericUpDownIterLimit
            // 
            this.numericUpDownIterLimit.Location = new System.Drawing.Point(183, 31);
            this.numericUpDownIterLimit.Name = "numericUpDownIterLimit";
            this.numericUpDownIterLimit.Size = new System.Drawing.Size(107, 26);
            this.numericUpDownIterLimit.TabIndex = 7;
            this.numericUpDownIterLimit.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
            // 
            // labelEarlyStopThre
            // 
            this.labelEarlyStopThre.AutoSize = true;
            this.labelEarlyStopThre.Location = new System.Drawing.Point(19, 63);
            this.labelEarlyStopThre.Name = "labelEarlyStopThre";
            this.labelEarlyStopThre.Size = new System.Drawing.Size(111, 19);
            this.labelEarlyStopThre.TabIndex = 6;
            this.labelEarlyStopThre.Text = "打ち切り閾値";
            // 
            // labelIterLimit
            // 
            this.labelIterLimit.AutoSize = true;
            this.labelIterLimit.Location = new System.Drawing.Point(19, 33);
            this.labelIterLimit.Name = "labelIterLimit";
            this.labelIterLimit.Size = new System.Drawing.Size(123, 19);
            this.labelIterLimit.TabIndex = 5;
            this.labelIterLimit.Text = "推定回数上限";
            // 
            // buttonCalibRobertson
            // 
            this.buttonCalibRobertson.Location = new System.Drawing.Point(25, 108);
            this.buttonCalibRobertson.Name = "buttonCalibRobertson";
            this.buttonCalibRobertson.Size = new System.Drawing.Size(249, 34);
            this.buttonCalibRobertson.TabIndex = 4;
            this.buttonCalibRobertson.Text = "キャリブレーション実行";
            this.buttonCalibRobertson.UseVisualStyleBackColor = true;
            this.buttonCalibRobertson.Click += new System.EventHandler(this._execCalibration);
            // 
            // groupBoxCalibLinear
            // 
            this.groupBoxCalibLinear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.groupBoxCalibLinear.Controls.Add(this.buttonCalibLinear);
            this.groupBoxCalibLinear.Location = new System.Drawing.Point(3, 338);
            this.groupBoxCalibLinear.Name = "groupBoxCalibLinear";
            this.groupBoxCalibLinear.Size = new System.Drawing.Size(298, 66);
            this.groupBoxCalibLinear.TabIndex = 4;
            this.groupBoxCalibLinear.TabStop = false;
            this.groupBoxCalibLinear.Text = "線形モード";
            // 
            // buttonCalibLinear
            // 
            this.buttonCalibLinear.Location = new System.Drawing.Point(24, 25);
            this.buttonCalibLinear.Name = "buttonCalibLinear";
            this.buttonCalibLinear.Size = new System.Drawing.Size(249, 34);
            this.buttonCalibLinear.TabIndex = 4;
            this.buttonCalibLinear.Text = "キャリブレーション実行";
            this.buttonCalibLinear.UseVisualStyleBackColor = true;
            this.buttonCalibLinear.Click += new System.EventHandler(this._execCalibration);
            // 
            // groupBoxImages
            // 
            this.groupBoxImages.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.groupBoxImages.Controls.Add(this.buttonLoadData);
            this.groupBoxImages.Controls.Add(this.buttonSaveCurrentData);
            this.groupBoxImages.Controls.Add(this.radioButtonLoadedData);
            this.groupBoxImages.Controls.Add(this.radioButtonConnectedData);
            this.groupBoxImages.Controls.Add(this.listViewExpRatios);
            this.groupBoxImages.Location = new System.Drawing.Point(3, 3);
            this.groupBoxImages.Name = "groupBoxImages";
            this.groupBoxImages.Size = new System.Drawing.Size(298, 329);
            this.groupBoxImages.TabIndex = 0;
            this.groupBoxImages.TabStop = false;
            this.groupBoxImages.Text = "画像と露光量比";
            // 
            // buttonLoadData
            // 
            this.buttonLoadData.Location = new System.Drawing.Point(153, 289);
            this.buttonLoadData.Name = "buttonLoadData";
            this.buttonLoadData.Size = new System.Drawing.Size(65, 34);
            this.buttonLoadData.TabIndex = 3;
            this.buttonLoadData.Text = "読込";
            this.buttonLoadData.UseVisualStyleBackColor = true;
            this.buttonLoadData.Click += new System.EventHandler(this._loadOrSaveInputData);
            // 
            // buttonSaveCurrentData
            // 
            this.buttonSaveCurrentData.Location = new System.Drawing.Point(224, 289);
            this.buttonSaveCurrentData.Name = "buttonSaveCurrentData";
            this.buttonSaveCurrentData.Size = new System.Drawing.Size(65, 34);
            this.buttonSaveCurrentData.TabIndex = 1;
            this.buttonSaveCurrentData.Text = "保存";
            this.buttonSaveCurrentData.UseVisualStyleBackColor = true;
            this.buttonSaveCurrentData.Click += new System.EventHandler(this._loadOrSaveInputData);
            // 
            // radioButtonLoadedData
            // 
            this.radioButtonLoadedData.AutoSize = true;
            this.radioButtonLoadedData.Enabled = false;
            this.radioButtonLoadedData.Location = new System.Drawing.Point(182, 25);
            this.radioButtonLoadedData.Name = "radioButtonLoadedData";
            this.radioButtonLoadedData.Size = new System.Drawing.Size(110, 23);
            this.radioButtonLoadedData.TabIndex = 2;
            this.radioButtonLoadedData.Text = "読込データ";
            this.radioButtonLoadedData.UseVisualStyleBackColor = true;
            this.radioButtonLoadedData.CheckedChanged += new System.EventHandler(this._connectedOrLoadedSelectionChanged);
            // 
            // radioButtonConnectedData
            // 
            this.radioButtonConnectedData.AutoSize = true;
            this.radioButtonConnectedData.Checked = true;
            this.radioButtonConnectedData.Location = new System.Drawing.Point(66, 25);
            this.radioButtonConnectedData.Name = "radioButtonConnectedData";
            this.radioButtonConnectedData.Size = new System.Drawing.Size(110, 23);
            this.radioButtonConnectedData.TabIndex = 1;
            this.radioButtonConnectedData.TabStop = true;
            this.radioButtonConnectedData.Text = "接続データ";
            this.radioButtonConnectedData.UseVisualStyleBackColor = true;
            this.radioButtonConnectedData.CheckedChanged += new System.EventHandler(this._connectedOrLoadedSelectionChanged);
            // 
            // listViewExpRatios
            // 
            this.listViewExpRatios.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewExpRatios.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderExpRatio});
            this.listViewExpRatios.FullRowSelect = true;
            this.listViewExpRatios.HideSelection = false;
            this.listViewExpRatios.Location = new System.Drawing.Point(6, 54);
            this.listViewExpRatios.Name = "listViewExpRatios";
            this.listViewExpRatios.Size = new System.Drawing.Size(283, 229);
            this.listViewExpRatios.TabIndex = 0;
            this.listViewExpRatios.UseCompatibleStateImageBehavior = false;
            this.listViewExpRatios.View = System.Windows.Forms.View.Details;
            this.listViewExpRatios.SelectedIndexChanged += new System.EventHandler(this.listViewExpRatios_SelectedIndexChanged);
            // 
            // columnHeaderExpRatio
            // 
            this.columnHeaderExpRatio.Text = "露光量の比";
            this.columnHeaderExpRatio.Width = 280;
            // 
            // splitContainerCalibDataDetail
            // 
            this.splitContainerCalibDataDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerCalibDataDetail.Location = new System.Drawing.Point(0, 0);
            this.splitContainerCalibDataDetail.Name = "splitContainerCalibDataDetail";
            // 
            // splitContainerCalibDataDetail.Panel1
            // 
            this.splitContainerCalibDataDetail.Panel1.Controls.Add(this.chartICRF);
            // 
            // splitContainerCalibDataDetail.Panel2
            // 
            this.splitContainerCalibDataDetail.Panel2.Controls.Add(this.textBoxCalibDetail);
            this.splitContainerCalibDataDetail.Panel2.Controls.Add(this.comboBoxICRFCh);
            this.splitContainerCalibDataDetail.Panel2.Controls.Add(this.labelICRFCh);
            this.splitContainerCalibDataDetail.Size = new System.Drawing.Size(1008, 149);
            this.splitContainerCalibDataDetail.SplitterDistance = 700;
            this.splitContainerCalibDataDetail.TabIndex = 0;
            // 
            // chartICRF
            // 
            chartArea1.Name = "ChartArea1";
            this.chartICRF.ChartAreas.Add(chartArea1);
            this.chartICRF.Dock = System.Windows.Forms.DockStyle.Fill;
            legend1.Name = "Legend1";
            this.chartICRF.Legends.Add(legend1);
            this.chartICRF.Location = new System.Drawing.Point(0, 0);
            this.chartICRF.Name = "chartICRF";
            series1.ChartArea = "ChartArea1";
            series1.Legend = "Legend1";
            series1.Name = "Series1";
            this.chartICRF.Series.Add(series1);
            this.chartICRF.Size = new System.Drawing.Size(700, 149);
            this.chartICRF.TabIndex = 0;
            this.chartICRF.Text = "chart1";
            // 
            // labelICRFCh
            // 
            this.labelICRFCh.AutoSize = true;
            this.labelICRFCh.Location = new System.Drawing.Point(10, 8);
            this.labelICRFCh.Name = "labelICRFCh";
            this.labelICRFCh.Size = new System.Drawing.Size(193, 19);
            this.labelICRFCh.TabIndex = 6;
            this.labelICRFCh.Text = "表示するICRFのチャネル";
            // 
            // comboBoxICRFCh
            // 
            this.comboBoxICRFCh.FormattingEnabled = true;
            this.comboBoxICRFCh.Location = new System.Drawing.Point(209, 5);
            this.comboBoxICRFCh.Name = "comboBoxICRFCh";
            this.comboBoxICRFCh.Size = new System.Drawing.Size(83, 27);
            this.comboBoxICRFCh.TabIndex = 7;
            this.comboBoxICRFCh.SelectedIndexChanged += new System.EventHandler(this.comboBoxICRFCh_SelectedIndexChanged);
            // 
            // textBoxCalibDetail
            // 
            this.textBoxCalibDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCalibDetail.Enabled = false;
            this.textBoxCalibDetail.Location = new System.Drawing.Point(9, 42);
            this.textBoxCalibDetail.Multiline = true;
            this.textBoxCalibDetail.Name = "textBoxCalibDetail";
            this.textBoxCalibDetail.Size = new System.Drawing.Size(283, 104);
            this.textBoxCalibDetail.TabIndex = 8;
            // 
            // ParserNodeHDRSettingDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 19F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1008, 761);
            this.Controls.Add(this.splitContainerMainOrCalibData);
            this.Controls.Add(this.panelBottom);
            this.Font = new System.Drawing.Font("MS UI Gothic", 14F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "ParserNodeHDRSettingDialog";
            this.Text = "HDRキャリブレーション";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ParserNodeHDRSettingDialog_FormClosing);
            this.Load += new System.EventHandler(this.ParserNodeHDRSettingDialog_Load);
            this.panelBottom.ResumeLayout(false);
            this.panelBottom.PerformLayout();
            this.splitContainerMainOrCalibData.Panel1.ResumeLayout(false);
            this.splitContainerMainOrCalibData.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMainOrCalibData)).EndInit();
            this.splitContainerMainOrCalibData.ResumeLayout(false);
            this.splitContainerViewOrCtrl.Panel1.ResumeLayout(false);
            this.splitContainerViewOrCtrl.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerViewOrCtrl)).EndInit();
            this.splitContainerViewOrCtrl.ResumeLayout(false);
            this.groupBoxCalibRobertson.ResumeLayout(false);
            this.groupBoxCalibRobertson.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownEarlyStopThre)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownIterLimit)).EndInit();
            this.groupBoxCalibLinear.ResumeLayout(false);
            this.groupBoxImages.ResumeLayout(false);
            this.groupBoxImages.PerformLayout();
            this.splitContainerCalibDataDetail.Panel1.ResumeLayout(false);
            this.splitContainerCalibDataDetail.Panel2.ResumeLayout(false);
            this.splitContainerCalibDataDetail.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerCalibDataDetail)).EndInit();
            this.splitContainerCalibDataDetail.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chartICRF)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.SplitContainer splitContainerMainOrCalibData;
        private System.Windows.Forms.SplitContainer splitContainerViewOrCtrl;
        private FVIL.Forms.CFviImageView cFviImageViewMain;
        private System.Windows.Forms.GroupBox groupBoxCalibRobertson;
        private System.Windows.Forms.NumericUpDown numericUpDownEarlyStopThre;
        private System.Windows.Forms.NumericUpDown numericUpDownIterLimit;
        private System.Windows.Forms.Label labelEarlyStopThre;
        private System.Windows.Forms.Label labelIterLimit;
        private System.Windows.Forms.Button buttonCalibRobertson;
        private System.Windows.Forms.GroupBox groupBoxCalibLinear;
        private System.Windows.Forms.Button buttonCalibLinear;
        private System.Windows.Forms.GroupBox groupBoxImages;
        private System.Windows.Forms.Button buttonLoadData;
        private System.Windows.Forms.Button buttonSaveCurrentData;
        private System.Windows.Forms.RadioButton radioButtonLoadedData;
        private System.Windows.Forms.RadioButton radioButtonConnectedData;
        private System.Windows.Forms.ListView listViewExpRatios;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.ColumnHeader columnHeaderExpRatio;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.SplitContainer splitContainerCalibDataDetail;
        private System.Windows.Forms.DataVisualization.Charting.Chart chartICRF;
        private System.Windows.Forms.TextBox textBoxCalibDetail;
        private System.Windows.Forms.ComboBox comboBoxICRFCh;
        private System.Windows.Forms.Label labelICRFCh;
    }
}
