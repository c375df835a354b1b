/*
 * Decodes a hex string into bytes, finds data groups in it by their tag-length-value headers, and
 * shows a hex and ASCII dump of each group found. Tag_GetId and Tag_GetSize each read one header
 * field and advance a shared index. Tag_GetData uses them to walk a flat sequence of elements. The
 * constructor calls Tag_GetData once per group, and again inside two of the groups to pull out
 * image bytes for the picture boxes. All output is gathered in DataStr and copied to the read-only
 * text box once at the end.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace ZenriZa
{
	public class UaidForm : Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.PictureBox pbFace;
		private System.Windows.Forms.PictureBox pbSign;
		private System.Windows.Forms.TextBox tbData;
		private System.Windows.Forms.Button btnOk;

		private StringBuilder DataStr = new StringBuilder (512000);// just a very large capacity (500 KB)

		/// <summary>
		/// Reads one tag at idx. If the low five bits of the first byte are all set, the following
		/// bytes are shifted in until one has bit 8 clear. For 5F 40: 0x5F has low bits 1F, so 0x40
		/// is appended to give 0x5F40, and since bit 8 of 0x40 is clear the read ends. Returns
		/// false if the data ends first.
		/// </summary>
		private bool Tag_GetId(byte[] data, ref int idx, out uint tag)
		{
			bool ret = false;

			tag = 0;
			if (idx < data.Length)
			{
				tag = (uint)data[idx];
				idx++;
				if ((tag & 0x1F) == 0x1F)
				{
					while (idx < data.Length)
					{
						tag <<= 8;
						tag |= data[idx];
						idx++;
						if ((tag & 0x80) == 0)
						{
							ret = true;
							break;
						}
					}
				}
				else
				{
					ret = true;
				}
			}

			return ret;
		}

		/// <summary>
		/// Reads a length. A first byte below 0x80 is the length itself; otherwise its low seven
		/// bits give the number of big-endian bytes that follow. For 82 01 F4, two bytes give
		/// 0x01F4, which is 500. Returns false if fewer bytes remain than that count.
		/// </summary>
		private bool Tag_GetSize(byte[] data, ref int idx, out uint size)
		{
			uint i;
			bool ret = false;

			size = 0;
			if (idx < data.Length)
			{
				size = data[idx];
				idx++;
				if ((size & 0x80) == 0)
				{
					ret = true;
				}
				else
				{
					// multibyte length
					i = size & 0x7F;
					size = 0;
					if (i <= data.Length - idx)
					{
						while (i > 0)
						{
							size <<= 8;
							size |= data[idx];
							idx++;
							i--;
						}
						ret = true;
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// Scans only the top level, skipping each value by its length, so a tag nested inside
		/// another is found by calling again on the outer value. Returns a copy of the first match.
		/// A bad header, or a value running past the end, stops the scan with false.
		/// </summary>
		private bool Tag_GetData(byte[] data, uint tag, out byte[] value)
		{
			uint id, v_size;
			int idx = 0;

			value = null;
			while (idx < data.Length)
			{
				if (!Tag_GetId(data, ref idx, out id))
				{
					// must not
					break;
				}
				if (!Tag_GetSize(data, ref idx, out v_size) || v_size > data.Length-idx)
				{
					// must not
					break;
				}
				if (id == tag)
				{
					value = new byte[v_size];
					Array.Copy(data, idx, value, 0, v_size);
					return true;
				}
				idx += (int)v_size;
			}
			return false;
		}

		/// <summary>
		/// Empty or odd-length input yields an empty array. Each character pair gives a high nibble
		/// then a low nibble, with digits, upper-case and lower-case letters mapped separately:
		/// "4f" gives 4 and 15, so 0x4F.
		/// </summary>
		private byte[] HexStringToBin(String str)
		{
			byte[] ret;
			int i, j;
			char c;

			if (str.Length == 0 || (str.Length % 2) != 0)
			{
				return new byte[0];
			}
			ret = new byte[str.Length / 2];
			for (i = j = 0; i < ret.Length; )
			{
				// high
				c = str[j];
				if (c <= '9')
				{
					c -= '0';
				}
				else if (c <= 'Z')
				{
					c -= 'A';
					c += (char)10;
				}
				else
				{
					// lower
					c -= 'a';
					c += (char)10;
				}
				ret[i] = (byte)(c << 4);
				// low
				c = str[++j];
				if (c <= '9')
				{
					c -= '0';
				}
				else if (c <= 'Z')
				{
					c -= 'A';
					c += (char)10;
				}
				else
				{
					// lower
					c -= 'a';
					c += (char)10;
				}
				ret[i] |= (byte)c;
				i++;
				j++;
			}
			return ret;
		}

		/// <summary>
		/// msg is a format string, so literal text that may contain braces is passed as an argument
		/// to "{0}", as the dump lines are.
		/// </summary>
		public void Log_AppendText(string msg, params object[] args)
		{
			DataStr.Append(string.Format(msg, args) + "\r\n");
		}

		/// <summary>
		/// Writes 16 bytes per line: hex first, then a bar, then the same bytes as text with
		/// non-printable bytes shown as dots. An empty name writes no heading line.
		/// </summary>
		public void Log_AppendDump(string name, Byte[] data) 
		{
			int i;
			string line_hex = String.Empty;
			string line_asc = String.Empty;
 
			if (name != String.Empty)
			{
				Log_AppendText(name);
			}
			for (i = 0; i < data.Length; i++)
			{
				line_hex += String.Format("{0:X2}", data[i]) + " ";
				line_asc += (data[i] >= 32 && data[i] < 127) ? new String((Char)data[i], 1) : ".";
				if ((i & 15) == 15)
				{
					Log_AppendText("{0}", (line_hex + "| " + line_asc));
					line_hex = String.Empty;
					line_asc = String.Empty;
				}
			}
			// A short last line is padded with three spaces per missing byte so its bar lines up
			// with the lines above. After 20 bytes, i & 15 is 4, so 3 × 12 = 36 spaces are added.
			if ((i & 15) != 0)
			{
				Log_AppendText("{0}", (line_hex + new string(' ', 3 * (16 - (i & 15))) + "| " + line_asc));
			}
		}

		/// <summary>
		/// A group that is absent writes nothing; a group that is found is followed by a blank
		/// line.
		/// </summary>
		private bool Log_AppendTagDump(byte[] data, string name, uint tag, out byte[] fid_data)
		{
			if (!Tag_GetData(data, tag, out fid_data))
			{
				return false;
			}
			Log_AppendDump(name, fid_data);
			Log_AppendText("");
			return true;
		}

		public UaidForm(string bin_str)
		{
			byte[] data = HexStringToBin(bin_str);
			// The picture boxes are created here, and the image lookups below assign to them.
			InitializeComponent();

			byte[] fid;

			// SOD
			Log_AppendTagDump(data, "EF.SOD", 0x77, out fid);

			Log_AppendTagDump(data, "DG1, MRZ", 0x61, out fid);
			Log_AppendTagDump(data, "DG2, Encoded Face", 0x75, out fid);
			Log_AppendTagDump(data, "DG3, Encoded Finger(s)", 0x63, out fid);
			Log_AppendTagDump(data, "DG4, Encoded Eye(s)", 0x76, out fid);
			
			byte [] fid_data;
			// The image bytes sit in a 0x5F40 element inside the DG5 value, so that value is
			// searched a second time. Short-circuiting means this search runs only when DG5 was
			// found.
			if (Log_AppendTagDump(data, "DG5, Displayed Portrait", 0x65, out fid) && Tag_GetData(fid, 0x5F40, out fid_data))
			{	// show face
				try
				{
					pbFace.Image = Image.FromStream(new MemoryStream(fid_data));
				}
				catch (Exception)
				{	// a format that the platform cannot decode: the dump alone is shown
				}
			}

			Log_AppendTagDump(data, "DG6, Reserved for Future Use", 0x66, out fid);

			if (Log_AppendTagDump(data, "DG7, Displayed Signature or Usual Mark", 0x67, out fid) && Tag_GetData(fid, 0x5F43, out fid_data))
			{	// show sign
				try
				{
					pbSign.Image = Image.FromStream(new MemoryStream(fid_data));
				}
				catch (Exception)
				{	// a format that the platform cannot decode: the dump alone is shown
				}
			}

			Log_AppendTagDump(data, "DG8, Data Feature(s)", 0x68, out fid);
			Log_AppendTagDump(data, "DG9, Structure Feature(s)", 0x69, out fid);
			Log_AppendTagDump(data, "DG10, Substance Feature(s)", 0x6A, out fid);
			Log_AppendTagDump(data, "DG11, Additional Personal Detail(s)", 0x6B, out fid);
			Log_AppendTagDump(data, "DG12, Additional Document Detail(s)", 0x6C, out fid);
			Log_AppendTagDump(data, "DG13, Optional Detail(s)", 0x6D, out fid);
			Log_AppendTagDump(data, "DG14, Security Options", 0x6E, out fid);
			Log_AppendTagDump(data, "DG15, Active Authentication Public Key Info", 0x6F, out fid);
			Log_AppendTagDump(data, "DG16, Person(s) to Notify", 0x70, out fid);

			// language
			Text = Properties.Resources.frmUaid;
			btnOk.Text = Properties.Resources.btnOk;

			// The text box is filled once, after every group has been added to DataStr.
			tbData.AppendText(DataStr.ToString());
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.pbFace = new System.Windows.Forms.PictureBox();
			this.pbSign = new System.Windows.Forms.PictureBox();
			this.tbData = new System.Windows.Forms.TextBox();
			this.btnOk = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.pbFace)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbSign)).BeginInit();
			this.SuspendLayout();

			this.pbFace.Location = new System.Drawing.Point(12, 12);
			this.pbFace.Name = "pbFace";
			this.pbFace.Size = new System.Drawing.Size(188, 220);
			this.pbFace.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbFace.TabIndex = 0;
			this.pbFace.TabStop = false;

			this.pbSign.Location = new System.Drawing.Point(12, 238);
			this.pbSign.Name = "pbSign";
			this.pbSign.Size = new System.Drawing.Size(188, 89);
			this.pbSign.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbSign.TabIndex = 1;
			this.pbSign.TabStop = false;

			this.tbData.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.tbData.Location = new System.Drawing.Point(206, 12);
			this.tbData.Multiline = true;
			this.tbData.Name = "tbData";
			this.tbData.ReadOnly = true;
			this.tbData.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.tbData.Size = new System.Drawing.Size(508, 315);
			this.tbData.TabIndex = 2;
			this.tbData.WordWrap = false;

			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(639, 340);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 3;
			this.btnOk.Text = "btnOk";
			this.btnOk.UseVisualStyleBackColor = true;

			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(726, 375);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.tbData);
			this.Controls.Add(this.pbSign);
			this.Controls.Add(this.pbFace);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UaidForm";
			this.ShowIcon = false;
			this.Text = "UaidForm";
			((System.ComponentModel.ISupportInitialize)(this.pbFace)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbSign)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
