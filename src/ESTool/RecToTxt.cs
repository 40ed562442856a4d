/*
 * Converts a recorded binary file, marked "RSDBG" or "EST01", into a tab-separated text file.
 * ExportAction runs three steps in a fixed order, sharing their state through fields.
 * PrepareSourceFile opens the reader, parses the header and signal descriptors into head, analogi
 * and dwustany, and counts the fixed-size packets that follow. PrepareDstFile opens the writer and
 * writes the text header. ExportToFile then streams the packets through WriteOnePacket, keeping
 * only those in the time range unless bExportAll is set. Once PrepareSourceFile has run, every
 * outcome ends in CleanFiles; ReadSrc parses the same format separately and loads all packets into
 * images.
 */
namespace ESTool
{
    using System;
    using System.IO;
    using System.Resources;
    using System.Runtime;
    using System.Runtime.InteropServices;
    using System.Text;

    public partial class RecToTxt : IDisposable
    {
        /// <summary>
        /// Supplies the format strings RecToTxt_Header, RecToTxt_Time and RecToTxt_Flags that
        /// PrepareDstFile writes.
        /// </summary>
        private ResourceManager mres;
        private string PathSource;
        private string PathDest;
        /// <summary>
        /// Analog descriptors in file order; index i here matches img.analogs[i] in WriteOnePacket,
        /// which takes mul and shift from it.
        /// </summary>
        private RgsAnDesc[] analogi;
        /// <summary>
        /// Two-state descriptors in file order; their count equals head.dwCnt, which is also the
        /// number of flag bytes per packet.
        /// </summary>
        private RgsDwDesc[] dwustany;
        /// <summary>
        /// Filled only by ReadSrc, with one entry per whole packet in the file.
        /// </summary>
        private SingleImg[] images;
        private FileHeader head;
        private FileStream finStream;
        private FileStream foutStream;
        private BinaryReader fRead;
        private StreamWriter fWrite;
        /// <summary>
        /// Inclusive begin and end of the exported range, split into seconds and milliseconds;
        /// IsPacketInTimeRange compares against them.
        /// </summary>
        private long begTsec;
        private long begTmsec;
        private long endTsec;
        private long endTmsec;
        /// <summary>
        /// Number of whole packets after the header; 0 when the bytes after the header do not
        /// divide evenly into packets.
        /// </summary>
        private long packetsInFile;
        /// <summary>
        /// Bytes per packet as computed by getPacketSize.
        /// </summary>
        private int packetSize;
        /// <summary>
        /// Byte offset where the first packet starts, i.e. the end of the descriptor block.
        /// </summary>
        private long headSize;
        /// <summary>
        /// When true, ExportToFile writes every packet and skips the time filter.
        /// </summary>
        private bool bExportAll;

        /// <summary>
        /// Only stores the paths and resources; no file is opened until an ExportAction call.
        /// </summary>
        public RecToTxt(string infile, string outfile, ResourceManager rm)
        {
            this.mres = rm;
            this.PathSource = infile;
            this.PathDest = outfile;
            this.foutStream = null;
            this.finStream = null;
            this.fRead = null;
            this.fWrite = null;
            this.head = null;
            this.packetsInFile = 0L;
            this.packetSize = 0;
            this.analogi = null;
            this.dwustany = null;
            this.bExportAll = false;
        }

        private void ReleaseFiles()
        {
            this.CleanFiles();
        }

