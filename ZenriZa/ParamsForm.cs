/*
 * A dialog that edits a ComParams instance in place. The constructor copies the instance's values
 * into the controls and enables the panel for the stored connection type; any ConnType other than
 * the TCP value is shown as serial. OK writes the checked mode's values back and saves them to the
 * file. Cancel closes through its dialog result and leaves the instance untouched.
 */
using System;
using System.Windows.Forms;

namespace ZenriZa
{
	public class ParamsForm : Form
	{
		private ComParams Params;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.RadioButton rbSerial;
		private System.Windows.Forms.RadioButton rbTcpIn;
		private System.Windows.Forms.Panel pSerial;
		private System.Windows.Forms.ComboBox cbSignal;
		private System.Windows.Forms.TextBox tbSerialPort;
		private System.Windows.Forms.Label lSerialSignal;
		private System.Windows.Forms.Label lSerialBaud;
		private System.Windows.Forms.Label lSerialPort;
		private System.Windows.Forms.Panel pTcpIn;
		private System.Windows.Forms.TextBox tbTcpInPort;
		private System.Windows.Forms.TextBox tbTcpInAdr;
		private System.Windows.Forms.Label lTcpInPort;
		private System.Windows.Forms.Label lTcpInAdr;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ComboBox cbBaud;

		public ParamsForm(ComParams p)
		{
			InitializeComponent();
			Params = p;

			// language
			Text = Properties.Resources.frmParams;
			rbSerial.Text = Properties.Resources.rbSerial;
			lSerialPort.Text = Properties.Resources.lSerialPort;
			lSerialBaud.Text = Properties.Resources.lSerialBaud;
			lSerialSignal.Text = Properties.Resources.lSerialSignal;
			rbTcpIn.Text = Properties.Resources.rbTcpIn;
			lTcpInAdr.Text = Properties.Resources.lTcpInAdr;
			lTcpInPort.Text = Properties.Resources.lTcpInPort;
			btnOk.Text = Properties.Resources.btnOk;
			btnCancel.Text = Properties.Resources.btnCancel;

			// serial
			tbSerialPort.Text = Params.SerialPort;
			cbBaud.Items.Clear();
			cbBaud.Items.Add("115200");
			cbBaud.Items.Add("57600");
			cbBaud.Items.Add("19200");
			cbBaud.Items.Add("9600");
			// IndexOf returns -1 for a stored rate that is not in this list, and index -1 leaves
			// the drop-down with nothing selected.
			cbBaud.SelectedIndex = cbBaud.Items.IndexOf(Params.SerialBaud);
			cbSignal.Items.Clear();
			// The empty entry matches the default empty SerialSignal, so the default value selects
			// index 0.
			cbSignal.Items.Add("");
			cbSignal.Items.Add("cts");
			cbSignal.Items.Add("dsr");
			cbSignal.Items.Add("dcd");
			cbSignal.SelectedIndex = cbSignal.Items.IndexOf(Params.SerialSignal);

			// tcp
			tbTcpInAdr.Text = Params.TcpInAdr;
			tbTcpInPort.Text = Params.TcpInPort;

			if (Params.ConnType == ComParams.ConnType_TcpIn)
			{
				rbTcpIn.Select();
				pSerial.Enabled = false;
				pTcpIn.Enabled = true;
			}
			else
			{	// default - serial
				rbSerial.Select();
				pSerial.Enabled = true;
				pTcpIn.Enabled = false;
			}
		}

		/// <summary>
		/// Only the checked mode's fields are copied. The other mode's fields keep their loaded
		/// values and are still written to the file.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e)
		{
			if (rbSerial.Checked)
			{
				Params.ConnType = ComParams.ConnType_Serial;
				Params.SerialPort = tbSerialPort.Text;
				Params.SerialBaud = (string)cbBaud.SelectedItem;
				Params.SerialSignal = (string)cbSignal.SelectedItem;
				Params.Save();
			}
			if (rbTcpIn.Checked)
			{
				Params.ConnType = ComParams.ConnType_TcpIn;
				Params.TcpInAdr = tbTcpInAdr.Text;
				Params.TcpInPort = tbTcpInPort.Text;
				Params.Save();
			}
			Close();
		}

