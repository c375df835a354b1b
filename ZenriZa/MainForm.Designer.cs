namespace ZenriZa
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.btnComm = new System.Windows.Forms.Button();
            this.tbResult = new System.Windows.Forms.TextBox();
            this.gbOperation = new System.Windows.Forms.GroupBox();
            this.btnGo = new System.Windows.Forms.Button();
            this.flpOperation = new System.Windows.Forms.FlowLayoutPanel();
            this.pOperation = new System.Windows.Forms.Panel();
            this.lOperation = new System.Windows.Forms.Label();
            this.lOpType = new System.Windows.Forms.Label();
            this.cbOpType = new System.Windows.Forms.ComboBox();
            this.cbOperation = new System.Windows.Forms.ComboBox();
            this.pCmnText = new System.Windows.Forms.Panel();
            this.eCmnText = new System.Windows.Forms.TextBox();
            this.lCmnText = new System.Windows.Forms.Label();
            this.pAmount = new System.Windows.Forms.Panel();
            this.eAmount = new System.Windows.Forms.TextBox();
            this.lAmount = new System.Windows.Forms.Label();
            this.pNewAmount = new System.Windows.Forms.Panel();
            this.eNewAmount = new System.Windows.Forms.TextBox();
            this.lNewAmount = new System.Windows.Forms.Label();
            this.pCurrency = new System.Windows.Forms.Panel();
            this.lCurrency = new System.Windows.Forms.Label();
            this.cbCurrency = new System.Windows.Forms.ComboBox();
            this.pRcptNo = new System.Windows.Forms.Panel();
            this.eRcptNo = new System.Windows.Forms.TextBox();
            this.lRcptNo = new System.Windows.Forms.Label();
            this.pRrn = new System.Windows.Forms.Panel();
            this.eRrn = new System.Windows.Forms.TextBox();
            this.lRrn = new System.Windows.Forms.Label();
            this.pAcode = new System.Windows.Forms.Panel();
            this.eAcode = new System.Windows.Forms.TextBox();
            this.lAcode = new System.Windows.Forms.Label();
            this.pSesNo = new System.Windows.Forms.Panel();
            this.eSesNo = new System.Windows.Forms.TextBox();
            this.lSesNo = new System.Windows.Forms.Label();
            this.pTermId = new System.Windows.Forms.Panel();
            this.eTermId = new System.Windows.Forms.TextBox();
            this.lTermId = new System.Windows.Forms.Label();
            this.pUaidCan = new System.Windows.Forms.Panel();
            this.eUaidCan = new System.Windows.Forms.TextBox();
            this.lUaidCan = new System.Windows.Forms.Label();
            this.ssStatus = new System.Windows.Forms.StatusStrip();
            this.tssStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.btnParams = new System.Windows.Forms.Button();
            this.btnClr = new System.Windows.Forms.Button();
            this.gbOperation.SuspendLayout();
            this.flpOperation.SuspendLayout();
            this.pOperation.SuspendLayout();
            this.pCmnText.SuspendLayout();
            this.pAmount.SuspendLayout();
            this.pNewAmount.SuspendLayout();
            this.pCurrency.SuspendLayout();
            this.pRcptNo.SuspendLayout();
            this.pRrn.SuspendLayout();
            this.pAcode.SuspendLayout();
            this.pSesNo.SuspendLayout();
            this.pTermId.SuspendLayout();
            this.pUaidCan.SuspendLayout();
            this.ssStatus.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnComm
            // 
            this.btnComm.Location = new System.Drawing.Point(12, 12);
            this.btnComm.Name = "btnComm";
            this.btnComm.Size = new System.Drawing.Size(90, 23);
            this.btnComm.TabIndex = 0;
            this.btnComm.Text = "btnComm";
            this.btnComm.UseVisualStyleBackColor = true;
            this.btnComm.Click += new System.EventHandler(this.btnComm_Click);
            // 
            // tbResult
            // 
            this.tbResult.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tbResult.Location = new System.Drawing.Point(313, 2);
            this.tbResult.Multiline = true;
            this.tbResult.Name = "tbResult";
            this.tbResult.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbResult.Size = new System.Drawing.Size(319, 345);
            this.tbResult.TabIndex = 4;
            this.tbResult.Text = "012345678901234567890123456789012345678901";
            // 
            // gbOperation
            // 
            this.gbOperation.Controls.Add(this.btnGo);
            this.gbOperation.Controls.Add(this.flpOperation);
            this.gbOperation.Location = new System.Drawing.Point(12, 41);
            this.gbOperation.Name = "gbOperation";
            this.gbOperation.Size = new System.Drawing.Size(295, 343);
            this.gbOperation.TabIndex = 2;
            this.gbOperation.TabStop = false;
            // 
            // btnGo
            // 
            this.btnGo.Location = new System.Drawing.Point(214, 312);
            this.btnGo.Name = "btnGo";
            this.btnGo.Size = new System.Drawing.Size(75, 23);
            this.btnGo.TabIndex = 3;
            this.btnGo.Text = "btnGo";
            this.btnGo.UseVisualStyleBackColor = true;
            this.btnGo.Click += new System.EventHandler(this.btnGo_Click);
            // 
            // flpOperation
            // 
            this.flpOperation.Controls.Add(this.pOperation);
            this.flpOperation.Controls.Add(this.pCmnText);
            this.flpOperation.Controls.Add(this.pAmount);
            this.flpOperation.Controls.Add(this.pNewAmount);
            this.flpOperation.Controls.Add(this.pCurrency);
            this.flpOperation.Controls.Add(this.pRcptNo);
            this.flpOperation.Controls.Add(this.pRrn);
            this.flpOperation.Controls.Add(this.pAcode);
            this.flpOperation.Controls.Add(this.pSesNo);
            this.flpOperation.Controls.Add(this.pTermId);
            this.flpOperation.Controls.Add(this.pUaidCan);
            this.flpOperation.Dock = System.Windows.Forms.DockStyle.Top;
            this.flpOperation.Location = new System.Drawing.Point(3, 16);
            this.flpOperation.Name = "flpOperation";
            this.flpOperation.Size = new System.Drawing.Size(289, 276);
            this.flpOperation.TabIndex = 0;
            // 
            // pOperation
            // 
            this.pOperation.Controls.Add(this.lOperation);
            this.pOperation.Controls.Add(this.lOpType);
            this.pOperation.Controls.Add(this.cbOpType);
            this.pOperation.Controls.Add(this.cbOperation);
            this.pOperation.Location = new System.Drawing.Point(3, 3);
            this.pOperation.Name = "pOperation";
            this.pOperation.Size = new System.Drawing.Size(283, 54);
            this.pOperation.TabIndex = 0;
            // 
            // lOperation
            // 
            this.lOperation.AutoSize = true;
            this.lOperation.Location = new System.Drawing.Point(3, 33);
            this.lOperation.Name = "lOperation";
            this.lOperation.Size = new System.Drawing.Size(55, 13);
            this.lOperation.TabIndex = 4;
            this.lOperation.Text = "lOperation";
            // 
            // lOpType
            // 
            this.lOpType.AutoSize = true;
            this.lOpType.Location = new System.Drawing.Point(3, 6);
            this.lOpType.Name = "lOpType";
            this.lOpType.Size = new System.Drawing.Size(47, 13);
            this.lOpType.TabIndex = 3;
            this.lOpType.Text = "lOpType";
            // 
            // cbOpType
            // 
            this.cbOpType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOpType.ItemHeight = 13;
            this.cbOpType.Location = new System.Drawing.Point(95, 3);
            this.cbOpType.MaxDropDownItems = 20;
            this.cbOpType.Name = "cbOpType";
            this.cbOpType.Size = new System.Drawing.Size(188, 21);
            this.cbOpType.TabIndex = 0;
            this.cbOpType.SelectedIndexChanged += new System.EventHandler(this.cbOpType_SelectedIndexChanged);
            // 
            // cbOperation
            // 
            this.cbOperation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOperation.ItemHeight = 13;
            this.cbOperation.Location = new System.Drawing.Point(95, 30);
            this.cbOperation.MaxDropDownItems = 20;
            this.cbOperation.Name = "cbOperation";
            this.cbOperation.Size = new System.Drawing.Size(188, 21);
            this.cbOperation.TabIndex = 1;
            this.cbOperation.SelectedIndexChanged += new System.EventHandler(this.cbOperation_SelectedIndexChanged);
            // 
            // pCmnText
            // 
            this.pCmnText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pCmnText.Controls.Add(this.eCmnText);
            this.pCmnText.Controls.Add(this.lCmnText);
            this.pCmnText.Location = new System.Drawing.Point(3, 63);
            this.pCmnText.Name = "pCmnText";
            this.pCmnText.Size = new System.Drawing.Size(283, 26);
            this.pCmnText.TabIndex = 1;
            // 
            // eCmnText
            // 
            this.eCmnText.Location = new System.Drawing.Point(95, 0);
            this.eCmnText.Name = "eCmnText";
            this.eCmnText.Size = new System.Drawing.Size(188, 20);
            this.eCmnText.TabIndex = 1;
            // 
            // lCmnText
            // 
            this.lCmnText.AutoSize = true;
            this.lCmnText.Location = new System.Drawing.Point(3, 3);
            this.lCmnText.Name = "lCmnText";
            this.lCmnText.Size = new System.Drawing.Size(51, 13);
            this.lCmnText.TabIndex = 0;
            this.lCmnText.Text = "lCmnText";
            // 
            // pAmount
            // 
            this.pAmount.Controls.Add(this.eAmount);
            this.pAmount.Controls.Add(this.lAmount);
            this.pAmount.Location = new System.Drawing.Point(3, 95);
            this.pAmount.Name = "pAmount";
            this.pAmount.Size = new System.Drawing.Size(283, 26);
            this.pAmount.TabIndex = 2;
            // 
            // eAmount
            // 
            this.eAmount.Location = new System.Drawing.Point(95, 0);
            this.eAmount.Name = "eAmount";
            this.eAmount.Size = new System.Drawing.Size(188, 20);
            this.eAmount.TabIndex = 2;
            // 
            // lAmount
            // 
            this.lAmount.AutoSize = true;
            this.lAmount.Location = new System.Drawing.Point(3, 3);
            this.lAmount.Name = "lAmount";
            this.lAmount.Size = new System.Drawing.Size(45, 13);
            this.lAmount.TabIndex = 0;
            this.lAmount.Text = "lAmount";
            // 
            // pNewAmount
            // 
            this.pNewAmount.Controls.Add(this.eNewAmount);
            this.pNewAmount.Controls.Add(this.lNewAmount);
            this.pNewAmount.Location = new System.Drawing.Point(3, 127);
            this.pNewAmount.Name = "pNewAmount";
            this.pNewAmount.Size = new System.Drawing.Size(283, 26);
            this.pNewAmount.TabIndex = 3;
            // 
            // eNewAmount
            // 
            this.eNewAmount.Location = new System.Drawing.Point(95, 0);
            this.eNewAmount.Name = "eNewAmount";
            this.eNewAmount.Size = new System.Drawing.Size(188, 20);
            this.eNewAmount.TabIndex = 2;
            // 
            // lNewAmount
            // 
            this.lNewAmount.AutoSize = true;
            this.lNewAmount.Location = new System.Drawing.Point(3, 3);
            this.lNewAmount.Name = "lNewAmount";
            this.lNewAmount.Size = new System.Drawing.Size(67, 13);
            this.lNewAmount.TabIndex = 0;
            this.lNewAmount.Text = "lNewAmount";
            // 
            // pCurrency
            // 
            this.pCurrency.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pCurrency.Controls.Add(this.lCurrency);
            this.pCurrency.Controls.Add(this.cbCurrency);
            this.pCurrency.Location = new System.Drawing.Point(3, 159);
            this.pCurrency.Name = "pCurrency";
            this.pCurrency.Size = new System.Drawing.Size(283, 27);
            this.pCurrency.TabIndex = 4;
            // 
            // lCurrency
            // 
            this.lCurrency.AutoSize = true;
            this.lCurrency.Location = new System.Drawing.Point(3, 3);
            this.lCurrency.Name = "lCurrency";
            this.lCurrency.Size = new System.Drawing.Size(51, 13);
            this.lCurrency.TabIndex = 6;
            this.lCurrency.Text = "lCurrency";
            // 
            // cbCurrency
            // 
            this.cbCurrency.Dock = System.Windows.Forms.DockStyle.Right;
            this.cbCurrency.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCurrency.FormattingEnabled = true;
            this.cbCurrency.Location = new System.Drawing.Point(193, 0);
            this.cbCurrency.Name = "cbCurrency";
            this.cbCurrency.Size = new System.Drawing.Size(90, 21);
            this.cbCurrency.TabIndex = 3;
            // 
            // pRcptNo
            // 
            this.pRcptNo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pRcptNo.Controls.Add(this.eRcptNo);
            this.pRcptNo.Controls.Add(this.lRcptNo);
            this.pRcptNo.Location = new System.Drawing.Point(3, 192);
            this.pRcptNo.Name = "pRcptNo";
            this.pRcptNo.Size = new System.Drawing.Size(283, 26);
            this.pRcptNo.TabIndex = 5;
            // 
            // eRcptNo
            // 
            this.eRcptNo.Location = new System.Drawing.Point(95, 0);
            this.eRcptNo.Name = "eRcptNo";
            this.eRcptNo.Size = new System.Drawing.Size(188, 20);
            this.eRcptNo.TabIndex = 3;
            // 
            // lRcptNo
            // 
            this.lRcptNo.AutoSize = true;
            this.lRcptNo.Location = new System.Drawing.Point(3, 3);
            this.lRcptNo.Name = "lRcptNo";
            this.lRcptNo.Size = new System.Drawing.Size(46, 13);
            this.lRcptNo.TabIndex = 0;
            this.lRcptNo.Text = "lRcptNo";
            // 
            // pRrn
            // 
            this.pRrn.Controls.Add(this.eRrn);
            this.pRrn.Controls.Add(this.lRrn);
            this.pRrn.Location = new System.Drawing.Point(3, 224);
            this.pRrn.Name = "pRrn";
            this.pRrn.Size = new System.Drawing.Size(283, 26);
            this.pRrn.TabIndex = 6;
            // 
            // eRrn
            // 
            this.eRrn.Location = new System.Drawing.Point(95, 0);
            this.eRrn.Name = "eRrn";
            this.eRrn.Size = new System.Drawing.Size(188, 20);
            this.eRrn.TabIndex = 4;
            // 
            // lRrn
            // 
            this.lRrn.AutoSize = true;
            this.lRrn.Location = new System.Drawing.Point(3, 3);
            this.lRrn.Name = "lRrn";
            this.lRrn.Size = new System.Drawing.Size(26, 13);
            this.lRrn.TabIndex = 0;
            this.lRrn.Text = "lRrn";
            // 
            // pAcode
            // 
            this.pAcode.Controls.Add(this.eAcode);
            this.pAcode.Controls.Add(this.lAcode);
            this.pAcode.Location = new System.Drawing.Point(3, 256);
            this.pAcode.Name = "pAcode";
            this.pAcode.Size = new System.Drawing.Size(283, 26);
            this.pAcode.TabIndex = 7;
            // 
            // eAcode
            // 
            this.eAcode.Location = new System.Drawing.Point(95, 0);
            this.eAcode.Name = "eAcode";
            this.eAcode.Size = new System.Drawing.Size(188, 20);
            this.eAcode.TabIndex = 4;
            // 
            // lAcode
            // 
            this.lAcode.AutoSize = true;
            this.lAcode.Location = new System.Drawing.Point(3, 3);
            this.lAcode.Name = "lAcode";
            this.lAcode.Size = new System.Drawing.Size(40, 13);
            this.lAcode.TabIndex = 0;
            this.lAcode.Text = "lAcode";
            // 
            // pSesNo
            // 
            this.pSesNo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pSesNo.Controls.Add(this.eSesNo);
            this.pSesNo.Controls.Add(this.lSesNo);
            this.pSesNo.Location = new System.Drawing.Point(3, 288);
            this.pSesNo.Name = "pSesNo";
            this.pSesNo.Size = new System.Drawing.Size(283, 26);
            this.pSesNo.TabIndex = 8;
            // 
            // eSesNo
            // 
            this.eSesNo.Location = new System.Drawing.Point(95, 0);
            this.eSesNo.Name = "eSesNo";
            this.eSesNo.Size = new System.Drawing.Size(188, 20);
            this.eSesNo.TabIndex = 4;
            // 
            // lSesNo
            // 
            this.lSesNo.AutoSize = true;
            this.lSesNo.Location = new System.Drawing.Point(3, 3);
            this.lSesNo.Name = "lSesNo";
            this.lSesNo.Size = new System.Drawing.Size(41, 13);
            this.lSesNo.TabIndex = 0;
            this.lSesNo.Text = "lSesNo";
            // 
            // pTermId
            // 
            this.pTermId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pTermId.Controls.Add(this.eTermId);
            this.pTermId.Controls.Add(this.lTermId);
            this.pTermId.Location = new System.Drawing.Point(3, 320);
            this.pTermId.Name = "pTermId";
            this.pTermId.Size = new System.Drawing.Size(283, 26);
            this.pTermId.TabIndex = 9;
            // 
            // eTermId
            // 
            this.eTermId.Location = new System.Drawing.Point(135, 0);
            this.eTermId.Name = "eTermId";
            this.eTermId.Size = new System.Drawing.Size(148, 20);
            this.eTermId.TabIndex = 4;
            // 
            // lTermId
            // 
            this.lTermId.AutoSize = true;
            this.lTermId.Location = new System.Drawing.Point(3, 3);
            this.lTermId.Name = "lTermId";
            this.lTermId.Size = new System.Drawing.Size(42, 13);
            this.lTermId.TabIndex = 0;
            this.lTermId.Text = "lTermId";
            // 
            // pUaidCan
            // 
            this.pUaidCan.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pUaidCan.Controls.Add(this.eUaidCan);
            this.pUaidCan.Controls.Add(this.lUaidCan);
            this.pUaidCan.Location = new System.Drawing.Point(3, 352);
            this.pUaidCan.Name = "pUaidCan";
            this.pUaidCan.Size = new System.Drawing.Size(283, 26);
            this.pUaidCan.TabIndex = 10;
            // 
            // eUaidCan
            // 
            this.eUaidCan.Location = new System.Drawing.Point(135, 0);
            this.eUaidCan.MaxLength = 6;
            this.eUaidCan.Name = "eUaidCan";
            this.eUaidCan.Size = new System.Drawing.Size(148, 20);
            this.eUaidCan.TabIndex = 4;
            // 
            // lUaidCan
            // 
            this.lUaidCan.AutoSize = true;
            this.lUaidCan.Location = new System.Drawing.Point(3, 3);
            this.lUaidCan.Name = "lUaidCan";
            this.lUaidCan.Size = new System.Drawing.Size(50, 13);
            this.lUaidCan.TabIndex = 0;
            this.lUaidCan.Text = "lUaidCan";
            // 
            // ssStatus
            // 
            this.ssStatus.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tssStatus});
            this.ssStatus.Location = new System.Drawing.Point(0, 390);
            this.ssStatus.Name = "ssStatus";
            this.ssStatus.Size = new System.Drawing.Size(634, 22);
            this.ssStatus.SizingGrip = false;
            this.ssStatus.TabIndex = 7;
            this.ssStatus.Text = "ssStatus";
            // 
            // tssStatus
            // 
            this.tssStatus.Name = "tssStatus";
            this.tssStatus.Size = new System.Drawing.Size(53, 17);
            this.tssStatus.Text = "tssStatus";
            // 
            // btnParams
            // 
            this.btnParams.Image = ((System.Drawing.Image)(resources.GetObject("btnParams.Image")));
            this.btnParams.Location = new System.Drawing.Point(109, 12);
            this.btnParams.Name = "btnParams";
            this.btnParams.Size = new System.Drawing.Size(24, 24);
            this.btnParams.TabIndex = 1;
            this.btnParams.UseVisualStyleBackColor = true;
            this.btnParams.Click += new System.EventHandler(this.btnParams_Click);
            // 
            // btnClr
            // 
            this.btnClr.Location = new System.Drawing.Point(547, 353);
            this.btnClr.Name = "btnClr";
            this.btnClr.Size = new System.Drawing.Size(75, 23);
            this.btnClr.TabIndex = 5;
            this.btnClr.Text = "btnClr";
            this.btnClr.UseVisualStyleBackColor = true;
            this.btnClr.Click += new System.EventHandler(this.btnClr_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(634, 412);
            this.Controls.Add(this.btnClr);
            this.Controls.Add(this.btnParams);
            this.Controls.Add(this.ssStatus);
            this.Controls.Add(this.gbOperation);
            this.Controls.Add(this.tbResult);
            this.Controls.Add(this.btnComm);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.Text = "SelneTec test";
            this.gbOperation.ResumeLayout(false);
            this.flpOperation.ResumeLayout(false);
            this.pOperation.ResumeLayout(false);
            this.pOperation.PerformLayout();
            this.pCmnText.ResumeLayout(false);
            this.pCmnText.PerformLayout();
            this.pAmount.ResumeLayout(false);
            this.pAmount.PerformLayout();
            this.pNewAmount.ResumeLayout(false);
            this.pNewAmount.PerformLayout();
            this.pCurrency.ResumeLayout(false);
            this.pCurrency.PerformLayout();
            this.pRcptNo.ResumeLayout(false);
            this.pRcptNo.PerformLayout();
            this.pRrn.ResumeLayout(false);
            this.pRrn.PerformLayout();
            this.pAcode.ResumeLayout(false);
            this.pAcode.PerformLayout();
            this.pSesNo.ResumeLayout(false);
            this.pSesNo.PerformLayout();
            this.pTermId.ResumeLayout(false);
            this.pTermId.PerformLayout();
            this.pUaidCan.ResumeLayout(false);
            this.pUaidCan.PerformLayout();
            this.ssStatus.ResumeLayout(false);
            this.ssStatus.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnComm;
        private System.Windows.Forms.TextBox tbResult;
        private System.Windows.Forms.GroupBox gbOperation;
        private System.Windows.Forms.StatusStrip ssStatus;
        private System.Windows.Forms.FlowLayoutPanel flpOperation;
        private System.Windows.Forms.Panel pAmount;
        private System.Windows.Forms.Label lAmount;
        private System.Windows.Forms.Panel pSesNo;
        private System.Windows.Forms.Label lSesNo;
        private System.Windows.Forms.Panel pRcptNo;
        private System.Windows.Forms.Label lRcptNo;
        private System.Windows.Forms.Panel pCmnText;
        private System.Windows.Forms.Label lCmnText;
        private System.Windows.Forms.Button btnGo;
        private System.Windows.Forms.Panel pCurrency;
        private System.Windows.Forms.ComboBox cbCurrency;
        private System.Windows.Forms.ToolStripStatusLabel tssStatus;
        private System.Windows.Forms.Label lCurrency;
        private System.Windows.Forms.Panel pRrn;
        private System.Windows.Forms.Label lRrn;
        private System.Windows.Forms.Panel pAcode;
        private System.Windows.Forms.Label lAcode;
        private System.Windows.Forms.TextBox eCmnText;
        private System.Windows.Forms.TextBox eAmount;
        private System.Windows.Forms.TextBox eRcptNo;
        private System.Windows.Forms.TextBox eRrn;
        private System.Windows.Forms.TextBox eAcode;
        private System.Windows.Forms.TextBox eSesNo;
        private System.Windows.Forms.Button btnParams;
        private System.Windows.Forms.Panel pNewAmount;
        private System.Windows.Forms.TextBox eNewAmount;
        private System.Windows.Forms.Label lNewAmount;
        private System.Windows.Forms.Button btnClr;
        private System.Windows.Forms.Panel pOperation;
        private System.Windows.Forms.Label lOperation;
        private System.Windows.Forms.Label lOpType;
        private System.Windows.Forms.ComboBox cbOpType;
        private System.Windows.Forms.ComboBox cbOperation;
        private System.Windows.Forms.Panel pTermId;
        private System.Windows.Forms.Label lTermId;
        private System.Windows.Forms.TextBox eTermId;
        private System.Windows.Forms.Panel pUaidCan;
        private System.Windows.Forms.TextBox eUaidCan;
        private System.Windows.Forms.Label lUaidCan;
    }
}
