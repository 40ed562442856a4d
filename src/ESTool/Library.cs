/*
 * Holds one component library file as a byte array and reads, writes, draws and hit-tests its
 * records in place. openLib loads the whole file into pLib and sets dlLib; saveLib keeps one
 * backup of the old file and writes pLib back. drawCmpLib decodes a 48-byte component record and
 * its 16-byte pin records onto a 480 × 380 area with the body centred, and leaves the decoded
 * size, pin count and bitmap state in public fields read afterwards. findPin and findBmp repeat
 * that centring so click positions match the drawing; findPin takes the lead length from typCmp,
 * which drawCmpLib sets, so it relies on a prior draw of the same record.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace ESTool
{
	public partial class Library : Form
	{
		/// <summary>
		/// The whole file; offsets stored inside records count 16-byte units into it.
		/// </summary>
		public byte[] pLib;

		public string nameLib;

		/// <summary>
		/// Number of file bytes in pLib; 0 means nothing is loaded, as after a failed openLib.
		/// </summary>
		public int dlLib;

		/// <summary>
		/// Index of the component last selected in an EdCmp1 list; kept on the library, so it
		/// outlives each dialog.
		/// </summary>
		public int nrCmp;

		public int typCmp;

		public int pozLib;

		public int pozPin;

		/// <summary>
		/// End of the component table as found by EdCmp1.openListBox; drawCmpLib reads a bitmap
		/// byte only from offsets beyond it.
		/// </summary>
		public int poczPin;

		public int dlBmp;

		public int pozBmp;

		/// <summary>
		/// Body width and, in wys, height in tens of pixels, from record bytes 21 and 22.
		/// </summary>
		public int szer;

		public int wys;

		public int szerBmp;

		public int wysBmp;

		public int ilPin;

		/// <summary>
		/// Non-zero when the body is drawn from a bitmap, zero for a plain rectangle.
		/// </summary>
		public int iBmp;

		public int xp;

		public int yp;

		public Library()
		{
			this.dlLib = 0;
		}

		private void fls()
		{
		}

		/// <summary>
		/// The old buffer is released before the try, so after any exception pLib holds nothing,
		/// dlLib is 0 and nameLib is empty, and false is returned.
		/// </summary>
		public bool openLib(string nLib)
		{
			FileStream fileStream = null;
			if (this.pLib != null)
			{
				this.pLib = null;
			}
			try
			{
				// The window title of this form becomes the file name without its folder.
				base.Text = Path.GetFileName(nLib);
				this.nameLib = nLib;
				fileStream = new FileStream(nLib, FileMode.Open, FileAccess.Read);
				BinaryReader binaryReader = new BinaryReader(fileStream);
				binaryReader.BaseStream.Position = 0L;
				this.dlLib = (int)fileStream.Length;
				this.pLib = binaryReader.ReadBytes((int)fileStream.Length);
				fileStream.Close();
				return true;
			}
			catch (Exception)
			{
				this.dlLib = 0;
				this.nameLib = string.Empty;
			}
			return false;
		}

		public bool saveLib()
		{
			if (File.Exists(this.nameLib))
			{
				string extension = Path.GetExtension(this.nameLib);
				// Replaces the first character after the dot with "B", so a ".LIB" file is backed
				// up as ".BIB"; a name without an extension gets the extension "B", as in Sch.
				if (extension.Length != 0)
				{
					extension = extension.Remove(1, 1);
					extension = extension.Insert(1, "B");
				}
				else
				{
					extension = extension.Insert(0, "B");
				}
				string backupName = Path.ChangeExtension(this.nameLib, extension);
				// File.Move fails if the target exists, so an older backup is removed first and
				// only one backup is kept. An extension with B there already names the library
				// itself: no backup then.
				if (0 != String.Compare(backupName, this.nameLib, true))
				{
					if (File.Exists(backupName))
					{
						File.Delete(backupName);
					}
					File.Move(this.nameLib, backupName);
				}
			}
			// Writes the first dlLib bytes of pLib, truncating whatever the backup step left at
			// nameLib. Exceptions from the file calls propagate; otherwise the result is true.
			FileStream fileStream = new FileStream(this.nameLib, FileMode.Create, FileAccess.ReadWrite);
			BinaryWriter binaryWriter = new BinaryWriter(fileStream);
			binaryWriter.Write(this.pLib, 0, this.dlLib);
			binaryWriter.Close();
			fileStream.Close();
			return true;
		}

		/// <summary>
		/// Decodes the record at poz: byte 28 the type, 21 and 22 width and height in tens, 23 the
		/// pin count, 18–19 and 16–17 the pin table and bitmap offsets as little-endian counts of
		/// 16 bytes. Leads are 30 pixels for type 0 and 10 otherwise, and only type 0 shows pin
		/// numbers. For width 8 and height 6 the body is 80 × 60 at (200, 160), centred in 480 ×
		/// 380.
		/// </summary>
		public void drawCmpLib(Graphics pG, int poz)
		{
			this.typCmp = (int)this.pLib[poz + 28];
			int num;
			if (this.typCmp == 0)
			{
				num = 30;
			}
			else
			{
				num = 10;
			}
			this.szer = (int)this.pLib[poz + 21];
			int num2 = this.szer * 10;
			this.wys = (int)this.pLib[poz + 22];
			int num3 = this.wys * 10;
			this.yp = (380 - num3) / 2;
			this.xp = (480 - num2) / 2;
			// A bitmap row holds width / 8 + 1 bytes and there are height + 1 rows, so 80 × 60
			// gives 11 bytes by 61 rows.
			int num4 = num2 / 8 + 1;
			this.szerBmp = num4;
			int num5 = num3 + 1;
			this.wysBmp = num5;
			this.ilPin = (int)this.pLib[poz + 23];
			// Bytes 0x10 and 0x02 give (16 + 2 × 256) × 16 = 8448.
			this.pozPin = ((int)this.pLib[poz + 18] + (int)this.pLib[poz + 19] * 256) * 16;
			this.pozBmp = ((int)this.pLib[poz + 16] + (int)this.pLib[poz + 17] * 256) * 16;
			// Bytes 30 and 31 point to a byte that becomes iBmp when that offset lies after the
			// component table and inside the file; otherwise iBmp is 0 without a bitmap offset and
			// 1 with one.
			this.iBmp = ((int)this.pLib[poz + 30] + (int)this.pLib[poz + 31] * 256) * 16;
			if (this.iBmp > this.poczPin && this.iBmp < this.dlLib)
			{
				this.iBmp = (int)this.pLib[this.iBmp];
			}
			else if (this.pozBmp == 0)
			{
				this.iBmp = 0;
			}
			else
			{
				this.iBmp = 1;
			}
			this.dlBmp = this.iBmp * (this.szerBmp * this.wysBmp + 1);
			// Each pin record is 16 bytes: byte 14 is the side (0 left, 1 bottom, 2 right, 3 top),
			// byte 15 the position along it in tens, and bit 0 of byte 1 adds a 4-pixel circle
			// between lead and body on the left and right sides.
			for (int i = 0; i < this.ilPin; i++)
			{
				int num6 = (int)this.pLib[this.pozPin + 15 + i * 16];
				int num7 = (int)this.pLib[this.pozPin + 14 + i * 16];
				int num8 = (int)this.pLib[this.pozPin + 7 + i * 16];
				int num9 = (int)this.pLib[this.pozPin + 1 + i * 16] & 1;
				switch (num7)
				{
				case 0:
					if (num9 == 1)
					{
						pG.DrawEllipse(Pens.Olive, this.xp - 4, this.yp + num6 * 10 - 2, 4, 4);
						pG.DrawLine(Pens.Olive, this.xp - num, this.yp + num6 * 10, this.xp - 4, this.yp + num6 * 10);
					}
					else
					{
						pG.DrawLine(Pens.Olive, this.xp - num, this.yp + num6 * 10, this.xp, this.yp + num6 * 10);
					}
					this.drawTextLib(pG, this.pozPin + i * 16 + 7, this.xp + 2, this.yp + num6 * 10 + 5, 0);
					if (this.typCmp == 0)
					{
						this.drawTextLib(pG, this.pozPin + i * 16 + 2, this.xp - 2, this.yp + num6 * 10, 128);
					}
					break;
				case 1:
					pG.DrawLine(Pens.Olive, this.xp + num6 * 10, this.yp + num3, this.xp + num6 * 10, this.yp + num3 + num);
					this.drawTextLib(pG, this.pozPin + i * 16 + 7, this.xp + num6 * 10 + 5, this.yp + num3 - 2, 1);
					if (this.typCmp == 0)
					{
						this.drawTextLib(pG, this.pozPin + i * 16 + 2, this.xp + num6 * 10 - 1, this.yp + num3 + 2, 128 + 1);
					}
					break;
				case 2:
					if (num9 == 1)
					{
						pG.DrawEllipse(Pens.Olive, this.xp + num2, this.yp + num6 * 10 - 2, 4, 4);
						pG.DrawLine(Pens.Olive, this.xp + num2 + 4, this.yp + num6 * 10, this.xp + num2 + num, this.yp + num6 * 10);
					}
					else
					{
						pG.DrawLine(Pens.Olive, this.xp + num2, this.yp + num6 * 10, this.xp + num2 + num, this.yp + num6 * 10);
					}
					this.drawTextLib(pG, this.pozPin + i * 16 + 7, this.xp + num2 - 2, this.yp + num6 * 10 + 5, 128 + 2);
					if (this.typCmp == 0)
					{
						this.drawTextLib(pG, this.pozPin + i * 16 + 2, this.xp + num2 + 2, this.yp + num6 * 10, 2);
					}
					break;
				case 3:
					pG.DrawLine(Pens.Olive, this.xp + num6 * 10, this.yp - num, this.xp + num6 * 10, this.yp);
					this.drawTextLib(pG, this.pozPin + i * 16 + 7, this.xp + num6 * 10 + 5, this.yp + 2, 128 + 3);
					if (this.typCmp == 0)
					{
						this.drawTextLib(pG, this.pozPin + i * 16 + 2, this.xp + num6 * 10 - 1, this.yp - 2, 3);
					}
					break;
				}
			}
			if (this.iBmp == 0)
			{
				pG.DrawLine(Pens.Green, this.xp, this.yp, this.xp + num2, this.yp);
				pG.DrawLine(Pens.Green, this.xp, this.yp, this.xp, this.yp + num3);
				pG.DrawLine(Pens.Green, this.xp + num2, this.yp, this.xp + num2, this.yp + num3);
				pG.DrawLine(Pens.Green, this.xp, this.yp + num3, this.xp + num2, this.yp + num3);
				return;
			}
			// One bit per pixel, most significant bit leftmost, starting at the byte after pozBmp
			// because the index is incremented before each read. Rows are whole bytes wide, so an
			// 80-pixel body is drawn 88 pixels wide; pixels of clear bits are left unset.
			Bitmap bitmap = new Bitmap(num4 * 8, num5);
			int num10 = 0;
			int num11 = 0;
			int num12 = this.pozBmp;
			for (int j = 0; j < num5; j++)
			{
				for (int k = 0; k < num4; k++)
				{
					num12++;
					int num13 = (int)this.pLib[num12];
					int num14 = 128;
					for (int l = 0; l < 8; l++)
					{
						if ((num13 & num14) != 0)
						{
							Color color = Color.DarkGreen;
							bitmap.SetPixel(num10, num11, color);
						}
						num14 >>= 1;
						num10++;
					}
				}
				num10 = 0;
				num11++;
			}
			num4 *= 8;
			pG.DrawImage(bitmap, this.xp, this.yp, num4, num5);
			IDisposable disposable = bitmap;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

		/// <summary>
		/// Draws the length-prefixed pin text at poz with (x, y) as the start of its baseline, as
		/// sheet.printText does on the sheet: bit 128 of str lays it out right to left and bit 1
		/// turns it to read upwards.
		/// </summary>
		public void drawTextLib(Graphics pG, int poz, int x, int y, int str)
		{
			string text = "";
			Font font = new Font("Arial", 8);
			StringFormat strFormat = new StringFormat();
			for (int i = 0; i < (int)this.pLib[poz]; i++)
			{
				text += Convert.ToChar(this.pLib[poz + 1 + i]).ToString();
			}
			if ((str & 128) != 0)
			{
				strFormat.FormatFlags = StringFormatFlags.DirectionRightToLeft;
			}
			if ((str & 1) != 0)
			{
				// A 270-degree turn maps a point (u, v) to device (v, −u), so drawing at (−y, x −
				// 12) lands at (x − 12, y), the same 12-pixel offset as the unrotated branch, now
				// along x.
				pG.RotateTransform(270);
				pG.DrawString(text, font, Brushes.Olive, -y, x - 12, strFormat);
				// This also drops any transform the caller had set on pG.
				pG.ResetTransform();
			}
			else
			{
				pG.DrawString(text, font, Brushes.Olive, x, y - 12, strFormat);
			}
		}

		/// <summary>
		/// Walks the pin records of the component at pCmp and returns true with *wsk set to the
		/// first pin whose lead lies within 4 pixels across and strictly between its ends along.
		/// With the body at (200, 160) and a 30-pixel lead, a left pin at position 3 runs from x
		/// 170 to 200 at y 190, so a click at (185, 192) hits it and one at x 170 or 200 does not.
		/// </summary>
		public unsafe bool findPin(int x, int y, int pCmp, int* wsk)
		{
			int num;
			int num2 = 0;
			int num3 = 0;
			int num4 = 0;
			int num12 = 0;
			if (this.typCmp == 0)
			{
				num = 30;
			}
			else
			{
				num = 10;
			}
			this.szer = (int)this.pLib[pCmp + 21];
			int num5 = this.szer * 10;
			this.wys = (int)this.pLib[pCmp + 22];
			int num6 = this.wys * 10;
			int num7 = (380 - num6) / 2;
			int num8 = (480 - num5) / 2;
			this.ilPin = (int)this.pLib[pCmp + 23];
			int num9 = ((int)this.pLib[pCmp + 18] + (int)this.pLib[pCmp + 19] * 256) * 16;
			for (int i = 0; i < this.ilPin; i++)
			{
				int num10 = (int)this.pLib[num9 + 15];
				int num11 = (int)this.pLib[num9 + 14];
				switch (num11)
				{
				case 0:
					num3 = num8 - num;
					num2 = num7 + num10 * 10;
					num4 = num8;
					num12 = num2;
					break;
				case 1:
					num3 = num8 + num10 * 10;
					num2 = num7 + num6 + num;
					num4 = num8 + num10 * 10;
					num12 = num7 + num6;
					break;
				case 2:
					num3 = num8 + num5;
					num2 = num7 + num10 * 10;
					num4 = num8 + num5 + num;
					num12 = num7 + num10 * 10;
					break;
				case 3:
					num3 = num8 + num10 * 10;
					num2 = num7;
					num4 = num8 + num10 * 10;
					num12 = num7 - num;
					break;
				}
				if (num3 == num4 && -5 < x - num3 && x - num3 < 5)
				{
					if (num2 < y && y < num12 || num12 < y && y < num2)
					{
						*wsk = num9;
						return true;
					}
				}
				if (num2 == num12 && -5 < y - num2 && y - num2 < 5)
				{
					if (num3 < x && x < num4 || num4 < x && x < num3)
					{
						*wsk = num9;
						return true;
					}
				}
				num9 += 16;
			}
			return false;
		}

		/// <summary>
		/// Hit-tests the click against the component body, centred as drawCmpLib draws it.
		/// </summary>
		public bool findBmp(int x, int y, int poz)
		{
			this.szer = (int)this.pLib[poz + 21];
			int num = this.szer * 10;
			this.wys = (int)this.pLib[poz + 22];
			int num2 = this.wys * 10;
			int num3 = (380 - num2) / 2;
			int num4 = (480 - num) / 2;
			bool result;
			// Ranges are half-open: with the 80 × 60 body at (200, 160), x 200 hits and x 280
			// misses.
			if (0 <= x - num4 && x - num4 < num && 0 <= y - num3 && y - num3 < num2)
			{
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// The finally makes base.Dispose run even when fls throws.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.fls();
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
			else
			{
				base.Dispose(disposing);
			}
		}
	}
}