		/// <summary>
		/// Both radio buttons share this handler, and switching raises CheckedChanged on each of
		/// them. Each panel therefore follows its own button, and neither branch needs to touch the
		/// other panel.
		/// </summary>
		private void rbCheckedChanged(object sender, EventArgs e)
		{
			if (sender == rbSerial)
			{
				pSerial.Enabled = rbSerial.Checked;
			}
			if (sender == rbTcpIn)
			{
				pTcpIn.Enabled = rbTcpIn.Checked;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds and positions every control; the constructor runs it first because each later
		/// line reads or writes these controls.
		/// </summary>
		private void InitializeComponent()
		{
			this.rbSerial = new System.Windows.Forms.RadioButton();
			this.rbTcpIn = new System.Windows.Forms.RadioButton();
			this.pSerial = new System.Windows.Forms.Panel();
			this.cbBaud = new System.Windows.Forms.ComboBox();
			this.cbSignal = new System.Windows.Forms.ComboBox();
			this.tbSerialPort = new System.Windows.Forms.TextBox();
			this.lSerialSignal = new System.Windows.Forms.Label();
			this.lSerialBaud = new System.Windows.Forms.Label();
			this.lSerialPort = new System.Windows.Forms.Label();
			this.pTcpIn = new System.Windows.Forms.Panel();
			this.tbTcpInPort = new System.Windows.Forms.TextBox();
			this.tbTcpInAdr = new System.Windows.Forms.TextBox();
			this.lTcpInPort = new System.Windows.Forms.Label();
			this.lTcpInAdr = new System.Windows.Forms.Label();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.pSerial.SuspendLayout();
			this.pTcpIn.SuspendLayout();
			this.SuspendLayout();

			this.rbSerial.AutoSize = true;
			this.rbSerial.Location = new System.Drawing.Point(12, 12);
			this.rbSerial.Name = "rbSerial";
			this.rbSerial.Size = new System.Drawing.Size(60, 17);
			this.rbSerial.TabIndex = 0;
			this.rbSerial.TabStop = true;
			this.rbSerial.Text = "rbSerial";
			this.rbSerial.UseVisualStyleBackColor = true;
			this.rbSerial.CheckedChanged += new System.EventHandler(this.rbCheckedChanged);

			this.rbTcpIn.AutoSize = true;
			this.rbTcpIn.Location = new System.Drawing.Point(12, 119);
			this.rbTcpIn.Name = "rbTcpIn";
			this.rbTcpIn.Size = new System.Drawing.Size(62, 17);
			this.rbTcpIn.TabIndex = 2;
			this.rbTcpIn.TabStop = true;
			this.rbTcpIn.Text = "rbTcpIn";
			this.rbTcpIn.UseVisualStyleBackColor = true;
			this.rbTcpIn.CheckedChanged += new System.EventHandler(this.rbCheckedChanged);

			this.pSerial.Controls.Add(this.cbBaud);
			this.pSerial.Controls.Add(this.cbSignal);
			this.pSerial.Controls.Add(this.tbSerialPort);
			this.pSerial.Controls.Add(this.lSerialSignal);
			this.pSerial.Controls.Add(this.lSerialBaud);
			this.pSerial.Controls.Add(this.lSerialPort);
			this.pSerial.Location = new System.Drawing.Point(12, 35);
			this.pSerial.Name = "pSerial";
			this.pSerial.Size = new System.Drawing.Size(231, 78);
			this.pSerial.TabIndex = 1;
			this.pSerial.TabStop = true;

			this.cbBaud.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbBaud.FormattingEnabled = true;
			this.cbBaud.Location = new System.Drawing.Point(128, 27);
			this.cbBaud.Name = "cbBaud";
			this.cbBaud.Size = new System.Drawing.Size(100, 21);
			this.cbBaud.TabIndex = 1;

			this.cbSignal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbSignal.FormattingEnabled = true;
			this.cbSignal.Location = new System.Drawing.Point(128, 53);
			this.cbSignal.Name = "cbSignal";
			this.cbSignal.Size = new System.Drawing.Size(100, 21);
			this.cbSignal.TabIndex = 2;

			this.tbSerialPort.Location = new System.Drawing.Point(128, 3);
			this.tbSerialPort.Name = "tbSerialPort";
			this.tbSerialPort.Size = new System.Drawing.Size(100, 20);
			this.tbSerialPort.TabIndex = 0;

			this.lSerialSignal.AutoSize = true;
			this.lSerialSignal.Location = new System.Drawing.Point(3, 56);
			this.lSerialSignal.Name = "lSerialSignal";
			this.lSerialSignal.Size = new System.Drawing.Size(64, 13);
			this.lSerialSignal.TabIndex = 10;
			this.lSerialSignal.Text = "lSerialSignal";

			this.lSerialBaud.AutoSize = true;
			this.lSerialBaud.Location = new System.Drawing.Point(3, 30);
			this.lSerialBaud.Name = "lSerialBaud";
			this.lSerialBaud.Size = new System.Drawing.Size(60, 13);
			this.lSerialBaud.TabIndex = 9;
			this.lSerialBaud.Text = "lSerialBaud";

			this.lSerialPort.AutoSize = true;
			this.lSerialPort.Location = new System.Drawing.Point(3, 6);
			this.lSerialPort.Name = "lSerialPort";
			this.lSerialPort.Size = new System.Drawing.Size(54, 13);
			this.lSerialPort.TabIndex = 8;
			this.lSerialPort.Text = "lSerialPort";

			this.pTcpIn.Controls.Add(this.tbTcpInPort);
			this.pTcpIn.Controls.Add(this.tbTcpInAdr);
			this.pTcpIn.Controls.Add(this.lTcpInPort);
			this.pTcpIn.Controls.Add(this.lTcpInAdr);
			this.pTcpIn.Location = new System.Drawing.Point(12, 142);
			this.pTcpIn.Name = "pTcpIn";
			this.pTcpIn.Size = new System.Drawing.Size(231, 56);
			this.pTcpIn.TabIndex = 3;
			this.pTcpIn.TabStop = true;

			this.tbTcpInPort.Location = new System.Drawing.Point(128, 30);
			this.tbTcpInPort.MaxLength = 5;
			this.tbTcpInPort.Name = "tbTcpInPort";
			this.tbTcpInPort.Size = new System.Drawing.Size(100, 20);
			this.tbTcpInPort.TabIndex = 1;

			this.tbTcpInAdr.Location = new System.Drawing.Point(128, 4);
			this.tbTcpInAdr.MaxLength = 15;
			this.tbTcpInAdr.Name = "tbTcpInAdr";
			this.tbTcpInAdr.Size = new System.Drawing.Size(100, 20);
			this.tbTcpInAdr.TabIndex = 0;

			this.lTcpInPort.AutoSize = true;
			this.lTcpInPort.Location = new System.Drawing.Point(3, 33);
			this.lTcpInPort.Name = "lTcpInPort";
			this.lTcpInPort.Size = new System.Drawing.Size(56, 13);
			this.lTcpInPort.TabIndex = 1;
			this.lTcpInPort.Text = "lTcpInPort";

			this.lTcpInAdr.AutoSize = true;
			this.lTcpInAdr.Location = new System.Drawing.Point(3, 7);
			this.lTcpInAdr.Name = "lTcpInAdr";
			this.lTcpInAdr.Size = new System.Drawing.Size(53, 13);
			this.lTcpInAdr.TabIndex = 0;
			this.lTcpInAdr.Text = "lTcpInAdr";

			this.btnOk.Location = new System.Drawing.Point(87, 204);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 4;
			this.btnOk.Text = "btnOk";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);

			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(168, 204);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;

			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(253, 233);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.pTcpIn);
			this.Controls.Add(this.pSerial);
			this.Controls.Add(this.rbTcpIn);
			this.Controls.Add(this.rbSerial);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ParamsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Params";
			this.pSerial.ResumeLayout(false);
			this.pSerial.PerformLayout();
			this.pTcpIn.ResumeLayout(false);
			this.pTcpIn.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
