/*
 * Keeps a schematic sheet as a packed byte buffer, pS, and provides hit tests, selection, block
 * move, copy, paste and delete, net-label and part numbering, and GDI+ drawing over that buffer.
 * After a 16-byte header, records come in four runs in a fixed order: lines tagged 16 (16 bytes
 * each), junctions tagged 32 or 96 (16 bytes), texts tagged 48 (32 bytes) and components tagged
 * 112 (variable length, padded to 16), with every coordinate stored as a little-endian 16-bit
 * value. The block methods walk these runs back to back from offset 16, so each run must directly
 * follow the one before it. The find methods instead first step in 16-byte slots to the run they
 * need. zaznaczPole sets selection bytes; przesunBlok, kopiujBlok, usunBlok and drawSheet read
 * them, and kasujZazn clears them, while printSheet sets the scale and origin that every print
 * helper uses.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace ESTool
{
    /// <summary>
    /// Holds the sheet buffer and the drawing state in fields shared by all the methods below. pS
    /// is allocated only in the constructor, so every edit shifts bytes in place within its fixed
    /// size.
    /// </summary>
    class sheet : Form
    {
        #region Variables
        /// <summary>
        /// Sheet buffer. Bytes 0 to 15 are a header that kopiujBlok copies whole, records start at
        /// offset 16, and only the first lengthS bytes hold records.
        /// </summary>
        public byte[] pS;
        /// <summary>
        /// Bytes in use in pS, header included. wstawBlok raises it and usunBlok lowers it by each
        /// record's size.
        /// </summary>
        public int lengthS;
        public byte[] tmpS;
        /// <summary>
        /// Paste buffer that wstawBlok decodes from the clipboard's hex text. It is one byte longer
        /// than the decoded data, and that last byte stays 0, so each run loop over pB stops on it.
        /// </summary>
        public byte[] pB;
        /// <summary>
        /// Size of pB: half the clipboard string's length plus one.
        /// </summary>
        public int lengthB;
        /// <summary>
        /// dlCmp is numCmp's scratch value for the current component's padded length. dlpCmp is
        /// written by printCmp and read by printSheet to step to the next component, so it is only
        /// meaningful right after a printCmp call.
        /// </summary>
        public int zoom, wstaw, przesun,width, hight, xr_old, yr_old,pozTxt,dlCmp,dlpCmp,xm0,ym0,ex0,ey0;
        public int MDown;
        /// <summary>
        /// rszer by rwys is the sheet size in sheet units, set to 1550 by 1110 in the constructor.
        /// drawSheet compares its ratio with the window's to choose the scale.
        /// </summary>
        public double xr0, yr0,rszer,rwys;
        public skala skal;
        private System.Reflection.Assembly _assembly;
        /// <summary>
        /// Stays open while eBmp exists, because a Bitmap built from a stream keeps reading that
        /// stream during its life. flr disposes the bitmap before this stream.
        /// </summary>
        private System.IO.Stream _imageStream;
        private Bitmap eBmp;
        /// <summary>
        /// When true, drawSheet prints each Net entry's varValue next to its label.
        /// </summary>
        public bool rsNet;
        /// <summary>
        /// Scale from sheet units to pixels, set by printSheet to eszer / 1500. Every print helper
        /// maps a point as a * coordinate + xp0 (or yp0).
        /// </summary>
        private float a;
        /// <summary>
        /// Pixel position of the sheet origin, copied by printSheet from xe0 and ye0.
        /// </summary>
        private int xp0, yp0;
        /// <summary>
        /// Reassigned by each printText call to a font sized for the current scale. A size code
        /// that matches no case leaves the previous font in place.
        /// </summary>
        private Font font1, pfont1;
        /// <summary>
        /// ppen1, 0.2 wide, draws wires, frame rules and pin leads. ppen2, 0.5 wide, draws
        /// component outlines.
        /// </summary>
        private Pen ppen1,ppen2;
        private System.Drawing.Drawing2D.Matrix myMatrix1;
        /// <summary>
        /// Tabela above 0 makes printSheet draw the frame and title block, and Tabela 1 also adds
        /// two ruled side columns. nrNet is the index drawSheet uses over Net, and ilNet is the
        /// count that findNet found.
        /// </summary>
        public int Tabela, nrNet, ilNet;
        /// <summary>
        /// One label gathered by findNet: its name, a value that drawSheet prints when rsNet is on,
        /// its anchor, and the text record's font byte.
        /// </summary>
        public class Vars
        {
            public string varName;
            public string varValue;
            public int varStatus;
            public int varX;
            public int varY;
            /// <summary>
            /// Copy of the text record's byte at +5. Its low four bits pick the font size and bit
            /// 128 makes the label vertical.
            /// </summary>
            public int pfnt;

        }
        /// <summary>
        /// One component as numCmp reads it: its two name fields, its anchor, the offset of its
        /// record in pS, and the number numCmp assigns to it.
        /// </summary>
        public class Cmp
        {
            public string cmpName;
            public string cmpNr;
            public int cmpX;
            public int cmpY;
            /// <summary>
            /// Offset of the component's record in pS at the time numCmp ran. Any later insert or
            /// delete that shifts the buffer makes it stale.
            /// </summary>
            public int cmpPoz;
            /// <summary>
            /// Number assigned by numCmp's grid walk, counting from 1. A value of 0 means the
            /// component was not found on the grid.
            /// </summary>
            public int nr;
        }
        /// <summary>
        /// Rebuilt on each findNet call and null before the first one, which is why drawSheet
        /// checks it before use.
        /// </summary>
        public Vars[] Net;
        /// <summary>
        /// Rebuilt by each numCmp call, with one entry per component in pS order.
        /// </summary>
        public Cmp[] cmp;
        #endregion
        #region Constructor and Destructor
        /// <summary>
        /// Loads the embedded bitmap that printTab places in the title block. It then reserves the
        /// sheet buffer with no records in use, and sets the sheet size, the pens and the default
        /// font.
        /// </summary>
        public sheet()
        {
            _assembly = System.Reflection.Assembly.GetExecutingAssembly();
            // GetManifestResourceStream returns null when no resource has this name, and the
            // Bitmap constructor then throws, so the sheet cannot be built without this resource.
            _imageStream = _assembly.GetManifestResourceStream("en1.bmp");
            eBmp = new Bitmap(_imageStream);
            rsNet = false;
            // Fixed capacity: wstawBlok grows lengthS inside this array and never replaces it.
            pS = new byte[120000];
            lengthS = 0;
            lengthB = 0;
            xr0 = 0;
            yr0 = 0;
            // The frame that printTab draws reaches 1530 by 1100, inside this 1550 by 1110 area.
            rszer = 1550;
            rwys = 1110;
            skal = new skala();
            font1 = new Font("Arial", 8);
            ppen1 = new System.Drawing.Pen(System.Drawing.Color.Black, 0.2F);
            ppen2 = new System.Drawing.Pen(System.Drawing.Color.Black, 0.5F);
            myMatrix1 = new System.Drawing.Drawing2D.Matrix();
        }

        /// <summary>
        /// Releases the GDI objects through flr only on an explicit Dispose, not on the finalizer
        /// path, and then lets Form release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                flr();
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Disposes the bitmap before the stream it was read from. font1 at this point is whichever
        /// font the last printText call created.
        /// </summary>
        private void flr()
        {
            eBmp.Dispose();
            _imageStream.Dispose();
            ppen1.Dispose();
            ppen2.Dispose();
            font1.Dispose();
            myMatrix1.Dispose();
        }
        #region FindNet

        /// <summary>
        /// Makes two passes over the text run. The first pass counts the texts that pass the name
        /// test below and tags them, then Net is sized from that count. The second pass copies each
        /// tagged record's anchor, name and font byte into Net, so it depends on finding exactly as
        /// many tagged records as the first pass counted.
        /// </summary>
        public void findNet()
        {
            int poz, i, j;
            string str = null;
            j = 0;
            str = "";
            ilNet = 0;
            // Steps through 16-byte slots from the first record until it reaches the first text
            // (tag 48). Texts are 32 bytes long, so the loops that follow step by 32.
            poz = 16;
            while ((pS[poz] != 48) && (poz < lengthS))
            {
                poz = poz + 16;
            }
            while ((pS[poz] == 48) && (poz < lengthS))
            {
                // A candidate needs a nonzero byte at +6, a name starting with 'A' or 'B', and a
                // second byte from '0' up to '?' (0x30 to 0x3F). For example, "A1" and "B;"
                // qualify, while "C1" and "AX" do not.
                if (pS[poz + 6] != 0)
                {
                    int a, b;
                    a = pS[poz + 9];
                    b = pS[poz + 10];
                    if ((a == 'A') || (a == 'B'))
                    {
                        if (b >= '0' && b < (int)'@')
                        {
                            // Writing 129 marks the record for the second pass. The mark stays in
                            // pS after this method returns.
                            pS[poz + 6] = 129;
                            ilNet = ilNet + 1;
                        }
                    }
                }
                poz = poz + 32;
            }
            // varName is overwritten below. varValue keeps this placeholder until something else
            // sets it, and drawSheet prints it as it is.
            Net = new Vars[ilNet];
            for (i = 0; i < ilNet; i++)
            {
                Net[i] = new Vars();
                Net[i].varName = ".....";
                Net[i].varValue = "?????";
            }
            poz = 16;
            while ((pS[poz] != 48) && (poz < lengthS))
            {
                poz = poz + 16;
            }
            while ((pS[poz] == 48) && (poz < lengthS))
            {
                if (pS[poz + 6] == 129)
                {
                    // Anchor x is at +1..+2 and y at +3..+4, low byte first: the bytes 0x2C, 0x01
                    // give 44 + 256 = 300.
                    Net[j].varX = pS[poz + 1] + pS[poz + 2] * 256;
                    Net[j].varY = pS[poz + 3] + pS[poz + 4] * 256;
                    i = pS[poz + 8];
                    str = "";
                    // Reads the name from +9 but skips the byte at +16 by extending the count. A
                    // 9-character name therefore comes from +9..+15 and +17..+18.
                    for (int x = 0; x < i; x++)
                    {
                        if (x != 7)
                        {
                            char c = System.Convert.ToChar(pS[poz + 9 + x]);
                            str = str + c.ToString();
                        }
                        else i = i + 1;
                    }
                    Net[j].varName = str;
                    // Keeps the font byte so that drawSheet can tell vertical labels (bit 128)
                    // from horizontal ones.
                    Net[j].pfnt = pS[poz + 5];
                    j = j + 1;
                }
                poz = poz + 32;
            }
        }

        #endregion

        #region Find
        /// <summary>
        /// Hit test over text records. It returns true at the first text under (x, y) and writes
        /// that text's offset in pS through wsk; on a miss, *wsk is not written. A horizontal text
        /// spans 8 units per character to the right of its anchor and 1 to 9 units above it.
        /// Example: a 5-character horizontal text at (100, 200) is hit for x from 101 to 139 and y
        /// from 191 to 199.
        /// </summary>
        public unsafe bool findText(int x, int y, int* wsk)
        {
            int poz;
            poz = 16;
            int iH,
                iL;

            while ((pS[poz] != 48) & (poz < lengthS))
            {
                poz = poz + 16;
            }
            while ((pS[poz] == 48) & (poz < lengthS))
            {
                int i;
                i = pS[poz + 8];
                iL = pS[poz + 1] + pS[poz + 2] * 256;
                iH = pS[poz + 3] + pS[poz + 4] * 256;

                // Here, a zero high nibble in +5 means horizontal. Otherwise the text is tested as
                // vertical: 1 to 9 units left of the anchor, and running upward 8 units per
                // character.
                if ((pS[poz + 5] & 0xF0) == 0)
                {
                    if ((iL < x) && (x < (iL + i * 8)) && ((iH - y) < 10) && (0 < (iH - y)))
                    {
                        *wsk = poz;
                        return true;
                    }
                }
                else
                {
                    if ((iL > x) && ((iL - x) < 10) && (0 < (iL - x)) && ((iH - y) < (i * 8)) && (0 < (iH - y)))
                    {
                        *wsk = poz;
                        return true;
                    }
                }
                poz = poz + 32;
                // Stops at the end of the text run instead of looking further.
                if (pS[poz] != 48)
                {
                    return false;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the first text anchored with x from 1051 to 1249 and y from 1051 to 1074. That
        /// area covers the upper row of the title-block cell that printTab bounds with lines at x
        /// 1050 and 1250, where it prints "Wersja:". No click point is needed.
        /// </summary>
        public unsafe bool findVer(int* wsk)
        {
            int poz;
            poz = 16;
            int iH,
                iL;

            while ((pS[poz] != 48) & (poz < lengthS))
            {
                poz = poz + 16;
            }
            while ((pS[poz] == 48) & (poz < lengthS))
            {
                int i;

                i = pS[poz + 8];
                iL = pS[poz + 1] + pS[poz + 2] * 256;
                iH = pS[poz + 3] + pS[poz + 4] * 256;
                if ((1050 < iL) && (iL < 1250) && (1050 < iH) && (iH < 1075))
                {
                    *wsk = poz;
                    return true;
                }

                poz = poz + 32;
                if (pS[poz] != 48)
                {
                    return false;
                }
            }
            return false;
        }
        /// <summary>
        /// A junction is hit when it lies within 4 units of (x, y) on both axes, which is a 9 by 9
        /// square. The first match in run order wins.
        /// </summary>
        public unsafe bool findJnc(int x, int y, int* wsk)
        {
            int poz;
            poz = 16;
            int iH,
                iL;

            // Junctions carry tag 32 or 96.
            while ((pS[poz] != 32) & (pS[poz] != 96) & (poz < lengthS))
            {
                poz = poz + 16;
            }
            while (((pS[poz] == 32) | (pS[poz] == 96)) & (poz < lengthS))
            {
                iL = pS[poz + 1] + pS[poz + 2] * 256;
                iH = pS[poz + 3] + pS[poz + 4] * 256;
                // Example: a junction at (400, 250) is hit by any point from (396, 246) to (404,
                // 254).
                if ((-5 < (y - iH)) & ((y - iH) < 5) & ((-5 < (x - iL)) & ((x - iL) < 5)))
                {
                    *wsk = poz;
                    return true;
                }
                poz = poz + 16;
                if ((pS[poz] != 32) & (pS[poz] != 96))
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Tests each line in three ways: as vertical (equal start and end x) within 4 units in x
        /// with y strictly between its ends, as horizontal (equal y) in the same way, or by either
        /// end within 4 units on both axes. A sloped line can therefore be hit only near its ends.
        /// Example: a line from (100, 50) to (100, 150) is hit at (103, 90) but not at (105, 90).
        /// </summary>
        public unsafe bool findLine(int x, int y, int* wsk)
        {
            int poz;
            poz = 16;
            int iH,
                iL;

            while ((pS[poz] != 16) & (poz < lengthS))
            {
                poz = poz + 16;
            }
            while ((pS[poz] == 16) & (poz < lengthS))
            {
                int xk,
                    yk;

                // A line record holds its start at +1..+4 and its end at +5..+8, each as
                // little-endian x then y. Its selection byte is at +10.
                iL = pS[poz + 1] + pS[poz + 2] * 256;
                iH = pS[poz + 3] + pS[poz + 4] * 256;
                xk = pS[poz + 5] + pS[poz + 6] * 256;
                yk = pS[poz + 7] + pS[poz + 8] * 256;
                if ((iL == xk) & ((-5 < (x - iL)) & ((x - iL) < 5)))
                {
                    if ((iH < y) & (y < yk) || (yk < y) & (y < iH))
                    {
                        *wsk = poz;
                        return true;
                    }
                }
                if ((iH == yk) & ((-5 < (y - iH)) & ((y - iH) < 5)))
                {
                    if ((iL < x) & (x < xk) || (xk < x) & (x < iL))
                    {
                        *wsk = poz;
                        return true;
                    }
                }
                // The end-point test also catches zero-length lines and sloped lines, which the
                // two tests above skip.
                if (((-5 < (y - iH)) & ((y - iH) < 5) & ((-5 < (x - iL)) & ((x - iL) < 5)))
                    || ((-5 < (y - yk)) & ((y - yk) < 5) & ((-5 < (x - xk)) & ((x - xk) < 5))))
                {
                    *wsk = poz;
                    return true;
                }

                poz = poz + 16;
                if (pS[poz] != 16)
                {
                    return false;
                }
            }
            return false;
        }
        /// <summary>
        /// Scans each 16-byte slot from the first tag 112 up to lengthS. A slot counts as a
        /// component start when it holds 112 and the next slot starts with 65. The hit box comes
        /// from the sizes at +45 and +46 and is turned by the orientation at +33. The first box
        /// that strictly contains (x, y) wins.
        /// </summary>
        public unsafe bool findCmp(int x, int y, int* wsk)
        {
            int poz;
            poz = 16;
            int iH,
                iL;

            while ((pS[poz] != 112) & (poz < lengthS))
            {
                poz = poz + 16;
            }
            while (poz < lengthS)
            {
                // Because the scan moves in 16-byte steps rather than by record length, this
                // two-slot test is what picks out component starts.
                if ((pS[poz] == 112) & (pS[poz + 16] == 65))
                {
                    iL = pS[poz + 12] + pS[poz + 13] * 256;
                    iH = pS[poz + 14] + pS[poz + 15] * 256;
                    int lH, lL;
                    // Box sizes are stored in tens of units, so a byte value of 4 gives 40.
                    lL = pS[poz + 45] * 10;
                    lH = pS[poz + 46] * 10;

                    // Each orientation places the box differently from the anchor at (200, 300)
                    // with sizes 4 and 3. Orientation 0 spreads right and down and hits x
                    // 201..239, y 301..329. Orientation 1 spreads right and up with the sizes
                    // swapped and hits x 201..229, y 261..299. Orientation 2 spreads left and up,
                    // 3 left and down swapped, 4 left and down, 6 right and up, and 7 right and
                    // down swapped.
                    switch (pS[poz + 33])
                    {
                        case 0:
                            {
                                if ((iL < x) && (x < (iL + lL)) && (iH < y) && (y < (iH + lH)))
                                {
                                    *wsk = poz;
                                    return true;
                                }
                                break;
                            }
                        case 1:
                            {
                                if ((iL < x) && (x < (iL + lH)) && (0 < (iH - y)) && ((iH - y) < lL))
                                {
                                    *wsk = poz;
                                    return true;
                                }
                                break;
                            }
                        case 2:
                            {
                                if ((0 < (iL - x)) && ((iL - x) < lL) && (0 < (iH - y)) && ((iH - y) < lH))
                                {
                                    *wsk = poz;
                                    return true;
                                }
                                break;
                            }
                        case 3:
                            {
                                if ((0 < (iL - x)) && ((iL - x) < lH) && (iH < y) && (y < (iH + lL)))
                                {
                                    *wsk = poz;
                                    return true;
                                }
                                break;
                            }
                        case 4:
                            {
                                if ((0 < (iL - x)) && ((iL - x) < lL) && (iH < y) && (y < (iH + lH)))
                                {
                                    *wsk = poz;
                                    return true;
                                }
                                break;
                            }
                        case 5:
                            break;

                        case 6:
                            {
                                if ((iL < x) && (x < (iL + lL)) && (0 < (iH - y)) && ((iH - y) < lH))
                                {
                                    *wsk = poz;
                                    return true;
                                }
                                break;
                            }
                        case 7:
                            {
                                if ((iL < x) && (x < (iL + lH)) && (iH < y) && (y < (iH + lL)))
                                {
                                    *wsk = poz;
                                    return true;
                                }
                                break;
                            }
                    }
                }
                poz = poz + 16;
            }
            return false;
        }
        /// <summary>
        /// Uses the same slot scan as findCmp but tests the component's two texts with findText's
        /// horizontal rule. It checks the first text (anchor +35..+38, length at +1), then the
        /// second (anchor +39..+42, length at +17), and returns the component's offset on a hit.
        /// </summary>
        public unsafe bool findTxtCmp(int x, int y, int* wsk)
        {
            int poz;
            poz = 16;
            int iH, iL;

            while ((pS[poz] != 112) & (poz < lengthS))
            {
                poz = poz + 16;
            }
            while ((poz < lengthS))
            {
                if ((pS[poz] == 112) & (pS[poz + 16] == 65))
                {
                    int i;
                    i = pS[poz + 1];
                    iL = pS[poz + 35] + pS[poz + 36] * 256;
                    iH = pS[poz + 37] + pS[poz + 38] * 256;
                    // Example: a 3-character first text at (210, 350) is hit for x from 211 to 233
                    // and y from 341 to 349.
                    if ((iL < x) && (x < (iL + i * 8)) && ((iH - y) < 10) && (0 < (iH - y)))
                    {
                        *wsk = poz;
                        return true;
                    }
                    // The second text is tried only when the first one misses, so where the two
                    // overlap, the first text wins.
                    i = pS[poz + 17];
                    iL = pS[poz + 39] + pS[poz + 40] * 256;
                    iH = pS[poz + 41] + pS[poz + 42] * 256;
                    if ((iL < x) && (x < (iL + i * 8)) && ((iH - y) < 10) && (0 < (iH - y)))
                    {
                        *wsk = poz;
                        return true;
                    }
                }

                poz = poz + 16;
            }
            return false;
        }

        #endregion

        #region  Usun Kopiuj Wklej Przesun Porz Zaznacz
        /// <summary>
        /// Renumbers components. It first counts them, then records each one's two name fields,
        /// anchor and offset in cmp. Next it walks a 10-unit grid column by column, x from 100 to
        /// 1390 and, within each column, y from 10 to 1040, numbering from 1 the components
        /// anchored exactly on a grid point. Each numbered component's first field becomes Text
        /// followed by its number, written back into pS.
        /// </summary>
        public void numCmp(string Text)
        {
            int poz, i, j;
            string str = null;
            int xx, yy, dl, x, y;
            int nrcmp;
            nrcmp = 0;
            j = 0;
            str = "";
            poz = 16;
            // Unlike the block methods, this skips ahead to the component run, then steps by each
            // component's padded length.
            while ((pS[poz] != 112) & (poz < lengthS))
            {
                poz = poz + 16;
            }
            while ((pS[poz] == 112) & (poz < lengthS))
            {
                // Record length here is typ*16 + 64 + ceil(parts/2)*16 + (w*h + 1) * bitmap flag,
                // rounded up to 16, as in przesunBlok, with typ at +49, parts at +44, w and h at
                // +28 and +30, and the flag at +64. For typ 2, parts 3, w 2, h 3 and flag 1: 32 +
                // 64 + 32 + 7 = 135, which rounds up to 144.
                dlCmp = pS[poz + 49] * 16 + 64 + ((pS[poz + 44] + 1) / 2) * 16 + ((pS[poz + 28] + pS[poz + 29] * 256) * (pS[poz + 30] + pS[poz + 31] * 256) + 1)
                    * pS[poz + 64];
                if ((dlCmp % 16) != 0)
                {
                    dlCmp = (dlCmp / 16) * 16 + 16;
                }

                poz = poz + dlCmp;
                nrcmp = nrcmp + 1;
            }
            // The second walk repeats the first one, so it fills exactly nrcmp entries.
            cmp = new Cmp[nrcmp];

            poz = 16;
            while ((pS[poz] != 112) & (poz < lengthS))
            {
                poz = poz + 16;
            }
            while ((pS[poz] == 112) & (poz < lengthS))
            {
                dlCmp = pS[poz + 49] * 16 + 64 + ((pS[poz + 44] + 1) / 2) * 16 + ((pS[poz + 28] + pS[poz + 29] * 256) * (pS[poz + 30] + pS[poz + 31] * 256) + 1)
                    * pS[poz + 64];
                if ((dlCmp % 16) != 0)
                {
                    dlCmp = (dlCmp / 16) * 16 + 16;
                }

                xx = pS[poz + 12] + pS[poz + 13] * 256;
                yy = pS[poz + 14] + pS[poz + 15] * 256;
                cmp[j] = new Cmp();
                cmp[j].cmpName = "........";
                cmp[j].cmpNr = "..........";
                cmp[j].cmpPoz = poz;
                cmp[j].cmpX = xx;
                cmp[j].cmpY = yy;
                cmp[j].nr = 0;
                str = "";
                // The first field (length at +1, characters from +2) goes into cmpNr, and the
                // second (length at +17, characters from +18) goes into cmpName. Each character is
                // one byte.
                dl = pS[poz + 1];
                for (i = 0; i < dl; i++)
                {
                    char c = System.Convert.ToChar(pS[poz + 2 + i]);
                    str = str + c.ToString();
                }
                cmp[j].cmpNr = str;
                str = "";
                dl = pS[poz + 17];
                for (i = 0; i < dl; i++)
                {
                    char c = System.Convert.ToChar(pS[poz + 18 + i]);
                    str = str + c.ToString();
                }
                cmp[j].cmpName = str;

                poz = poz + dlCmp;
                j = j + 1;
            }
            i = 1;
            // Components off the grid or outside it keep nr 0 and their text. Two components on
            // the same point get consecutive numbers in pS order. Example: Text "K" and the third
            // match give "K3", stored as length 2 followed by 'K' and '3'.
            for(x = 10;x < 140;x++)
            for(y = 1;y < 105;y++)
            {
                for(j = 0;j < nrcmp;j++)
                {
                    if((cmp[j].cmpX == x*10) &&(cmp[j].cmpY == y*10))
                    {
                        cmp[j].nr = i;
                        i = i+1;
                        str = Text+System.Convert.ToString(cmp[j].nr);
                        int l;
                        l = str.Length;
                        // Only 10 characters are kept, ending at +11, before the second field at
                        // +17. For example, "ABCDEFGHI" with number 12 is stored as "ABCDEFGHI1".
                        if(l > 10) l = 10;
                        poz = cmp[j].cmpPoz;
                        pS[poz+1] = (byte)l;
                        for(int k = 0;k < l;k++)
                        {
                            pS[poz+2+k] = (byte)(str[k]);
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Moves every selected item by (xk - xp, yk - yp), walking the four runs back to back. A
        /// line moves its start only when bit 64 of +10 is set and its end only when bit 4 is set,
        /// so a line with one end selected stretches. Junctions, texts and components move when
        /// their selection byte is exactly 64. Example: a drag from (100, 100) to (130, 90) shifts
        /// each selected point by (30, -10).
        /// </summary>
        public void przesunBlok(int xp, int yp, int xk, int yk)
        {
            int poz, dx, dy;
            dx = xk - xp;
            dy = yk - yp;
            poz = 16;
            // Starts at offset 16 and relies on the runs being back to back. When pS[16] is not a
            // line, it passes straight to the junction run, and so on.
            while ((pS[poz] == 16) & (poz < lengthS))
            {
                if ((pS[poz + 10] & 64) == 64)
                {
                    // xp and yp are reused as scratch once dx and dy are fixed.
                    xp = pS[poz + 1] + pS[poz + 2] * 256;
                    yp = pS[poz + 3] + pS[poz + 4] * 256;
                    // Writes the new 16-bit value back as high byte and low byte. For example, x =
                    // 300 is stored as 1 at +2 and 44 at +1.
                    pS[poz + 2] = (byte)((xp + dx) / 256);
                    pS[poz + 1] = (byte)((xp + dx) % 256);
                    pS[poz + 4] = (byte)((yp + dy) / 256);
                    pS[poz + 3] = (byte)((yp + dy) % 256);
                }
                if ((pS[poz + 10] & 4) == 4)
                {
                    xk = pS[poz + 5] + pS[poz + 6] * 256;
                    yk = pS[poz + 7] + pS[poz + 8] * 256;
                    pS[poz + 6] = (byte)((xk + dx) / 256);
                    pS[poz + 5] = (byte)((xk + dx) % 256);
                    pS[poz + 8] = (byte)((yk + dy) / 256);
                    pS[poz + 7] = (byte)((yk + dy) % 256);
                }
                poz = poz + 16;
            }
            while (((pS[poz] == 32) | (pS[poz] == 96)) & (poz < lengthS))
            {
                if (pS[poz + 5] == 64)
                {
                    xp = pS[poz + 1] + pS[poz + 2] * 256;
                    yp = pS[poz + 3] + pS[poz + 4] * 256;
                    pS[poz + 2] = (byte)(((xp + dx) / 256));
                    pS[poz + 1] = (byte)(((xp + dx) % 256));
                    pS[poz + 4] = (byte)(((yp + dy) / 256));
                    pS[poz + 3] = (byte)(((yp + dy) % 256));
                }
                poz = poz + 16;
            }
            while ((pS[poz] == 48) & (poz < lengthS))
            {
                if (pS[poz + 7] == 64)
                {
                    xp = pS[poz + 1] + pS[poz + 2] * 256;
                    yp = pS[poz + 3] + pS[poz + 4] * 256;
                    pS[poz + 2] = (byte)(((xp + dx) / 256));
                    pS[poz + 1] = (byte)(((xp + dx) % 256));
                    pS[poz + 4] = (byte)(((yp + dy) / 256));
                    pS[poz + 3] = (byte)(((yp + dy) % 256));
                }
                poz = poz + 32;
            }
            // A component's padded length is needed to reach the next record, whether or not the
            // component moves.
            while ((pS[poz] == 112) & (poz < lengthS))
            {
                int dl;
                if (pS[poz + 34] == 64)
                {
                    xp = pS[poz + 12] + pS[poz + 13] * 256;
                    yp = pS[poz + 14] + pS[poz + 15] * 256;
                    pS[poz + 13] = (byte)(((xp + dx) / 256));
                    pS[poz + 12] = (byte)(((xp + dx) % 256));
                    pS[poz + 15] = (byte)(((yp + dy) / 256));
                    pS[poz + 14] = (byte)(((yp + dy) % 256));

                    // A selected component's two texts move with it, so their offsets from the
                    // body do not change.
                    xp = pS[poz + 35] + pS[poz + 36] * 256;
                    yp = pS[poz + 37] + pS[poz + 38] * 256;
                    pS[poz + 36] = (byte)(((xp + dx) / 256));
                    pS[poz + 35] = (byte)(((xp + dx) % 256));
                    pS[poz + 38] = (byte)(((yp + dy) / 256));
                    pS[poz + 37] = (byte)(((yp + dy) % 256));

                    xp = pS[poz + 39] + pS[poz + 40] * 256;
                    yp = pS[poz + 41] + pS[poz + 42] * 256;
                    pS[poz + 40] = (byte)(((xp + dx) / 256));
                    pS[poz + 39] = (byte)(((xp + dx) % 256));
                    pS[poz + 42] = (byte)(((yp + dy) / 256));
                    pS[poz + 41] = (byte)(((yp + dy) % 256));
                }
                dl = pS[poz + 49] * 16 + 64 + ((pS[poz + 44] + 1) / 2) * 16 + ((pS[poz + 28] + pS[poz + 29] * 256) * (pS[poz + 30] + pS[poz + 31] * 256) + 1) * pS[poz + 64];
                if ((dl % 16) != 0)
                {
                    dl = (dl / 16) * 16 + 16;
                }
                poz = poz + dl;
            }
        }
        /// <summary>
        /// Works like przesunBlok except for lines. Any nonzero selection byte at +10 moves both
        /// ends, so a line with either end selected moves whole instead of stretching.
        /// </summary>
        public void przesunBlok1(int xp, int yp, int xk, int yk)
        {
            int poz, dx, dy;
            dx = xk - xp;
            dy = yk - yp;
            poz = 16;
            while ((pS[poz] == 16) & (poz < lengthS))
            {
                // Moves both ends together, because a single nonzero test covers bit 64, bit 4 and
                // both.
                if ((pS[poz + 10] != 0))
                {
                    xp = pS[poz + 1] + pS[poz + 2] * 256;
                    yp = pS[poz + 3] + pS[poz + 4] * 256;
                    pS[poz + 2] = (byte)((xp + dx) / 256);
                    pS[poz + 1] = (byte)((xp + dx) % 256);
                    pS[poz + 4] = (byte)((yp + dy) / 256);
                    pS[poz + 3] = (byte)((yp + dy) % 256);

                    xk = pS[poz + 5] + pS[poz + 6] * 256;
                    yk = pS[poz + 7] + pS[poz + 8] * 256;
                    pS[poz + 6] = (byte)((xk + dx) / 256);
                    pS[poz + 5] = (byte)((xk + dx) % 256);
                    pS[poz + 8] = (byte)((yk + dy) / 256);
                    pS[poz + 7] = (byte)((yk + dy) % 256);
                }
                poz = poz + 16;
            }
            while (((pS[poz] == 32) | (pS[poz] == 96)) & (poz < lengthS))
            {
                if (pS[poz + 5] == 64)
                {
                    xp = pS[poz + 1] + pS[poz + 2] * 256;
                    yp = pS[poz + 3] + pS[poz + 4] * 256;
                    pS[poz + 2] = (byte)(((xp + dx) / 256));
                    pS[poz + 1] = (byte)(((xp + dx) % 256));
                    pS[poz + 4] = (byte)(((yp + dy) / 256));
                    pS[poz + 3] = (byte)(((yp + dy) % 256));
                }
                poz = poz + 16;
            }
            while ((pS[poz] == 48) & (poz < lengthS))
            {
                if (pS[poz + 7] == 64)
                {
                    xp = pS[poz + 1] + pS[poz + 2] * 256;
                    yp = pS[poz + 3] + pS[poz + 4] * 256;
                    pS[poz + 2] = (byte)(((xp + dx) / 256));
                    pS[poz + 1] = (byte)(((xp + dx) % 256));
                    pS[poz + 4] = (byte)(((yp + dy) / 256));
                    pS[poz + 3] = (byte)(((yp + dy) % 256));
                }
                poz = poz + 32;
            }
            while ((pS[poz] == 112) & (poz < lengthS))
            {
                int dl;
                if (pS[poz + 34] == 64)
                {
                    xp = pS[poz + 12] + pS[poz + 13] * 256;
                    yp = pS[poz + 14] + pS[poz + 15] * 256;
                    pS[poz + 13] = (byte)(((xp + dx) / 256));
                    pS[poz + 12] = (byte)(((xp + dx) % 256));
                    pS[poz + 15] = (byte)(((yp + dy) / 256));
                    pS[poz + 14] = (byte)(((yp + dy) % 256));

                    xp = pS[poz + 35] + pS[poz + 36] * 256;
                    yp = pS[poz + 37] + pS[poz + 38] * 256;
                    pS[poz + 36] = (byte)(((xp + dx) / 256));
                    pS[poz + 35] = (byte)(((xp + dx) % 256));
                    pS[poz + 38] = (byte)(((yp + dy) / 256));
                    pS[poz + 37] = (byte)(((yp + dy) % 256));

                    xp = pS[poz + 39] + pS[poz + 40] * 256;
                    yp = pS[poz + 41] + pS[poz + 42] * 256;
                    pS[poz + 40] = (byte)(((xp + dx) / 256));
                    pS[poz + 39] = (byte)(((xp + dx) % 256));
                    pS[poz + 42] = (byte)(((yp + dy) / 256));
                    pS[poz + 41] = (byte)(((yp + dy) % 256));
                }
                dl = pS[poz + 49] * 16 + 64 + ((pS[poz + 44] + 1) / 2) * 16 + ((pS[poz + 28] + pS[poz + 29] * 256) * (pS[poz + 30] + pS[poz + 31] * 256) + 1) * pS[poz + 64];
                if ((dl % 16) != 0)
                {
                    dl = (dl / 16) * 16 + 16;
                }
                poz = poz + dl;
            }
        }
        /// <summary>
        /// Marks the items whose anchor lies strictly inside the rectangle given by two corners in
        /// any order; points on its border are not marked. Each line end is tested on its own: a
        /// start inside ORs 64 into +10 and an end inside ORs in 4, so a line with both ends inside
        /// holds 68. Nothing is cleared here; kasujZazn does that.
        /// </summary>
        public void zaznaczPole(int xp, int yp, int xk, int yk)
        {
            int poz;
            int x, y, dl, a;
            // Swaps the corners so that xp <= xk and yp <= yk. A drag from (200, 50) to (100, 80)
            // then tests x from 101 to 199 and y from 51 to 79.
            if (xp > xk)
            {
                a = xk;
                xk = xp;
                xp = a;
            }
            if (yp > yk)
            {
                a = yk;
                yk = yp;
                yp = a;
            }
            poz = 16;
            while ((pS[poz] == 16) & (poz < lengthS))
            {
                x = pS[poz + 1] + pS[poz + 2] * 256;
                y = pS[poz + 3] + pS[poz + 4] * 256;
                // Using OR keeps an end marked by an earlier call, so several rectangles can add
                // to one selection.
                if (((xp < x) && (x < xk)) && ((yp < y) && (y < yk)))
                {
                    pS[poz + 10] = (byte)(pS[poz + 10] | 64);
                }
                x = pS[poz + 5] + pS[poz + 6] * 256;
                y = pS[poz + 7] + pS[poz + 8] * 256;
                if (((xp < x) && (x < xk)) && ((yp < y) && (y < yk)))
                {
                    pS[poz + 10] = (byte)(pS[poz + 10] | 4);
                }
                poz = poz + 16;
            }
            while (((pS[poz] == 32) | (pS[poz] == 96)) & (poz < lengthS))
            {
                x = pS[poz + 1] + pS[poz + 2] * 256;
                y = pS[poz + 3] + pS[poz + 4] * 256;
                if (((xp < x) && (x < xk)) && ((yp < y) && (y < yk)))
                {
                    // Set to exactly 64 rather than ORed, because the move, copy, delete and draw
                    // methods test this byte with == 64.
                    pS[poz + 5] = (int)64;
                }
                poz = poz + 16;
            }
            while ((pS[poz] == 48) & (poz < lengthS))
            {
                x = pS[poz + 1] + pS[poz + 2] * 256;
                y = pS[poz + 3] + pS[poz + 4] * 256;
                if (((xp < x) && (x < xk)) && ((yp < y) && (y < yk)))
                {
                    pS[poz + 7] = (int)64;
                }
                poz = poz + 32;
            }

            // Only the component anchor at +12..+15 decides. A component whose body reaches into
            // the rectangle while its anchor lies outside stays unselected.
            while ((pS[poz] == 112) & (poz < lengthS))
            {
                dl = pS[poz + 49] * 16 + 64 + ((pS[poz + 44] + 1) / 2) * 16 + ((pS[poz + 28] + pS[poz + 29] * 256) * (pS[poz + 30] + pS[poz + 31] * 256) + 1) * pS[poz + 64];
                if ((dl % 16) != 0)
                {
                    dl = (dl / 16) * 16 + 16;
                }
                x = pS[poz + 12] + pS[poz + 13] * 256;
                y = pS[poz + 14] + pS[poz + 15] * 256;
                if (((xp < x) && (x < xk)) && ((yp < y) && (y < yk)))
                {
                    pS[poz + 34] = (int)64;
                }
                poz = poz + dl;
            }
        }
        /// <summary>
        /// Puts the header and every selected record on the clipboard as one string of lowercase
        /// hex, two digits per byte with the high digit first, in run order. Example: the header
        /// plus one selected line gives 64 characters, and the byte 0x70 becomes "70". wstawBlok
        /// reads this format back.
        /// </summary>
        public void kopiujBlok()
        {
            int poz, i;
            StringBuilder sb = null;
            sb = null;
            sb = new StringBuilder();
            poz = 16;
            for (i = 0; i < 16; i++)
            {
                // The 16 header bytes always come first; wstawBlok checks two of them before it
                // pastes anything.
                sb.Append(System.Convert.ToString((pS[i] >> 4) & 0xF, 16));
                sb.Append(System.Convert.ToString((pS[i] & 0xF), 16));
            }
            while ((pS[poz] == 16) & (poz < lengthS))
            {
                // Any nonzero +10 copies the whole line record, selection byte included.
                if (pS[poz + 10] != 0)
                {
                    for (i = 0; i < 16; i++)
                    {
                        sb.Append(System.Convert.ToString((pS[poz + i] >> 4) & 0xF, 16));
                        sb.Append(System.Convert.ToString((pS[poz + i] & 0xF), 16));
                    }
                }
                poz = poz + 16;
            }
            while (((pS[poz] == 32) | (pS[poz] == 96)) & (poz < lengthS))
            {
                if (pS[poz + 5] == 64)
                {
                    for (i = 0; i < 16; i++)
                    {
                        sb.Append(System.Convert.ToString((pS[poz + i] >> 4) & 0xF, 16));
                        sb.Append(System.Convert.ToString((pS[poz + i] & 0xF), 16));
                    }
                }
                poz = poz + 16;
            }
            while ((pS[poz] == 48) & (poz < lengthS))
            {
                if (pS[poz + 7] == 64)
                {
                    for (i = 0; i < 32; i++)
                    {
                        sb.Append(System.Convert.ToString((pS[poz + i] >> 4) & 0xF, 16));
                        sb.Append(System.Convert.ToString((pS[poz + i] & 0xF), 16));
                    }
                }
                poz = poz + 32;
            }
            // A component's length is computed before the selection test because the walk needs it
            // either way. A selected component is copied whole, padding included.
            while ((pS[poz] == 112) & (poz < lengthS))
            {
                int dl;
                dl = pS[poz + 49] * 16 + 64 + ((pS[poz + 44] + 1) / 2) * 16 + ((pS[poz + 28] + pS[poz + 29] * 256) * (pS[poz + 30] + pS[poz + 31] * 256) + 1) * pS[poz + 64];
                if ((dl % 16) != 0)
                {
                    dl = (dl / 16) * 16 + 16;
                }
                if (pS[poz + 34] == 64)
                {
                    for (i = 0; i < dl; i++)
                    {
                        sb.Append(System.Convert.ToString((pS[poz + i] >> 4) & 0xF, 16));
                        sb.Append(System.Convert.ToString((pS[poz + i] & 0xF), 16));
                    }
                }
                poz = poz + dl;
            }
            // The clipboard receives plain text, which wstawBlok reads back through
            // DataFormats.StringFormat.
            System.Windows.Forms.Clipboard.SetDataObject(sb.ToString());
        }

        /// <summary>
        /// Pastes a string written by kopiujBlok. It decodes the hex into pB, checks the header,
        /// then inserts each run of pasted records at the front of the matching run in pS, shifting
        /// everything after it. It returns false with pS unchanged when the clipboard holds no
        /// text, when the text is under 60 characters, or when decoded byte 5 is not 'S' or byte 7
        /// is not 'H'.
        /// </summary>
        public bool wstawBlok()
        {
            int i, j, k, l, dl;
            string str = null;
            str = null;
            System.Windows.Forms.IDataObject iData = null;
            iData = System.Windows.Forms.Clipboard.GetDataObject();
            // Any clipboard content other than text makes the paste fail at once.
            if (iData.GetDataPresent(DataFormats.StringFormat))
                str = (string)iData.GetData(DataFormats.StringFormat);
            else return (false);
            // Two characters make one byte, plus one spare byte. For example, 64 characters give
            // lengthB 33, of which 32 bytes are decoded and the last stays 0. Texts under 60
            // characters give lengthB below 31 and are refused; 59 characters give 30.
            lengthB = (int)(0.5 * str.Length + 1);
            if (lengthB < 31) return (false);
            pB = new byte[lengthB];
            for (i = 0; i < (lengthB - 1); i++)
            {
                // Decodes one pair of hex digits. Codes below 96 are digits minus '0', and the
                // rest are letters minus 87, so 'a' gives 10 and 'f' gives 15, matching
                // kopiujBlok's lowercase output. For example, "70" becomes 7 * 16 + 0 = 112.
                k = str[i * 2];
                if (k < 96)
                    k = k - '0';
                else
                    k = k - 87;
                j = str[i * 2 + 1];
                if (j < 96)
                    j = j - '0';
                else
                    j = j - 87;
                pB[i] = (byte)(k * 16 + j);
            }
            // Checks two header bytes before anything in pS is touched.
            if ((pB[5] != 'S') | (pB[7] != 'H')) return (false);
            // l is the insert point in pS and j the read point in pB. Both start after the 16-byte
            // headers, and the pasted header itself is never copied into pS.
            l = 16;
            j = 16;
            while ((pB[j] == 16) & (j < lengthB))
            {
                // Opens a 16-byte gap at l by moving each byte from lengthS down to l up by 16,
                // last byte first, so no byte is overwritten before it has moved.
                for (i = lengthS; i >= l; i--)
                {
                    pS[i + 16] = pS[i];
                }
                lengthS = lengthS + 16;
                for (i = 0; i < 16; i++)
                {
                    pS[l + i] = pB[j + i];
                }
                // Pasted lines land at the start of the line run, ahead of the existing lines.
                l = l + 16;
                j = j + 16;
            }
            // Steps past the existing lines, so the pasted junctions go at the front of the
            // junction run and the four runs stay in order.
            while ((pS[l] == 16) & (l < lengthS))
            {
                l = l + 16;
            }
            while (((pB[j] == 32) | (pB[j] == 96)) & (j < lengthB))
            {
                for (i = lengthS; i >= l; i--)
                {
                    pS[i + 16] = pS[i];
                }
                lengthS = lengthS + 16;
                for (i = 0; i < 16; i++)
                {
                    pS[l + i] = pB[j + i];
                }
                l = l + 16;
                j = j + 16;
            }
            // Moves l past the remaining junctions (tag 32 or 96), so that pasted texts go after
            // all junctions.
            while (((pS[l] == 32) | (pS[l] == 96)) & (l < lengthS))
            {
                l = l + 16;
            }
            // Text records are 32 bytes long, so the gap, the copy and both steps are 32 here.
            while ((pB[j] == 48) & (j < lengthB))
            {
                for (i = lengthS; i >= l; i--)
                {
                    pS[i + 32] = pS[i];
                }
                lengthS = lengthS + 32;
                for (i = 0; i < 32; i++)
                {
                    pS[l + i] = pB[j + i];
                }
                l = l + 32;
                j = j + 32;
            }
            // Steps past the existing texts, so pasted components go at the front of the component
            // run.
            while ((pS[l] == 48) & (l < lengthS))
            {
                l = l + 32;
            }
            while ((pB[j] == 112) & (j < lengthB))
            {
                // Each pasted component's padded length comes from its own header in pB, by the
                // same rule the other methods apply to pS.
                dl = pB[j + 49] * 16 + 64 + ((pB[j + 44] + 1) / 2) * 16 + ((pB[j + 28] + pB[j + 29] * 256) * (pB[j + 30] + pB[j + 31] * 256) + 1) * pB[j + 64];
                if ((dl % 16) != 0)
                {
                    dl = (dl / 16) * 16 + 16;
                }
                // The gap covers the whole padded length, so the pasted component keeps its pins
                // and bitmap.
                for (i = lengthS; i >= l; i--)
                {
                    pS[i + dl] = pS[i];
                }
                lengthS = lengthS + dl;
                for (i = 0; i < dl; i++)
                {
                    pS[l + i] = pB[j + i];
                }
                l = l + dl;
                j = j + dl;
            }
            // Pasted records keep the selection bytes they were copied with, so they are still
            // selected in pS after the paste.
            return (true);
        }
        /// <summary>
        /// Deletes every selected record by moving the rest of the buffer down over it and reducing
        /// lengthS. A line goes when its byte at +10 is nonzero; the other records need their
        /// selection byte to be exactly 64.
        /// </summary>
        public void usunBlok()
        {
            int poz, dl, i;
            poz = 16;
            while ((pS[poz] == 16) & (poz < lengthS))
            {
                if (pS[poz + 10] != 0)
                {
                    // Example: deleting the line at 32 from a 96-byte buffer moves bytes 48..95 to
                    // 32..79 and leaves lengthS at 80.
                    for (i = poz; i < (lengthS - 16); i++)
                    {
                        pS[i] = pS[i + 16];
                    }
                    lengthS = lengthS - 16;
                    // Steps back by one record so that the step below lands on the same offset
                    // again. That offset now holds the record that followed, which must be tested
                    // too.
                    poz = poz - 16;
                }
                poz = poz + 16;
            }
            while (((pS[poz] == 32) | (pS[poz] == 96)) & (poz < lengthS))
            {
                if (pS[poz + 5] == 64)
                {
                    for (i = poz; i < (lengthS - 16); i++)
                    {
                        pS[i] = pS[i + 16];
                    }
                    lengthS = lengthS - 16;
                    poz = poz - 16;
                }
                poz = poz + 16;
            }
            while ((pS[poz] == 48) & (poz < lengthS))
            {
                if (pS[poz + 7] == 64)
                {
                    for (i = poz; i < (lengthS - 32); i++)
                    {
                        pS[i] = pS[i + 32];
                    }
                    lengthS = lengthS - 32;
                    poz = poz - 32;
                }
                poz = poz + 32;
            }
            while ((pS[poz] == 112) & (poz < lengthS))
            {
                int dl2, i2;
                // Reads the length before any removal, because the move overwrites this record's
                // header.
                dl2 = pS[poz + 49] * 16 + 64 + ((pS[poz + 44] + 1) / 2) * 16 + ((pS[poz + 28] + pS[poz + 29] * 256) * (pS[poz + 30] + pS[poz + 31] * 256) + 1) * pS[poz + 64];
                if ((dl2 % 16) != 0)
                {
                    dl2 = (dl2 / 16) * 16 + 16;
                }
                if (pS[poz + 34] == 64)
                {
                    for (i2 = poz; i2 < (lengthS - dl2); i2++)
                    {
                        pS[i2] = pS[i2 + dl2];
                    }
                    lengthS = lengthS - dl2;
                    poz = poz - dl2;
                }
                poz = poz + dl2;
            }
        }

        /// <summary>
        /// Clears the selection marks that zaznaczPole sets. Lines lose their whole byte at +10,
        /// while junctions, texts and components have the value 64 reset to 0; other values in
        /// those bytes are left alone.
        /// </summary>
        public void kasujZazn()
        {
            int poz;
            poz = 16;
            while ((pS[poz] == 16) & (poz < lengthS))
            {
                if (pS[poz + 10] != 0)
                {
                    pS[poz + 10] = 0;
                }
                poz = poz + 16;
            }
            while (((pS[poz] == 32) | (pS[poz] == 96)) & (poz < lengthS))
            {
                if (pS[poz + 5] == 64)
                {
                    pS[poz + 5] = 0;
                }
                poz = poz + 16;
            }
            while ((pS[poz] == 48) & (poz < lengthS))
            {
                if (pS[poz + 7] == 64)
                {
                    pS[poz + 7] = 0;
                }
                poz = poz + 32;
            }
            while ((pS[poz] == 112) & (poz < lengthS))
            {
                if (pS[poz + 34] == 64)
                {
                    pS[poz + 34] = 0;
                }

                int dl;
                dl = pS[poz + 49] * 16 + 64 + ((pS[poz + 44] + 1) / 2) * 16 + ((pS[poz + 28] + pS[poz + 29] * 256) * (pS[poz + 30] + pS[poz + 31] * 256) + 1) * pS[poz + 64];
                if ((dl % 16) != 0)
                {
                    dl = (dl / 16) * 16 + 16;
                }
                poz = poz + dl;
            }
        }


        #endregion

        #region
        /// <summary>
        /// Draws the sheet on the screen as printSheet draws it on paper: at zoom 1 one sheet unit
        /// is one pixel and the sheet is moved by xe0, ye0; at any other zoom the whole sheet
        /// (rszer x rwys) is fitted into eszer x ewys. On top come red marks on what is selected,
        /// the line being drawn (wstaw 4) or the field being dragged (MDown 5) from (xm0, ym0) to
        /// (xr_old, yr_old), and, while rsNet is on, each net label's value from Net.
        /// </summary>
        public void drawSheet(Graphics pG, int xe0, int ye0, int eszer, int ewys)
        {
            int poz, dl, x, y;
            // eszer becomes the pixel width for 1500 units. Example: an 800 by 600 area fails the
            // test (888000 < 930000), so eszer = 800 * 1500 / 1550 = 774 and a = 0.516, which fits
            // the 1550-unit width into 800 pixels. A 1000 by 500 area passes the test and gives
            // eszer = 675 and a = 0.45, which fits the 1110-unit height into 500 pixels.
            if (zoom == 1) eszer = 1500;
            else if (eszer * rwys > ewys * rszer) eszer = (int)(ewys * 1500 / rwys);
            else eszer = (int)(eszer * 1500 / rszer);
            // printSheet must run first, because it sets a, xp0 and yp0, which markSel and
            // printLine use below.
            printSheet(pG, xe0, ye0, eszer, ewys);
            poz = 16;
            while ((pS[poz] == 16) & (poz < lengthS))
            {
                // A line end gets a red square only when its own bit is set, so a half-selected
                // line shows a single mark.
                if ((pS[poz + 10] & 64) != 0) markSel(pG, pS[poz + 1] + pS[poz + 2] * 256, pS[poz + 3] + pS[poz + 4] * 256);
                if ((pS[poz + 10] & 4) != 0) markSel(pG, pS[poz + 5] + pS[poz + 6] * 256, pS[poz + 7] + pS[poz + 8] * 256);
                poz = poz + 16;
            }
            while (((pS[poz] == 32) | (pS[poz] == 96)) & (poz < lengthS))
            {
                if (pS[poz + 5] == 64) markSel(pG, pS[poz + 1] + pS[poz + 2] * 256, pS[poz + 3] + pS[poz + 4] * 256);
                poz = poz + 16;
            }
            while ((pS[poz] == 48) & (poz < lengthS))
            {
                if (pS[poz + 7] == 64) markSel(pG, pS[poz + 1] + pS[poz + 2] * 256, pS[poz + 3] + pS[poz + 4] * 256);
                poz = poz + 32;
            }
            while ((pS[poz] == 112) & (poz < lengthS))
            {
                if (pS[poz + 34] == 64) markSel(pG, pS[poz + 12] + pS[poz + 13] * 256, pS[poz + 14] + pS[poz + 15] * 256);
                // The length is computed here because dlpCmp only holds the length of the last
                // component printSheet drew.
                dl = pS[poz + 49] * 16 + 64 + ((pS[poz + 44] + 1) / 2) * 16 + ((pS[poz + 28] + pS[poz + 29] * 256) * (pS[poz + 30] + pS[poz + 31] * 256) + 1) * pS[poz + 64];
                if ((dl % 16) != 0)
                {
                    dl = (dl / 16) * 16 + 16;
                }
                poz = poz + dl;
            }
            if (wstaw == 4) printLine(pG, xm0, ym0, xr_old, yr_old);
            if (MDown == 5)
            {
                printLine(pG, xm0, ym0, xr_old, ym0);
                printLine(pG, xm0, yr_old, xr_old, yr_old);
                printLine(pG, xm0, ym0, xm0, yr_old);
                printLine(pG, xr_old, ym0, xr_old, yr_old);
            }
            // The value goes after the label, 8 units a character, or above it when the label is
            // vertical.
            if (rsNet && (Net != null))
            {
                for (nrNet = 0; nrNet < Net.Length; nrNet++)
                {
                    x = Net[nrNet].varX;
                    y = Net[nrNet].varY;
                    // Example: a horizontal label "A1" at (300, 200) gets "= " plus its value at
                    // (320, 200); if it is vertical, the value goes at (300, 180).
                    if ((Net[nrNet].pfnt & 128) != 0) y = y - Net[nrNet].varName.Length * 8 - 4;
                    else x = x + Net[nrNet].varName.Length * 8 + 4;
                    printText(pG, "= " + Net[nrNet].varValue, x, y, Net[nrNet].pfnt);
                }
            }
        }

        /// <summary>
        /// Draws a 6 by 6 pixel red square centred on the mapped point, so the mark keeps its size
        /// at any zoom.
        /// </summary>
        private void markSel(Graphics pG, int x, int y)
        {
            pG.DrawRectangle(System.Drawing.Pens.Red, (int)(a * x + xp0) - 3, (int)(a * y + yp0) - 3, 6, 6);
        }

        /// <summary>
        /// Sets the scale and origin that every print helper reads, then draws in run order. It
        /// draws the title block first when Tabela is above 0, then lines with the thin pen,
        /// junctions as dots, texts, and finally components.
        /// </summary>
        public void printSheet(Graphics pG, int xe0, int ye0, int eszer, int ewys)
        {
            int dl, poz;
            xp0 = xe0;
            yp0 = ye0;
            // Example: eszer 750 gives a = 0.5, so a line end at (100, 40) lands 50 and 20 pixels
            // from (xe0, ye0).
            a = (float)(eszer) / 1500;
            // The title block is drawn first, so the records are painted over it.
            if (Tabela > 0) printTab(pG);

            poz = 16;
            while ((pS[poz] == 16) & (poz < lengthS))
            {
                int x0, x1, y0, y1, iH, iL;
                iL = pS[poz + 1] + pS[poz + 2] * 256;
                iH = pS[poz + 3] + pS[poz + 4] * 256;
                x0 = (int)(a * iL + xp0);
                y0 = (int)(a * iH + yp0);
                x1 = pS[poz + 5] + pS[poz + 6] * 256;
                y1 = pS[poz + 7] + pS[poz + 8] * 256;
                x1 = (int)(a * x1 + xp0);
                y1 = (int)(a * y1 + yp0);
                pG.DrawLine(ppen1, x0, y0, x1, y1);
                poz = poz + 16;
            }
            while (((pS[poz] == 32) | (pS[poz] == 96)) & (poz < lengthS))
            {
                int x0, y0, iH, iL;
                iL = pS[poz + 1] + pS[poz + 2] * 256;
                iH = pS[poz + 3] + pS[poz + 4] * 256;
                x0 = (int)(a * iL + xp0);
                y0 = (int)(a * iH + yp0);
                // Each junction is a 2 by 2 pixel dot centred on its point, and it is not scaled.
                pG.FillEllipse(System.Drawing.Brushes.Black, x0-1,y0-1,2,2);
                poz = poz + 16;
            }

            nrNet = 0;
            while ((pS[poz] == 48) & (poz < lengthS))
            {
                // Texts are fixed 32-byte records, so the step here is constant.
                printText(pG, poz);
                poz = poz + 32;
            }
            while ((pS[poz] == 112) & (poz < lengthS))
            {
                // printCmp sets dlpCmp to this component's padded length, so the call has to come
                // before the step.
                printCmp(pG, poz);
                poz = poz + dlpCmp;
            }
        }
        /// <summary>
        /// Draws the frame from (20, 10) to (1530, 1100), the bitmap and fixed captions, and the
        /// title block between y 1050 and 1100, split at x 260, 460, 1050 and 1250. Tabela 1 adds
        /// ruled columns from 20 to 260 and from 1290 to 1530, with rules every 20 units from y 10
        /// to 1030 and a header rule at 28.
        /// </summary>
        public void printTab(Graphics pG)
        {
            int x0, x1, y0, y1, dl, i;
            x0 = 20; y0 = 10;
            printLine(pG, x0, y0, 1530, y0);
            printLine(pG, x0, 1100, 1530, 1100);
            printLine(pG, x0, y0, x0, 1100);
            printLine(pG, 1530, y0, 1530, 1100);
            // The image corner is mapped like any other point: at a = 1 and a zero origin, it
            // lands at pixel (30, 1053).
            x0 = (int)(a * 30 + xp0);
            y0 = (int)(a * 1053 + yp0);
            x1 = (int)(a * 210);
            y1 = (int)(a * 19);
            // The DrawImage overload takes a width and height, so x1 and y1 are the image size
            // (210 x 19 units, scaled), not a corner.
            pG.DrawImage(eBmp, x0, y0, x1, y1);
            printText(pG, "00-000 Sampletown", 30, 1098, 1);
            printText(pG, "ul.Przykladowa 1", 130, 1098, 1);
            // Captions use font code 1, which is 8 points times a, lifted by 12 times a above the
            // given y.
            printText(pG, "Obiekt:", 262, 1062, 1);
            printText(pG, "Nazwa:", 462, 1062, 1);
            printText(pG, "Wersja:", 1052, 1062, 1);
            printText(pG, "Nr rys:", 1252, 1062, 1);
            printText(pG, "Plik:", 1052, 1087, 1);
            // A double rule at y 1050 and 1052 separates the drawing area from the title block.
            printLine(pG, 20, 1050, 1530, 1050);
            printLine(pG, 20, 1052, 1530, 1052);
            printLine(pG, 260, 1052, 260, 1100);
            printLine(pG, 460, 1052, 460, 1100);
            printLine(pG, 1050, 1052, 1050, 1100);
            printLine(pG, 1250, 1052, 1250, 1100);
            // Splits the cell between x 1050 and 1250 into two rows. findVer looks for a text in
            // the upper row.
            printLine(pG, 1050, 1075, 1250, 1075);
            if (Tabela == 1)
            {
                printLine(pG, 20, 28, 260, 28);
                printLine(pG, 1290, 28, 1530, 28);
                printLine(pG, 90, 10, 90, 1050);
                printLine(pG, 260, 10, 260, 1050);
                printLine(pG, 1290, 10, 1290, 1050);
                printLine(pG, 1460, 10, 1460, 1050);
                dl = 1050;
                // i runs 10, 30, ..., 1030, which gives 52 rules on each side, 20 units apart.
                for (i = 10; i < dl; i = i + 20)
                {
                    printLine(pG, 20, i, 260, i);
                    printLine(pG, 1290, i, 1530, i);
                }
                printText(pG, "SKAD", 40, 25, 1);
                printText(pG, "OPIS", 170, 25, 1);
                printText(pG, "OPIS", 1360, 25, 1);
                printText(pG, "DOKAD", 1480, 25, 1);
            }
        }
        
        /// <summary>
        /// Draws a length-prefixed field of pS: the length byte at poz, capped at 20, followed by
        /// that many one-byte characters. fnt 1 to 4 picks 8, 10, 16 or 20 points times a, with a
        /// lift wY of 12, 14, 18 or 22 times a, and fnt 0 draws nothing. Example: at a = 0.5, fnt 2
        /// gives a 5-point font lifted 7 pixels.
        /// </summary>
        public void printText(Graphics pG, int poz, int xp, int yp, int fnt, int str)
        {
            int x0, x1, y0, y1, dl;
            int size, rotate;
            string str1 = null;
            int i, dl1;
            int wY;
            System.Drawing.StringFormat strFormat = null;
            System.Drawing.Drawing2D.Matrix myMatrix;
            System.Drawing.Brush bzolty = System.Drawing.Brushes.Black;
            myMatrix = null;
            strFormat = null;
            wY = 0;
            str1 = "";
            bzolty = System.Drawing.Brushes.Black;
            myMatrix = new System.Drawing.Drawing2D.Matrix();
            // A 270-degree rotation maps (u, v) to (v, -u). Drawing at (-y0, x0 - wY) therefore
            // puts the text origin at (x0 - wY, y0) and runs the text upward, as the vertical
            // counterpart of the horizontal (x0, y0 - wY).
            myMatrix.Rotate(270);
            strFormat = new System.Drawing.StringFormat();
            x0 = (int)(a * xp + xp0);
            y0 = (int)(a * yp + yp0);
            if (fnt != 0)
            {

                // poz must point at a field's length byte; the characters start at poz + 1.
                dl1 = pS[poz];
                if (dl1 > 20) dl1 = 20;
                for (i = 0; i < dl1; i++)
                {
                    char c = System.Convert.ToChar(pS[poz + 1 + i]);
                    str1 = str1 + c.ToString();
                }

                // A size code outside 1 to 4 matches no case, so font1 keeps the last font and wY
                // stays 0.
                switch (fnt - 1)
                {
                    case 0:
                        {
                            font1 = new Font("Arial", (float)(8 * a));
                            wY = (int)(12 * a);
                            break;
                        }
                    case 1:
                        {
                            font1 = new Font("Arial", (float)(10 * a));
                            wY = (int)(14 * a);
                            break;
                        }
                    case 2:
                        {
                            font1 = new Font("Arial", (float)(16 * a));
                            wY = (int)(18 * a);
                            break;
                        }
                    case 3:
                        {
                            font1 = new Font("Arial", (float)(20 * a));
                            wY = (int)(22 * a);
                            break;
                        }
                }
                // In str, bit 128 sets right-to-left direction and bit 1 turns the text vertical.
                // printPin passes 0, 1, 128 or 129; printCmp passes only 0 or 1.
                if ((str & 128) != 0)
                {
                    strFormat.FormatFlags = System.Drawing.StringFormatFlags.DirectionRightToLeft;
                }
                if (((str & 1) != 0))
                {
                    // This replaces any transform already on the Graphics, and ResetTransform then
                    // sets it back to identity, so callers cannot rely on a transform of their own
                    // across this call.
                    pG.Transform = myMatrix;
                    pG.DrawString(str1, font1,  bzolty, -y0, x0 - wY, strFormat);
                    pG.ResetTransform();
                }
                else
                {
                    pG.DrawString(str1, font1, bzolty, x0, y0 - wY, strFormat);
                }
            }
        }

        /// <summary>
        /// Draws one text record. The anchor is at +1..+4 and the size code in the low four bits of
        /// +5, and bit 128 of +5 makes the text vertical. The name is read as in findNet, skipping
        /// the byte at +16.
        /// </summary>
        public void printText(Graphics pG, int poz)
        {
            int x0, x1, y0, y1, iH, iL, dl;
            int size, rotate;
            string str2 = null;
            int wY,i,dl2;
            System.Drawing.Drawing2D.Matrix myMatrix;
            System.Drawing.Brush bzolty = System.Drawing.Brushes.Black;
            myMatrix = null;
            wY = 0;
            str2 = "";
            bzolty = System.Drawing.Brushes.Black;
            myMatrix = new System.Drawing.Drawing2D.Matrix();
            myMatrix.Rotate(270);
            iL = pS[poz + 1] + pS[poz + 2] * 256;
            iH = pS[poz + 3] + pS[poz + 4] * 256;
            x0 = (int)(a * iL + xp0);
            y0 = (int)(a * iH + yp0);
            dl2 = pS[poz + 8];
            // rotate keeps only bit 128 and size only the low four bits, so bits 4 to 6 of +5 have
            // no effect here.
            rotate = pS[poz + 5] & 128;
            size = pS[poz + 5] & 15;
            // The cap of 20 applies before the skip, so at most 20 characters are drawn, the last
            // one from +29, inside the 32-byte record.
            if(dl2 > 20) dl2 = 20;
            for (i = 0; i < dl2; i++)
            {
                if (i != 7)
                {
                    char c = System.Convert.ToChar(pS[poz + 9 + i]);
                    str2 = str2 + c.ToString();
                }
                else dl2 = dl2 + 1;
            }

            switch (size - 1)
            {
                case 0:
                {
                    font1 = new Font("Arial", (float)(8*a));
                    wY = (int)(12*a);
                    break;
                }
                case 1:
                {
                    font1 = new Font("Arial", (float)(10 * a));
                    wY = (int)(14 * a);
                    break; 
                }
                case 2:
                {
                    font1 = new Font("Arial", (float)(16 * a));
                    wY = (int)(18 * a);
                    break; 
                }
                case 3:
                {
                    font1 = new Font("Arial", (float)(20 * a));
                    wY = (int)(22 * a);
                    break; 
                }
            }
            if (rotate != 0)
            {
                pG.Transform = myMatrix;
                pG.DrawString(str2, font1, bzolty, -y0, x0 - wY);
                pG.ResetTransform();
            }
            else
            {
                pG.DrawString(str2, font1, bzolty, x0, y0 - wY);
            }
        }
        /// <summary>
        /// Draws a ready-made string; it is used for title captions and net values. The low four
        /// bits of pfnt pick the size and bit 128 turns the text vertical, and size 0 draws
        /// nothing. Unlike the other overloads, code 3 here uses Arial Black with a lift of 24
        /// times a.
        /// </summary>
        public void printText(Graphics pG, string Text, int xp, int yp, int pfnt)
        {
            int x0, x1, y0, y1, dl;
            int size, rotate;
            int wY;
            System.Drawing.Drawing2D.Matrix myMatrix;
            System.Drawing.Brush bzolty = System.Drawing.Brushes.Black;
            myMatrix = null;
            wY = 0;
            bzolty = System.Drawing.Brushes.Black;
            myMatrix = new System.Drawing.Drawing2D.Matrix();
            myMatrix.Rotate(270);
            x0 = (int)(a * xp + xp0);
            y0 = (int)(a * yp + yp0);
            size = pfnt & 15;
            if (size != 0)
            {

                switch (size - 1)
                {
                    case 0:
                        {
                            font1 = new Font("Arial", (float)(8 * a));
                            wY = (int)(12 * a);
                            break;
                        }
                    case 1:
                        {
                            font1 = new Font("Arial", (float)(10 * a));
                            wY = (int)(14 * a);
                            break;
                        }
                    case 2:
                        {
                            font1 = new Font("Arial Black", (float)(16 * a));
                            wY = (int)(24 * a);
                            break;
                        }
                    case 3:
                        {
                            font1 = new Font("Arial", (float)(20 * a));
                            wY = (int)(22 * a);
                            break;
                        }
                }
                if ((pfnt & 128) != 0)
                {
                    pG.Transform = myMatrix;
                    pG.DrawString(Text, font1, bzolty, -y0, x0 - wY);
                    pG.ResetTransform();
                }
                else
                {
                    pG.DrawString(Text, font1, bzolty, x0, y0 - wY);
                }
            }
        }
        /// <summary>
        /// Maps both ends with a, xp0 and yp0 from the last printSheet call and draws with the thin
        /// pen. Example: with a = 0.5 and xp0 = 10, x 100 lands at pixel 60.
        /// </summary>
        public void printLine(Graphics pG, int xp, int yp, int xk, int yk)
        {
            int x0, x1, y0, y1;
            x0 = (int)(a * xp + xp0); y0 = (int)(a * yp + yp0);
            x1 = (int)(a * xk + xp0); y1 = (int)(a * yk + yp0);
            pG.DrawLine(ppen1, x0, y0, x1, y1);
        }
        /// <summary>
        /// Same as printLine but with the 0.5 pen, which printCmp uses for outlines.
        /// </summary>
        public void printLineCmp(Graphics pG, int xp, int yp, int xk, int yk)
        {
            int x0, x1, y0, y1;
            x0 = (int)(a * xp + xp0); y0 = (int)(a * yp + yp0);
            x1 = (int)(a * xk + xp0); y1 = (int)(a * yk + yp0);
            pG.DrawLine(ppen2, x0, y0, x1, y1);
        }

        /// <summary>
        /// Draws one 16-byte pin record as a lead of dl units, 30 when typCmp is 0 and 10
        /// otherwise. The lead leaves the body on the side given by +14, at len = 10 * (byte +15)
        /// units along that side, and the pin's texts are drawn beside it. obrCmp, from 0 to 7,
        /// turns or mirrors this placement to match the body. printCmp passes its flag byte as
        /// typCmp and the byte at +43 as nrPart, and swaps ym and xm, so here xm is the body's x
        /// extent and ym its y extent in orientation 0.
        /// </summary>
        public void printPin(Graphics pG,int poz,int xp,int yp,int xm,int ym,int typCmp,int nrPart,int obrCmp)
        {
            // A pin is skipped when bit 4 of +1 is set, or when its byte at +0 differs from
            // nrPart.
            if ((pS[poz + 1] & 0x4) == 4) return;
            if (pS[poz] != nrPart) return;
            int xk,yk,txtRot,txtSiz,xx,yy,dl,x0,y0;
            int len = pS[poz + 15] * 10;
            int dis = pS[poz + 14];
            int flgCmp = pS[poz + 7];
            // Bit 1 of +1 adds a circle 4 pixels across at the body edge and starts the lead 4
            // units further out.
            xx = pS[poz + 1] & 0x1;
            if(typCmp == 0) dl = 30;
                else dl = 10;
            switch(obrCmp)
            {
                // In orientation 0, side 0 is the left edge, 1 the bottom, 2 the right and 3 the
                // top. Example: a body at (200, 300) with +15 = 2 and typCmp 0 gets a side-0 lead
                // from (170, 320) to (200, 320).
                case 0:
                    {
                        switch (dis)
                        {
                            case 0:
                                if (xx == 1)
                                {
                                    x0 = (int)(a * xp + xp0); y0 = (int)(a * (yp + len) + yp0);                                
                                    pG.DrawEllipse(ppen1, x0 - 4, y0 - 2, 4, 4);
                                    printLine(pG, xp-dl, yp + len, xp-4, yp + len);
                                }
                                else
                                    printLine(pG, xp-dl, yp + len, xp, yp + len);
                                   // The field at +7 is drawn beside the lead, and the field at +2
                                   // only when typCmp is 0. The last argument picks the text form:
                                   // 0 horizontal, 128 horizontal right-to-left, 1 vertical, 129
                                   // vertical right-to-left.
                                   printText(pG, poz + 7, xp + 1, yp + len + 5, 1, 0);
                                if (typCmp == 0) printText(pG, poz + 2, xp - 1, yp + len, 1, 128);
                                break;
                            case 1:
                                 printLine(pG, xp + len, yp + ym, xp + len, yp + ym + dl);
                                   printText(pG, poz + 7, xp + len + 5, yp + ym - 1, 1, 1);
                                if (typCmp == 0) printText(pG, poz + 2, xp + len, yp + ym + 1, 1, 129);
                                break;
                            case 2:
                                if (xx == 1)
                                {
                                    x0 = (int)(a * (xp + xm) + xp0); y0 = (int)(a * (yp + len) + yp0);
                                    pG.DrawEllipse(ppen1, x0, (int)(y0 - 2), 4, 4);
                                    printLine(pG, xp + xm +4, yp + len, xp + xm + dl, yp + len);
                                }
                                else
                                    printLine(pG, xp + xm, yp + len, xp + xm + dl, yp + len);
                                   printText(pG, poz + 7,xp + xm -1, yp + len + 5, 1, 128);
                                if (typCmp == 0) printText(pG, poz + 2, xp + xm + 1, yp + len, 1, 0);
                                break;
                            case 3:
                                printLine(pG, xp + len, yp - dl, xp + len, yp);
                                   printText(pG, poz + 7, xp + len + 5, yp + 1, 1, 129);
                                if (typCmp == 0) printText(pG, poz + 2, xp + len, yp - 1, 1, 1);
                                break;
                        }
                        break;
                    }
                // In orientation 1, side 0 leads hang down from the anchor row at xp + len, and
                // side 2 leads rise from yp - xm. Side 1 leaves to the right at xp + ym and side 3
                // to the left at xp.
                case 1:
                    {
                        switch (dis)
                        {
                            case 0:
                                if (xx == 1)
                                {
                                    x0 = (int)(a * (xp + len) + xp0); y0 = (int)(a * yp + yp0);
                                    pG.DrawEllipse(ppen1, x0 - 2, y0, 4, 4);
                                    printLine(pG, xp + len, yp + 4, xp + len, yp + dl);
                                }
                                else
                                    printLine(pG, xp + len, yp, xp + len, yp + dl);
                                   printText(pG, poz + 7, xp + len + 5, yp - 1, 1, 1);
                                if (typCmp == 0) printText(pG, poz + 2, xp + len, yp + 1, 1, 129);
                                break;
                            case 1:
                                printLine(pG, xp + ym, yp - len, xp + ym + dl, yp - len);
                                   printText(pG, poz + 7, xp + ym - 1, yp - len + 5, 1, 128);
                                if (typCmp == 0) printText(pG, poz + 2, xp + ym + 1, yp - len, 1, 0);
                                break;
                            case 2:
                                if (xx == 1)
                                {
                                    x0 = (int)(a * (xp + len) + xp0); y0 = (int)(a * (yp - xm) + yp0);
                                    pG.DrawEllipse(ppen1, x0 - 2, y0 - 4, 4, 4);
                                    printLine(pG, xp + len, yp - xm - 4, xp + len, yp - xm - dl);
                                }
                                else
                                    printLine(pG, xp + len, yp - xm, xp + len, yp - xm - dl);
                                   printText(pG, poz + 7, xp + len + 5, yp -xm +1, 1, 129);
                                if (typCmp == 0) printText(pG, poz + 2, xp + len, yp - xm - 1, 1, 1);
                                break;
                            case 3:
                                printLine(pG, xp, yp - len, xp - dl, yp - len);
                                   printText(pG, poz + 7, xp + 1, yp - len + 5, 1, 0);
                                if (typCmp == 0) printText(pG, poz + 2, xp - 1, yp - len, 1, 128);
                                break;
                        }
                        break;
                    }
                // In orientation 2, pins count upward from yp. Side 0 leaves to the right at xp,
                // side 2 to the left at xp - xm, side 1 rises from yp - ym, and side 3 hangs down
                // from yp.
                case 2:
                    {
                        switch (dis)
                        {
                            case 0:
                                if (xx == 1)
                                {
                                    x0 = (int)(a * (xp) + xp0); y0 = (int)(a * (yp - len) + yp0);
                                    pG.DrawEllipse(ppen1, x0, y0 - 2, 4, 4);
                                    printLine(pG, xp + 4, yp - len, xp + dl, yp - len);
                                }
                                else
                                    printLine(pG, xp, yp - len, xp + dl, yp - len);
                                   printText(pG, poz + 7, xp - 1, yp - len + 5, 1,128);
                                if (typCmp == 0) printText(pG, poz + 2, xp + 1, yp - len, 1, 0);
                                break;
                            case 1:
                                printLine(pG, xp - len, yp - ym, xp - len, yp - ym - dl);
                                
                                   printText(pG, poz + 7, xp - len + 5, yp - ym + 1, 1, 129);
                                if (typCmp == 0) printText(pG, poz + 2, xp - len, yp - ym - 1, 1, 1);
                                break;
                            case 2:
                                if (xx == 1)
                                {
                                    x0 = (int)(a * (xp - xm) + xp0); y0 = (int)(a * (yp - len) + yp0);
                                    pG.DrawEllipse(ppen1, x0 - 4, y0 - 2, 4, 4);
                                    printLine(pG, xp - xm - 4, yp - len, xp - xm - dl, yp - len);
                                }
                                else
                                    printLine(pG, xp - xm, yp - len, xp - xm - dl, yp - len);
                                   printText(pG, poz + 7, xp - xm + 1, yp - len + 5, 1, 0);
                                if (typCmp == 0) printText(pG, poz + 2, xp - xm - 1, yp - len, 1, 128); 
                                break;
                            case 3:
                                printLine(pG, xp - len, yp, xp - len, yp + dl);
                                   printText(pG, poz + 7, xp - len + 5, yp - 1, 1, 1);
                                if (typCmp == 0) printText(pG, poz + 2, xp - len, yp + 1, 1, 129); 
                                break;
                        }
                        break;
                    }
                // In orientation 3, side 0 leads rise from the anchor row at xp - len and side 2
                // leads hang down from yp + xm. Side 1 leaves to the left at xp - ym and side 3 to
                // the right at xp.
                case 3:
                    {
                        switch (dis)
                        {
                            case 0:
                                if (xx == 1)
                                {
                                    x0 = (int)(a * (xp - len) + xp0); y0 = (int)(a * (yp) + yp0);
                                    pG.DrawEllipse(ppen1, x0 - 2, y0 - 4, 4, 4);
                                    printLine(pG, xp - len, yp - 4, xp - len, yp - dl);
                                }
                                else
                                    printLine(pG, xp - len, yp, xp - len, yp - dl);
                                   printText(pG, poz + 7, xp - len + 5, yp + 1, 1, 129);
                                if (typCmp == 0) printText(pG, poz + 2, xp - len, yp - 1, 1, 1);
                                break;
                            case 1:
                                printLine(pG, xp - ym, yp + len, xp - ym - dl, yp + len);
                                   printText(pG, poz + 7, xp - ym + 1, yp + len + 5, 1, 0);
                                if (typCmp == 0) printText(pG, poz + 2, xp - ym - 1, yp + len, 1, 128);
                                break;
                            case 2:
                                if (xx == 1)
                                {
                                    x0 = (int)(a * (xp - len) + xp0); y0 = (int)(a * (yp + xm) + yp0);
                                    pG.DrawEllipse(ppen1, x0 - 2, y0, 4, 4);
                                    printLine(pG, xp - len, yp + xm + 4, xp - len, yp + xm + dl);
                                }
                                else
                                    printLine(pG, xp - len, yp + xm, xp - len, yp + xm + dl);
                                   printText(pG, poz + 7, xp - len + 5, yp + xm - 1, 1, 1);
                                if (typCmp == 0) printText(pG, poz + 2, xp - len, yp + xm +1, 1, 129);
                                break;
                            case 3:
                                printLine(pG, xp, yp + len, xp + dl, yp + len);
                                   printText(pG, poz + 7, xp - 1, yp + len + 5, 1, 128);
                                if (typCmp == 0) printText(pG, poz + 2, xp + 1, yp + len, 1, 0);
                                break;
                        }
                        break;
                    }
                // Orientation 4 mirrors orientation 0 left to right. Side 0 leads leave to the
                // right from xp and side 2 to the left from xp - xm, both at yp + len.
                case 4:
                    {
                        switch (dis)
                        {
                            case 0:
                                if (xx == 1)
                                {
                                    x0 = (int)(a * xp + xp0); y0 = (int)(a * (yp + len) + yp0);
                                    pG.DrawEllipse(ppen1, x0, y0 - 2, 4, 4);
                                    printLine(pG, xp + 4, yp + len, xp + dl, yp + len);
                                }
                                else
                                    printLine(pG, xp, yp + len, xp + dl, yp + len);
                                   printText(pG, poz + 7, xp - 1, yp + len + 5, 1, 128);
                                if (typCmp == 0) printText(pG, poz + 2, xp + 1, yp + len, 1, 0);
                                break;
                            case 1:
                                printLine(pG, xp - len, yp + ym, xp - len, yp + ym + dl);
                                   printText(pG, poz + 7, xp - len + 5, yp + ym - 1, 1, 1);
                                if (typCmp == 0) printText(pG, poz + 2, xp - len, yp + ym + 1, 1, 129);
                                break;
                            case 2:
                                if (xx == 1)
                                {
                                    x0 = (int)(a * (xp - xm) + xp0); y0 = (int)(a * (yp + len) + yp0);
                                    pG.DrawEllipse(ppen1, x0 - 4, y0 - 2, 4, 4);
                                    printLine(pG, xp - xm - dl, yp + len, xp - xm - 4, yp + len);
                                }
                                else
                                    printLine(pG, xp - xm - dl, yp + len, xp - xm, yp + len);
                                   printText(pG, poz + 7, xp - xm + 1, yp + len + 5, 1, 0);
                                if (typCmp == 0) printText(pG, poz + 2, xp - xm - 1, yp + len, 1, 128);
                                break;
                            case 3:
                                printLine(pG, xp - len, yp - dl, xp - len, yp);
                                   printText(pG, poz + 7, xp - len + 5, yp + 1, 1, 129);
                                if (typCmp == 0) printText(pG, poz + 2, xp - len, yp - 1, 1, 1);
                                break;
                        }
                        break;
                    }
                // In orientation 5, side 0 leads hang down at xp - len and side 2 leads rise from
                // yp - xm. Side 1 leaves to the right at xp and side 3 to the left at xp - ym.
                case 5:
                    {
                        switch (dis)
                        {
                            case 0:
                                if (xx == 1)
                                {
                                    x0 = (int)(a * (xp - len) + xp0); y0 = (int)(a * (yp) + yp0);
                                    pG.DrawEllipse(ppen1, x0 - 2, y0, 4, 4);
                                    printLine(pG, xp - len, yp + 4, xp - len, yp + dl);
                                }
                                else
                                    printLine(pG, xp - len, yp, xp - len, yp + dl);
                                   printText(pG, poz + 7, xp - len + 5, yp - 1, 1, 1);
                                if (typCmp == 0) printText(pG, poz + 2, xp - len, yp + 1, 1, 129);
                                break;
                            case 1:
                                printLine(pG, xp, yp - len, xp + dl, yp - len);
                                   printText(pG, poz + 7, xp + ym - 1, yp - len + 5, 1, 128);
                                if (typCmp == 0) printText(pG, poz + 2, xp + 1, yp - len, 1, 0);
                                break;
                            case 2:
                                if (xx == 1)
                                {
                                    x0 = (int)(a * (xp - len) + xp0); y0 = (int)(a * (yp - xm) + yp0);
                                    pG.DrawEllipse(ppen1, x0 - 2, y0 - 4, 4, 4);
                                    printLine(pG, xp - len, yp - xm - 4, xp - len, yp - xm - dl);
                                }
                                else
                                    printLine(pG, xp - len, yp - xm, xp - len, yp - xm - dl);
                                   printText(pG, poz + 7, xp - len + 5, yp - xm + 1, 1, 129);
                                if (typCmp == 0) printText(pG, poz + 2, xp - len, yp - xm - 1, 1, 1);
                                break;
                            case 3:
                                printLine(pG, xp - ym, yp - len, xp - ym - dl, yp - len);
                                   printText(pG, poz + 7, xp + 1, yp - len + 5, 1, 0);
                                if (typCmp == 0) printText(pG, poz + 2, xp - ym - 1, yp - len, 1, 128);
                                break;
                        }
                        break;
                    }
                // Orientation 6 mirrors orientation 0 top to bottom. Pins count upward from yp,
                // side 0 leaves to the left from xp, side 2 to the right from xp + xm, side 1
                // rises from yp - ym, and side 3 hangs down from yp.
                case 6:
                    {
                        switch (dis)
                        {
                            case 0:
                                if (xx == 1)
                                {
                                    x0 = (int)(a * (xp) + xp0); y0 = (int)(a * (yp - len) + yp0);
                                    pG.DrawEllipse(ppen1, x0 - 4, y0 - 2, 4, 4);
                                    printLine(pG, xp - dl, yp - len, xp - 4, yp - len);
                                }
                                else
                                    printLine(pG, xp - dl, yp - len, xp, yp - len);
                                   printText(pG, poz + 7, xp + 1, yp - len + 5, 1, 0);
                                if (typCmp == 0) printText(pG, poz + 2, xp - 1, yp - len, 1, 128);
                                break;
                            case 1:
                                printLine(pG, xp + len, yp - ym, xp + len, yp - ym - dl);
                                   printText(pG, poz + 7, xp + len + 5, yp - ym + 1, 1, 129);
                                if (typCmp == 0) printText(pG, poz + 2, xp + len, yp - ym - 1, 1, 1);
                                break;
                            case 2:
                                if (xx == 1)
                                {
                                    x0 = (int)(a * (xp + xm) + xp0); y0 = (int)(a * (yp - len) + yp0);
                                    pG.DrawEllipse(ppen1, x0, y0 - 2, 4, 4);
                                    printLine(pG, xp + xm + 4, yp - len, xp + xm + dl, yp - len);
                                }
                                else
                                    printLine(pG, xp + xm, yp - len, xp + xm + dl, yp - len);
                                   printText(pG, poz + 7, xp + xm - 1, yp - len + 5, 1, 128);
                                if (typCmp == 0) printText(pG, poz + 2, xp + xm + 1, yp - len, 1, 0);
                                break;
                            case 3:
                                printLine(pG, xp + len, yp + dl, xp + len, yp);
                                   printText(pG, poz + 7, xp + len + 5, yp - 1, 1, 1);
                                if (typCmp == 0) printText(pG, poz + 2, xp + len, yp + 1, 1, 129);
                                break;
                        }
                        break;
                    }
               

            // In orientation 7, side 0 leads rise from yp at xp + len and side 2 leads hang down
            // from yp + xm. Side 1 leaves to the right at xp + ym and side 3 to the left at xp.
            case 7:
                switch (dis)
                {
                    case 0:                        
                        
                        printLine(pG, xp + len, yp, xp + len, yp - dl);
                           printText(pG, poz + 7, xp + len + 5, yp + 1, 1, 129);
                        if (typCmp == 0) printText(pG, poz + 2, xp + len - 1, yp - 1, 1, 1);
                        break;
                    case 1:
                        printLine(pG, xp + ym, yp + len, xp + ym + dl, yp + len);
                           printText(pG, poz + 7, xp + ym - 1, yp + len + 5, 1, 128);
                        if (typCmp == 0) printText(pG, poz + 2, xp + ym + 1, yp + len, 1, 0);
                        break;
                    case 2:
                        if (xx == 1)
                        {
                            printLine(pG, xp + len, yp + xm + 4, xp + len, yp + xm + dl);
                        }
                        else
                            printLine(pG, xp + len, yp + xm, xp + len, yp + xm + dl);
                           printText(pG, poz + 7, xp + len + 5, yp + xm -1, 1, 1);
                        if (typCmp == 0) printText(pG, poz + 2, xp + len -1, yp + xm + 1, 1, 129);
                        break;
                    case 3:
                        printLine(pG, xp - dl, yp + len, xp, yp + len);

                           printText(pG, poz + 7, xp + 1, yp + len + 5, 1, 0);
                        if (typCmp == 0) printText(pG, poz + 2, xp - 1, yp + len, 1, 128);
                        break;
                }
                break;
            }
        }
        /// <summary>
        /// Draws one component record at poz: its two texts, its pins, and then either an outline
        /// or a dot bitmap, turned by the orientation at +33. It also leaves the record's padded
        /// length in dlpCmp for printSheet. The record is a 64-byte head, then ceil(nrPart / 2)
        /// blocks of 16 bytes, then typCmp pin records of 16 bytes, then, when +64 is nonzero, a
        /// leading byte followed by yp rows of xp bytes.
        /// </summary>
        public void printCmp(Graphics pG, int poz)
        {
            int x0, x1, y0, y1, iH, iL;
            float R0;            
            // Each set bitmap bit becomes a filled circle of radius 0.6 units, scaled by a.
            R0 = (float)(0.6*a);
            int i, j,k;
            float x2,y2;
            int x,y;
            int flgCmp = pS[poz + 47];
            int nrPart = pS[poz + 44];
            int xp,yp,xm,ym;
            int objCmp = pS[poz + 43];
            int typCmp = pS[poz + 49];
            int obrCmp = pS[poz + 33];
            // Flag values 2 and 3 draw neither text. Any other value draws each text unless bit 64
            // of its font byte (+50 or +51) is set; the low four bits give the size code, and >> 7
            // turns bit 128 into the vertical flag 1.
            switch (flgCmp)
            {
                case 2:
                    break;
                case 3:
                    break;
                default:
                    {
                        if ((pS[poz + 50] & 64) == 0)
                        {
                            iL = (pS[poz + 35] + pS[poz + 36] * 256);
                            iH = (pS[poz + 37] + pS[poz + 38] * 256);

                            printText(pG, poz + 1, iL, iH, (pS[poz + 50] & 0xF), pS[poz + 50] >> 7);
                        }
                        if ((pS[poz + 51] & 64) == 0)
                        {
                            iL = (pS[poz + 39] + pS[poz + 40] * 256);
                            iH = (pS[poz + 41] + pS[poz + 42] * 256);
                            printText(pG, poz + 17, iL, iH, (pS[poz + 51] & 0xF), (pS[poz + 51] >> 7));
                        }
                        break;
                    }
            }
            iL = pS[poz + 12] + pS[poz + 13] * 256;
            iH = pS[poz + 14] + pS[poz + 15] * 256;
            // xp and yp are the bitmap's width in bytes and its height in rows. ym and xm are the
            // outline sizes, stored in tens of units.
            xp = pS[poz + 28] + pS[poz + 29] * 256;
            yp = pS[poz + 30] + pS[poz + 31] * 256;
            ym = pS[poz + 66] * 10;
            xm = pS[poz + 67] * 10;

            // The first pin record comes right after the 64-byte head and the ceil(nrPart / 2)
            // blocks, so 3 parts put it at poz + 96.
            int drugiPin = poz + 64 + ((nrPart + 1) / 2) * 16;
            // Same length rule as the block operations: for 3 parts, typ 2, a 2 x 3 bitmap and
            // flag 1, this is 32 + 64 + 32 + 7 = 135, which rounds up to 144. The + 1 is the
            // bitmap's leading byte, which the pre-increment below skips.
            dlpCmp = ((nrPart + 1) / 2) * 16 + 64 + typCmp * 16 + (xp * yp + 1) * pS[poz + 64];

            if ((dlpCmp % 16) != 0)
            {
                dlpCmp = (dlpCmp / 16) * 16 + 16;
            }
            switch (obrCmp)
            {
                // Orientation 0 draws the outline from (iL, iH), ym units right and xm units down,
                // and runs bitmap bits left to right with rows going down. The other cases swap
                // and negate these directions: 1 has bits up and rows right, 2 bits left and rows
                // up, 3 bits down and rows left, 4 bits left and rows down, 5 bits up and rows
                // left, 6 bits right and rows up, 7 bits down and rows right.
                case 0:
                    {
                        for (x = 0; x < typCmp; x++)
                        {
                            // Every case draws the typCmp pins first, each 16 bytes further from
                            // drugiPin, and then the outline or bitmap.
                            printPin(pG, drugiPin + (x * 16), iL, iH, ym, xm, flgCmp, objCmp, obrCmp);
                        }
                        if (pS[poz + 64] == 0)
                        {
                            printLineCmp(pG, iL, iH, iL + ym, iH);
                            printLineCmp(pG, iL, iH, iL, iH + xm);
                            printLineCmp(pG, iL + ym, iH, iL + ym, iH + xm);
                            printLineCmp(pG, iL, iH + xm, iL + ym, iH + xm);
                        }
                        else
                        {
                            // Moves poz to the bitmap's leading byte, past the head, part blocks
                            // and pins; the pre-increment below then reads the first data byte.
                            // Since poz is reused, the record start is no longer available after
                            // this.
                            poz = poz + 64 + (typCmp + ((nrPart + 1) / 2)) * 16;
                            for (j = 0; j < yp; j++)
                            {
                                for (i = 0; i < xp; i++)
                                {
                                    poz = poz + 1;
                                    x = pS[poz];
                                    // Bits are read most significant first, one sheet unit apart.
                                    // For example, the byte 0xA0 sets dots at the first and third
                                    // of its eight positions.
                                    k = 128;
                                    for (x1 = 0; x1 < 8; x1++)
                                    {
                                        if ((x & k) != 0)
                                        {
                                            x2 = (float)(a * iL + xp0);
                                            y2 = (float)(a * iH + yp0);
                                            pG.FillEllipse(System.Drawing.Brushes.Black, x2 - R0, y2 - R0, 2 * R0, 2 * R0);
                                        }
                                        k = k >> 1;
                                        iL = iL + 1;
                                    }
                                }
                                // Returns to the start of the row. A row 2 bytes wide has moved iL
                                // on by 16, which is undone here before moving down one unit.
                                iL = iL - xp * 8;
                                iH = iH + 1;
                            }
                        }
                        break;
                    }
                case 1:
                    {
                        for (x = 0; x < typCmp; x++)
                        {
                            printPin(pG, drugiPin + (x * 16), iL, iH, ym, xm, flgCmp, objCmp, obrCmp);
                        }
                        if (pS[poz + 64] == 0)
                        {
                            printLineCmp(pG, iL, iH, iL + xm, iH);
                            printLineCmp(pG, iL, iH, iL, iH - ym);
                            printLineCmp(pG, iL + xm, iH, iL + xm, iH - ym);
                            printLineCmp(pG, iL, iH - ym, iL + xm, iH - ym);
                        }
                        else
                        {
                            // Skips to the bitmap as in orientation 0; here each bitmap row is
                            // drawn as a column of dots going up.
                            poz = poz + 64 + (typCmp + ((nrPart + 1) / 2)) * 16;
                            for (i = 0; i < yp; i++)
                            {
                                for (j = 0; j < xp; j++)
                                {
                                    poz = poz + 1;
                                    x = pS[poz];
                                    k = 128;
                                    for (x1 = 0; x1 < 8; x1++)
                                    {
                                        if ((x & k) != 0)
                                        {
                                            x2 = (float)(a * iL + xp0);
                                            y2 = (float)(a * iH + yp0);
                                            pG.FillEllipse(System.Drawing.Brushes.Black, x2 - R0, y2 - R0, 2 * R0, 2 * R0);
                                        }
                                        k = k >> 1;
                                        iH = iH - 1;
                                    }
                                }
                                // The column climbed xp * 8 units; this drops back by that amount
                                // and moves one unit right for the next row.
                                iH = iH + xp * 8;
                                iL = iL + 1;
                            }
                        }
                        break;
                    }
                case 2:
                    {
                        for (x = 0; x < typCmp; x++)
                        {
                            printPin(pG, drugiPin + (x * 16), iL, iH, ym, xm, flgCmp, objCmp, obrCmp);
                        }
                        // The orientation 2 outline runs ym units left and xm units up from the
                        // anchor, a half turn of orientation 0.
                        if (pS[poz + 64] == 0)
                        {
                            printLineCmp(pG, iL, iH, iL - ym, iH);
                            printLineCmp(pG, iL, iH, iL, iH - xm);
                            printLineCmp(pG, iL - ym, iH, iL - ym, iH - xm);
                            printLineCmp(pG, iL, iH - xm, iL - ym, iH - xm);
                        }
                        else
                        {
                            poz = poz + 64 + (typCmp + ((nrPart + 1) / 2)) * 16;
                            for (j = 0; j < yp; j++)
                            {
                                for (i = 0; i < xp; i++)
                                {
                                    poz = poz + 1;
                                    x = pS[poz];
                                    k = 128;
                                    for (x1 = 0; x1 < 8; x1++)
                                    {
                                        if ((x & k) != 0)
                                        {
                                            x2 = (float)(a * iL + xp0);
                                            y2 = (float)(a * iH + yp0);
                                            pG.FillEllipse(System.Drawing.Brushes.Black, x2 - R0, y2 - R0, 2 * R0, 2 * R0);
                                        }
                                        k = k >> 1;
                                        iL = iL - 1;
                                    }
                                }
                                // Undoes the row's leftward travel of xp * 8 units and moves one
                                // unit up.
                                iL = iL + xp * 8;
                                iH = iH - 1;
                            }
                        }
                        break;
                    }
                case 3:
                    {
                        for (x = 0; x < typCmp; x++)
                        {
                            printPin(pG, drugiPin + (x * 16), iL, iH, ym, xm, flgCmp, objCmp, obrCmp);
                        }
                        if (pS[poz + 64] == 0)
                        {
                            // The orientation 3 outline runs xm units left and ym units down, with
                            // the sizes swapped relative to orientation 0.
                            printLineCmp(pG, iL, iH, iL - xm, iH);
                            printLineCmp(pG, iL, iH, iL, iH + ym);
                            printLineCmp(pG, iL - xm, iH, iL - xm, iH + ym);
                            printLineCmp(pG, iL, iH + ym, iL - xm, iH + ym);
                        }
                        else
                        {
                            poz = poz + 64 + (typCmp + ((nrPart + 1) / 2)) * 16;
                            for (i = 0; i < yp; i++)
                            {
                                for (j = 0; j < xp; j++)
                                {
                                    poz = poz + 1;
                                    x = pS[poz];
                                    k = 128;
                                    for (x1 = 0; x1 < 8; x1++)
                                    {
                                        if ((x & k) != 0)
                                        {
                                            x2 = (float)(a * iL + xp0);
                                            y2 = (float)(a * iH + yp0);
                                            pG.FillEllipse(System.Drawing.Brushes.Black, x2 - R0, y2 - R0, 2 * R0, 2 * R0);
                                        }
                                        k = k >> 1;
                                        iH = iH + 1;
                                    }
                                }
                                iH = iH - xp * 8;
                                iL = iL - 1;
                            }
                        }
                        break;
                    }
                case 4:
                    {
                        for (x = 0; x < typCmp; x++)
                        {
                            printPin(pG, drugiPin + (x * 16), iL, iH, ym, xm, flgCmp, objCmp, obrCmp);
                        }
                        // The orientation 4 outline runs ym units left and xm units down, the
                        // left-right mirror of orientation 0.
                        if (pS[poz + 64] == 0)
                        {
                            printLineCmp(pG, iL, iH, iL - ym, iH);
                            printLineCmp(pG, iL, iH, iL, iH + xm);
                            printLineCmp(pG, iL - ym, iH, iL - ym, iH + xm);
                            printLineCmp(pG, iL, iH + xm, iL - ym, iH + xm);
                        }
                        else
                        {
                            poz = poz + 64 + (typCmp + ((nrPart + 1) / 2)) * 16;
                            for (j = 0; j < yp; j++)
                            {
                                for (i = 0; i < xp; i++)
                                {
                                    poz = poz + 1;
                                    x = pS[poz];
                                    k = 128;
                                    for (x1 = 0; x1 < 8; x1++)
                                    {
                                        if ((x & k) != 0)
                                        {
                                            x2 = (float)(a * iL + xp0);
                                            y2 = (float)(a * iH + yp0);
                                            pG.FillEllipse(System.Drawing.Brushes.Black, x2 - R0, y2 - R0, 2 * R0, 2 * R0);
                                        }
                                        k = k >> 1;
                                        iL = iL - 1;
                                    }
                                }
                                iL = iL + xp * 8;
                                iH = iH + 1;
                            }
                        }
                        break;
                    }
                case 5:
                    {
                        for (x = 0; x < typCmp; x++)
                        {
                            printPin(pG, drugiPin + (x * 16), iL, iH, ym, xm, flgCmp, objCmp, obrCmp);
                        }
                        // The orientation 5 outline runs xm units left and ym units up.
                        if (pS[poz + 64] == 0)
                        {
                            printLineCmp(pG, iL, iH, iL - xm, iH);
                            printLineCmp(pG, iL, iH, iL, iH - ym);
                            printLineCmp(pG, iL - xm, iH, iL - xm, iH - ym);
                            printLineCmp(pG, iL, iH - ym, iL - xm, iH - ym);
                        }
                        else
                        {
                            poz = poz + 64 + (typCmp + ((nrPart + 1) / 2)) * 16;
                            for (i = 0; i < yp; i++)
                            {
                                for (j = 0; j < xp; j++)
                                {
                                    poz = poz + 1;
                                    x = pS[poz];
                                    k = 128;
                                    for (x1 = 0; x1 < 8; x1++)
                                    {
                                        if ((x & k) != 0)
                                        {
                                            x2 = (float)(a * iL + xp0);
                                            y2 = (float)(a * iH + yp0);
                                            pG.FillEllipse(System.Drawing.Brushes.Black, x2 - R0, y2 - R0, 2 * R0, 2 * R0);
                                        }
                                        k = k >> 1;
                                        iH = iH - 1;
                                    }
                                }
                                iH = iH + xp * 8;
                                iL = iL - 1;
                            }
                        }
                        break;
                    }
                case 6:
                    {
                        for (x = 0; x < typCmp; x++)
                        {
                            printPin(pG, drugiPin + (x * 16), iL, iH, ym, xm, flgCmp, objCmp, obrCmp);
                        }
                        // The orientation 6 outline runs ym units right and xm units up, the
                        // top-bottom mirror of orientation 0.
                        if (pS[poz + 64] == 0)
                        {
                            printLineCmp(pG, iL, iH, iL + ym, iH);
                            printLineCmp(pG, iL, iH, iL, iH - xm);
                            printLineCmp(pG, iL + ym, iH, iL + ym, iH - xm);
                            printLineCmp(pG, iL, iH - xm, iL + ym, iH - xm);
                        }
                        else
                        {
                            poz = poz + 64 + (typCmp + ((nrPart + 1) / 2)) * 16;
                            for (j = 0; j < yp; j++)
                            {
                                for (i = 0; i < xp; i++)
                                {
                                    poz = poz + 1;
                                    x = pS[poz];
                                    k = 128;
                                    for (x1 = 0; x1 < 8; x1++)
                                    {
                                        if ((x & k) != 0)
                                        {
                                            x2 = (float)(a * iL + xp0);
                                            y2 = (float)(a * iH + yp0);
                                            pG.FillEllipse(System.Drawing.Brushes.Black, x2 - R0, y2 - R0, 2 * R0, 2 * R0);
                                        }
                                        k = k >> 1;
                                        iL = iL + 1;
                                    }
                                }
                                iL = iL - xp * 8;
                                iH = iH - 1;
                            }
                        }
                        break;
                    }
                case 7:
                    {
                        for (x = 0; x < typCmp; x++)
                        {
                            printPin(pG, drugiPin + (x * 16), iL, iH, ym, xm, flgCmp, objCmp, obrCmp);
                        }
                        // The orientation 7 outline runs xm units right and ym units down, with
                        // the sizes swapped relative to orientation 0.
                        if (pS[poz + 64] == 0)
                        {
                            printLineCmp(pG, iL, iH, iL + xm, iH);
                            printLineCmp(pG, iL, iH, iL, iH + ym);
                            printLineCmp(pG, iL + xm, iH, iL + xm, iH + ym);
                            printLineCmp(pG, iL, iH + ym, iL + xm, iH + ym);
                        }
                        else
                        {
                            poz = poz + 64 + (typCmp + ((nrPart + 1) / 2)) * 16;
                            for (j = 0; j < yp; j++)
                            {
                                for (i = 0; i < xp; i++)
                                {
                                    poz = poz + 1;
                                    x = pS[poz];
                                    k = 128;
                                    for (x1 = 0; x1 < 8; x1++)
                                    {
                                        if ((x & k) != 0)
                                        {
                                            x2 = (float)(a * iL + xp0);
                                            y2 = (float)(a * iH + yp0);
                                            pG.FillEllipse(System.Drawing.Brushes.Black, x2 - R0, y2 - R0, 2 * R0, 2 * R0);
                                        }
                                        k = k >> 1;
                                        iH = iH + 1;
                                    }
                                }
                                // Each row is a column of dots going down; this lifts back by xp *
                                // 8 units and moves one unit right.
                                iH = iH - xp * 8;
                                iL = iL + 1;
                            }
                        }
                        break;
                    }
            }
        }
        #endregion
    }
}