        /// <summary>
        /// Exports the packets between the given times. A start or end second of 0 means the
        /// header's own bound; its milliseconds are then replaced too, so startSec 0 with startMSec
        /// 250 gives the header's bMsec, not 250.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ExportAction(long startSec, ushort startMSec, long endSec, ushort endMSec)
        {
            bool ret = false;
            // A null path or a missing source yields false without opening anything, so no cleanup
            // is needed on these paths.
            if ((this.PathSource != null) && (this.PathDest != null))
            {
                if (File.Exists(this.PathSource))
                {
                    this.begTsec = startSec;
                    this.begTmsec = startMSec;
                    this.endTsec = endSec;
                    this.endTmsec = endMSec;
                    this.bExportAll = false;
                    // The header must be read before the zero bounds can be filled in, since bTime
                    // and eTime come from it.
                    if (this.PrepareSourceFile())
                    {
                        if (this.begTsec == 0L)
                        {
                            this.begTsec = this.head.bTime;
                            this.begTmsec = this.head.bMsec;
                        }
                        if (this.endTsec == 0L)
                        {
                            this.endTsec = this.head.eTime;
                            this.endTmsec = this.head.eMsec;
                        }
                        // PrepareDstFile writes the resolved bounds into the text header, so it
                        // must run after they are set.
                        if (this.PrepareDstFile())
                        {
                            if (this.ExportToFile())
                            {
                                this.CleanFiles();
                                ret = true;
                            }
                            else
                            {
                                this.CleanFiles();
                                return false;
                            }
                        }
                        else
                        {
                            this.CleanFiles();
                            return false;
                        }
                    }
                    else
                    {
                        this.CleanFiles();
                        return false;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Exports every packet; the header's begin and end times are used only for the text
        /// header, because bExportAll disables filtering.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ExportAction()
        {
            bool ret = false;
            if ((this.PathSource != null) && (this.PathDest != null))
            {
                if (File.Exists(this.PathSource))
                {
                    if (this.PrepareSourceFile())
                    {
                        // These assignments must follow PrepareSourceFile, which fills head.
                        this.begTsec = this.head.bTime;
                        this.begTmsec = this.head.bMsec;
                        this.endTsec = this.head.eTime;
                        this.endTmsec = this.head.eMsec;
                        this.bExportAll = true;
                        if (this.PrepareDstFile())
                        {
                            if (this.ExportToFile())
                            {
                                this.CleanFiles();
                                ret = true;
                            }
                            else
                            {
                                this.CleanFiles();
                                return false;
                            }
                        }
                        else
                        {
                            this.CleanFiles();
                            return false;
                        }
                    }
                    else
                    {
                        this.CleanFiles();
                        return false;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Closes each stream that was opened; the fields are left set, so a later export reopens
        /// them through the Prepare methods.
        /// </summary>
        private void CleanFiles()
        {
            if (this.finStream != null)
            {
                this.finStream.Close();
            }
            if (this.foutStream != null)
            {
                this.foutStream.Close();
            }
            if (this.fRead != null)
            {
                this.fRead.Close();
            }
            if (this.fWrite != null)
            {
                this.fWrite.Close();
            }
        }

        /// <summary>
        /// Cuts the string at its first NUL, not only at trailing ones: "AB\0\0C" becomes "AB". A
        /// string with no NUL comes back whole, and an empty one gives an empty result.
        /// </summary>
        private string TrimEndZeroes(string str)
        {
            int i = 0;
            while (i < str.Length)
            {
                if (str[i] == '\0')
                {
                    break;
                }
                i += 1;
            }
            StringBuilder dstArray = new StringBuilder(str, 0, i, i);
            return dstArray.ToString();
        }

        /// <summary>
        /// Rejects descriptor counts read from the file before they are used as array sizes. Each
        /// descriptor takes at least one byte, so their total cannot exceed the bytes left. The
        /// packet size 6 + 5*anCnt + dwCnt must also fit in an int, because getPacketSize and the
        /// casts to int in PrepareSourceFile rely on it.
        /// </summary>
        private bool ChannelCountsFit(long anCnt, long dwCnt, Stream s)
        {
            long remaining = s.Length - s.Position;
            return ((anCnt + dwCnt) <= remaining) && ((6L + (anCnt * 5L) + dwCnt) <= int.MaxValue);
        }

        /// <summary>
        /// Packet layout: 4 bytes of Int32 seconds, 2 bytes of UInt16 milliseconds, 5 bytes per
        /// analog (a single float plus a flag byte) and 1 flag byte per two-state signal. For 3
        /// analogs and 2 two-state signals this gives 6 + 15 + 2 = 23. Negative counts give 0.
        /// </summary>
        private int getPacketSize(int anCnt, int dwCnt)
        {
            if ((anCnt < 0) || (dwCnt < 0))
            {
                return 0;
            }
            int packetSize = 0;
            packetSize += 4;
            packetSize += 2;
            packetSize += anCnt * 5;
            return (packetSize + dwCnt);
        }

        /// <summary>
        /// Counts packets only when the data part divides exactly. For a 23-byte packet, 920 bytes
        /// after the header gives 40 packets, while 923 bytes leaves remainder 3 and gives 0, so
        /// nothing is exported.
        /// </summary>
        private long getPacketCount(int anCnt, int dwCnt, long headerSize, long fileSize)
        {
            long packetA;
            long restB = fileSize - headerSize;
            int partA = this.getPacketSize(anCnt, dwCnt);
            long tc = restB / ((long) partA);
            if ((restB % ((long) partA)) != 0L)
            {
                packetA = 0L;
            }
            else
            {
                packetA = tc;
            }
            return packetA;
        }

        /// <summary>
        /// Opens the source and reads the header and descriptors, leaving fRead positioned at the
        /// first packet; ExportToFile continues reading from there.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool PrepareSourceFile()
        {
            uint j;
            uint i;
            string tmpName2 = null;
            string tmpName = null;
            string mark = null;
            string name3 = null;
            string adr2 = null;
            string name2 = null;
            string adr = null;
            string unit = null;
            int versionZero = -1;
            this.head = new FileHeader();
            this.head.anCnt = 0;
            this.head.dwCnt = 0;
            this.head.bTime = 0L;
            this.head.bMsec = 0;
            this.head.eTime = 0L;
            this.head.eMsec = 0;
            try
            {
                // Any failure to open ends here with false; fRead stays unset and CleanFiles skips
                // it.
                this.finStream = new FileStream(this.PathSource, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (Exception)
            {
                return false;
            }
            // ReadChars counts characters decoded with this code page; PrepareDstFile writes with
            // the same one.
            this.fRead = new BinaryReader(this.finStream, Encoding.GetEncoding(0x4e2));
            if (this.fRead != null)
            {
                tmpName2 = "RSDBG";
                tmpName = "EST01";
                // Both known marks are five characters, so TrimEndZeroes removes the padding after
                // them before the comparison.
                mark = new string(this.fRead.ReadChars(6));
                this.head.mark = this.TrimEndZeroes(mark);
                if (string.Compare(this.head.mark, tmpName2) == 0)
                {
                    versionZero = 0;
                }
                if (string.Compare(this.head.mark, tmpName) == 0)
                {
                    versionZero = 1;
                }
                // An unrecognised mark stops parsing; finStream stays open until the caller's
                // CleanFiles.
                if (versionZero == -1)
                {
                    return false;
                }
                // EST01 stores strings length-prefixed (BinaryReader.ReadString). RSDBG uses fixed
                // NUL-padded fields: 21 chars for the file name, 100 for a signal name, 11 for an
                // address and 10 for a unit.
                if (versionZero == 1)
                {
                    this.head.name = this.fRead.ReadString();
                }
                else
                {
                    name3 = new string(this.fRead.ReadChars(0x15));
                    this.head.name = this.TrimEndZeroes(name3);
                }
                this.head.anCnt = this.fRead.ReadUInt32();
                this.head.dwCnt = this.fRead.ReadUInt32();
                // Times are stored as Int32 seconds plus UInt16 milliseconds and widened into long
                // fields.
                this.head.bTime = this.fRead.ReadInt32();
                this.head.bMsec = this.fRead.ReadUInt16();
                this.head.eTime = this.fRead.ReadInt32();
                this.head.eMsec = this.fRead.ReadUInt16();
            }
            // Runs before the arrays are allocated, so a corrupt count cannot request a huge
            // array.
            if (!this.ChannelCountsFit(this.head.anCnt, this.head.dwCnt, this.fRead.BaseStream))
            {
                return false;
            }
            this.analogi = new RgsAnDesc[this.head.anCnt];
            this.dwustany = new RgsDwDesc[this.head.dwCnt];
            if (((this.analogi.Length != 0) || (this.head.anCnt == 0)) && 
                ((this.dwustany.Length != 0) || (this.head.dwCnt == 0)))
            {
                // Analog descriptors come first, each with name, two bytes, address, the mul and
                // shift doubles used for scaling, and a unit.
                for (i = 0; i < this.head.anCnt; i += 1)
                {
                    this.analogi[(int) i] = new RgsAnDesc();
                    if (versionZero == 1)
                    {
                        this.analogi[(int) i].name = this.fRead.ReadString();
                    }
                    else
                    {
                        name2 = new string(this.fRead.ReadChars(100));
                        this.analogi[(int) i].name = this.TrimEndZeroes(name2);
                    }
                    this.analogi[(int) i].saNr = this.fRead.ReadByte();
                    this.analogi[(int) i].ognNr = this.fRead.ReadByte();
                    if (versionZero == 1)
                    {
                        this.analogi[(int) i].adr = this.fRead.ReadString();
                    }
                    else
                    {
                        adr = new string(this.fRead.ReadChars(11));
                        this.analogi[(int) i].adr = this.TrimEndZeroes(adr);
                    }
                    this.analogi[(int) i].mul = this.fRead.ReadDouble();
                    this.analogi[(int) i].shift = this.fRead.ReadDouble();
                    if (versionZero == 1)
                    {
                        this.analogi[(int) i].phUnit = this.fRead.ReadString();
                    }
                    else
                    {
                        unit = new string(this.fRead.ReadChars(10));
                        this.analogi[(int) i].phUnit = this.TrimEndZeroes(unit);
                    }
                }
                // Two-state descriptors follow, with no scaling or unit fields.
                for (j = 0; j < this.head.dwCnt; j += 1)
                {
                    this.dwustany[(int) j] = new RgsDwDesc();
                    if (versionZero == 1)
                    {
                        this.dwustany[(int) j].name = this.fRead.ReadString();
                    }
                    else
                    {
                        name3 = new string(this.fRead.ReadChars(100));
                        this.dwustany[(int) j].name = this.TrimEndZeroes(name3);
                    }
                    this.dwustany[(int) j].saNr = this.fRead.ReadByte();
                    this.dwustany[(int) j].ognNr = this.fRead.ReadByte();
                    if (versionZero == 1)
                    {
                        this.dwustany[(int) j].adr = this.fRead.ReadString();
                    }
                    else
                    {
                        adr2 = new string(this.fRead.ReadChars(11));
                        this.dwustany[(int) j].adr = this.TrimEndZeroes(adr2);
                    }
                }
            }
            // The int casts are within range because ChannelCountsFit capped the counts by the
            // remaining file length and the packet size by int.MaxValue.
            this.packetSize = this.getPacketSize((int) this.head.anCnt, (int) this.head.dwCnt);
            // After the descriptor loops, the stream position is exactly the header length.
            this.headSize = this.fRead.BaseStream.Position;
            this.packetsInFile = this.getPacketCount((int) this.head.anCnt, (int) this.head.dwCnt, this.headSize, this.fRead.BaseStream.Length);
            return true;
        }

        /// <summary>
        /// Creates the text file and writes its header: the source file, the exported begin and
        /// end time, a line per signal (address, name, unit) and the column titles. The writer
        /// owns its file, so CleanFiles closes it whatever else it closes first.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool PrepareDstFile()
        {
            try
            {
                this.fWrite = new StreamWriter(this.PathDest, false, Encoding.GetEncoding(0x4e2));
            }
            catch (Exception)
            {
                return false;
            }
            // The begin and end shown are the resolved bounds. In ExportAction(long, ...) these
            // are the requested times unless they were 0.
            this.fWrite.WriteLine(this.mres.GetString("RecToTxt_Header"), this.PathSource,
                MPlot.formatTime(this.begTsec, (ushort) this.begTmsec), MPlot.formatTime(this.endTsec, (ushort) this.endTmsec));
            // Builds the column-title row in parallel with the per-signal lines, so its column
            // order matches what WriteOnePacket writes.
            StringBuilder cols = new StringBuilder(this.mres.GetString("RecToTxt_Time"));
            foreach (RgsAnDesc a in this.analogi)
            {
                this.fWrite.WriteLine("{0}\t{1}\t{2}", a.adr, a.name, a.phUnit);
                // Each signal gets two columns: its address over the value, and the flag title
                // formatted with the address over the flag byte.
                cols.Append("\t" + a.adr + "\t").AppendFormat(this.mres.GetString("RecToTxt_Flags"), a.adr);
            }
            foreach (RgsDwDesc d in this.dwustany)
            {
                this.fWrite.WriteLine("{0}\t{1}", d.adr, d.name);
                cols.Append("\t" + d.adr + "\t").AppendFormat(this.mres.GetString("RecToTxt_Flags"), d.adr);
            }
            this.fWrite.WriteLine(cols.ToString());
            return true;
        }

        /// <summary>
        /// Writes one sample as a line: its time, then for each analog the physical value
        /// (val * mul + shift) and the flag byte, then for each two-state signal 0 or 1 (flag bit 2
        /// is the value 1) and the flag byte.
        /// </summary>
        private void WriteOnePacket(SingleImg img)
        {
            int i;
            this.fWrite.Write(MPlot.formatTime(img.sec, img.msec));
            for (i = 0; i < img.analogs.Length; i++)
            {
                // The scaled value is computed in double and then cast to float before formatting.
                // For example, val 2.0, mul 0.5 and shift 1 writes 2.
                this.fWrite.Write("\t{0}\t{1}", (float) (img.analogs[i].val * this.analogi[i].mul + this.analogi[i].shift), img.analogs[i].wiar);
            }
            for (i = 0; i < img.dwustans.Length; i++)
            {
                // The flag byte is written whole after the derived 0/1, so other bits stay
                // visible.
                this.fWrite.Write("\t{0}\t{1}", ((img.dwustans[i].wiar & 2) != 0) ? 1 : 0, img.dwustans[i].wiar);
            }
            this.fWrite.WriteLine();
        }

        /// <summary>
        /// Both bounds are inclusive to the millisecond. With begin 10 s 500 ms, a packet at 10 s
        /// 499 ms is rejected and one at 10 s 500 ms is kept. Milliseconds matter only when the
        /// second equals a bound.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool IsPacketInTimeRange(long sec, ushort msec)
        {
            if (sec < this.begTsec)
            {
                return false;
            }
            if (sec > this.endTsec)
            {
                return false;
            }
            if ((sec == this.begTsec) && (msec < this.begTmsec))
            {
                return false;
            }
            if ((sec == this.endTsec) && (msec > this.endTmsec))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads packetsInFile packets in sequence from where PrepareSourceFile stopped and writes
        /// them as text lines.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool ExportToFile()
        {
            uint z;
            int k;
            // A single SingleImg is reused for every packet, with its arrays sized once from the
            // header counts.
            SingleImg img = null;
            img = new SingleImg();
            img.analogs = new floatV[this.head.anCnt];
            for (z = 0; z < this.head.anCnt; z += 1)
            {
                img.analogs[(int) z] = new floatV();
            }
            img.dwustans = new DigitalValue[this.head.dwCnt];
            for (k = 0; k < this.head.dwCnt; k++)
            {
                img.dwustans[k] = new DigitalValue();
            }
            bool bInTime = false;
            long i = 0L;
            while (i < this.packetsInFile)
            {
                try
                {
                    // Field order matches the layout counted in getPacketSize; a mismatch would
                    // shift every later packet.
                    img.sec = this.fRead.ReadInt32();
                    img.msec = this.fRead.ReadUInt16();
                    for (z = 0; z < this.head.anCnt; z += 1)
                    {
                        img.analogs[(int) z].val = this.fRead.ReadSingle();
                        img.analogs[(int) z].wiar = this.fRead.ReadByte();
                    }
                    for (k = 0; k < this.head.dwCnt; k++)
                    {
                        img.dwustans[k].wiar = this.fRead.ReadByte();
                    }
                }
                catch (IOException)
                {
                    return false;
                }
                // Packets before the range are read and skipped. The first out-of-range packet
                // after an in-range one ends the export with true, so later packets are not read
                // even if their times would fit.
                if (!this.bExportAll)
                {
                    bool bIsInTime = this.IsPacketInTimeRange(img.sec, img.msec);
                    if (bIsInTime)
                    {
                        bInTime = true;
                        this.WriteOnePacket(img);
                    }
                    else if (bInTime)
                    {
                        return true;
                    }
                }
                else
                {
                    this.WriteOnePacket(img);
                }
                i += 1L;
            }
            return true;
        }

        /// <summary>
        /// Parses the same header and descriptors with its own local reader, then loads every
        /// packet into images. It does not use finStream or fRead and closes its reader before
        /// returning.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool ReadSrc(string fName)
        {
            BinaryReader br;
            int i;
            uint z;
            uint j;
            int k;
            bool ret;
            int num6;
            int num7;
            FileStream fs = null;
            br = null;
            int noImg;
            sbyte ver;
            long cnt;
            string tmpName2 = null;
            string tmpName = null;
            string mark = null;
            string name3 = null;
            string name4 = null;
            string adr4 = null;
            string unit3 = null;
            string adr5 = null;
            fs = null;
            br = null;
            this.head = new FileHeader();
            cnt = 0L;
            // ver starts at 1 and drops to 0 only for a recognised mark. Otherwise cnt stays 0,
            // images ends up empty and the method still returns true.
            ver = 1;
            br = null;
            fs = null;
            i = -1;
            this.analogi = null;
            this.dwustany = null;
            this.head.anCnt = 0;
            this.head.dwCnt = 0;
            this.head.bTime = 0L;
            this.head.bMsec = 0;
            this.head.eTime = 0L;
            this.head.eMsec = 0;
            if (fName == null)
            {
                return false;
            }
            try
            {
                fs = new FileStream(fName, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (Exception)
            {
                return false;
            }
            br = new BinaryReader(fs, Encoding.GetEncoding(0x4e2));
            if (br != null)
            {
                tmpName2 = "RSDBG";
                tmpName = "EST01";
                mark = new string(br.ReadChars(6));
                this.head.mark = this.TrimEndZeroes(mark);
                if (string.Compare(this.head.mark, tmpName2) == 0)
                {
                    i = 0;
                }
                if (string.Compare(this.head.mark, tmpName) == 0)
                {
                    i = 1;
                }
                // Here i holds the format: 1 for EST01 and 0 for RSDBG, matching versionZero in
                // PrepareSourceFile.
                if (i != -1)
                {
                    ver = 0;
                    if (i == 1)
                    {
                        this.head.name = br.ReadString();
                    }
                    else
                    {
                        name3 = new string(br.ReadChars(0x15));
                        this.head.name = this.TrimEndZeroes(name3);
                    }
                    this.head.anCnt = br.ReadUInt32();
                    this.head.dwCnt = br.ReadUInt32();
                    this.head.bTime = br.ReadInt32();
                    this.head.bMsec = br.ReadUInt16();
                    this.head.eTime = br.ReadInt32();
                    this.head.eMsec = br.ReadUInt16();
                }
            }
            if (ver == 0)
            {
                // Same guard as in PrepareSourceFile; it also closes the local reader, which no
                // field refers to.
                if (!this.ChannelCountsFit(this.head.anCnt, this.head.dwCnt, br.BaseStream))
                {
                    br.Close();
                    return false;
                }
                this.analogi = new RgsAnDesc[this.head.anCnt];
                this.dwustany = new RgsDwDesc[this.head.dwCnt];
                if (((this.analogi.Length != 0) || (this.head.anCnt == 0)) && ((this.dwustany.Length != 0) || (this.head.dwCnt == 0)))
                {
                    for (z = 0; z < this.head.anCnt; z += 1)
                    {
                        this.analogi[(int) z] = new RgsAnDesc();
                        if (i == 1)
                        {
                            this.analogi[(int) z].name = br.ReadString();
                        }
                        else
                        {
                            name4 = new string(br.ReadChars(100));
                            this.analogi[(int) z].name = this.TrimEndZeroes(name4);
                        }
                        this.analogi[(int) z].saNr = br.ReadByte();
                        this.analogi[(int) z].ognNr = br.ReadByte();
                        if (i == 1)
                        {
                            this.analogi[(int) z].adr = br.ReadString();
                        }
                        else
                        {
                            adr4 = new string(br.ReadChars(11));
                            this.analogi[(int) z].adr = this.TrimEndZeroes(adr4);
                        }
                        this.analogi[(int) z].mul = br.ReadDouble();
                        this.analogi[(int) z].shift = br.ReadDouble();
                        if (i == 1)
                        {
                            this.analogi[(int) z].phUnit = br.ReadString();
                        }
                        else
                        {
                            unit3 = new string(br.ReadChars(10));
                            this.analogi[(int) z].phUnit = this.TrimEndZeroes(unit3);
                        }
                    }
                    for (j = 0; j < this.head.dwCnt; j += 1)
                    {
                        this.dwustany[(int) j] = new RgsDwDesc();
                        if (i == 1)
                        {
                            this.dwustany[(int) j].name = br.ReadString();
                        }
                        else
                        {
                            name3 = new string(br.ReadChars(100));
                            this.dwustany[(int) j].name = this.TrimEndZeroes(name3);
                        }
                        this.dwustany[(int) j].saNr = br.ReadByte();
                        this.dwustany[(int) j].ognNr = br.ReadByte();
                        if (i == 1)
                        {
                            this.dwustany[(int) j].adr = br.ReadString();
                        }
                        else
                        {
                            adr5 = new string(br.ReadChars(11));
                            this.dwustany[(int) j].adr = this.TrimEndZeroes(adr5);
                        }
                    }
                }
                long num = br.BaseStream.Length;
                long num2 = br.BaseStream.Position;
                // cnt is 0 when the data part is not a whole number of packets, which leaves
                // images empty.
                cnt = this.getPacketCount((int) this.head.anCnt, (int) this.head.dwCnt, num2, num);
            }
            int num4 = (int) cnt;
            this.images = new SingleImg[num4];
            for (num7 = 0; num7 < this.images.Length; num7 += 1)
            {
                this.images[num7] = new SingleImg();
            }
            // Every slot is filled first with time 0, value 0 and flag 0x20, so a slot left unread
            // by the loop below keeps these values.
            for (noImg = 0; noImg < num4; noImg += 1)
            {
                this.images[noImg].sec = 0L;
                this.images[noImg].msec = 0;
                this.images[noImg].analogs = new floatV[this.head.anCnt];
                if ((this.images[noImg].analogs.Length == 0) && (this.head.anCnt > 0))
                {
                    br.Close();
                    return false;
                }
                for (j = 0; j < this.head.anCnt; j += 1)
                {
                    this.images[noImg].analogs[(int) j] = new floatV();
                    this.images[noImg].analogs[(int) j].val = 0f;
                    this.images[noImg].analogs[(int) j].wiar = 0x20;
                }
                this.images[noImg].dwustans = new DigitalValue[this.head.dwCnt];
                if ((this.images[noImg].dwustans.Length == 0) && (this.head.dwCnt > 0))
                {
                    br.Close();
                    return false;
                }
                for (k = 0; k < this.head.dwCnt; k += 1)
                {
                    this.images[noImg].dwustans[k] = new DigitalValue();
                    this.images[noImg].dwustans[k].wiar = 0x20;
                }
            }
            for (int noPacket = 0; noPacket < num4; noPacket += 1)
            {
                try
                {
                    this.images[noPacket].sec = br.ReadInt32();
                    this.images[noPacket].msec = br.ReadUInt16();
                    for (j = 0; j < this.head.anCnt; j += 1)
                    {
                        this.images[noPacket].analogs[(int) j].val = br.ReadSingle();
                        this.images[noPacket].analogs[(int) j].wiar = br.ReadByte();
                    }
                    for (num6 = 0; num6 < this.head.dwCnt; num6 += 1)
                    {
                        this.images[noPacket].dwustans[num6].wiar = br.ReadByte();
                    }
                }
                catch (IOException)
                {
                    // On a short read the loop stops and the method still returns true, with the
                    // remaining images at their defaults.
                    break;
                }
            }
            ret = true;
            br.Close();
            return ret;
        }

        /// <summary>
        /// Only a true disposing argument closes the streams, through ReleaseFiles and CleanFiles.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseFiles();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Tells the runtime not to run a finalizer for this object, since the streams are
            // already closed here.
            GC.SuppressFinalize(this);
        }
    }
}
