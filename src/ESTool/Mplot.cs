/*
 * Records or replays a time series of analog and two-state samples and draws them as trends in a
 * WinForms control. In recording mode, Init creates the file and writes its header, start sets up
 * a buffer of regLen samples and a 500 ms repaint timer, and addData puts each sample in that
 * ring, appends it to the file and rewrites the header end time. In history mode, Init reads the
 * header and signal catalog, and readToBuf fills the same buffer from a chosen packet with a step;
 * paging and zooming call it again. Painting goes through drawTrends into a back-buffer bitmap,
 * using the pointer, view window and Y range held in fields that the mouse and keyboard handlers
 * change.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Threading;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Microsoft.Win32;

namespace ESTool
{
public partial class MPlot : System.Windows.Forms.UserControl
{
    /// <summary>
    /// Raster-operation codes for GDI SetROP2 and the solid style for CreatePen, named after the
    /// gdi32 functions imported below.
    /// </summary>
    private static int _R2_NOT = 6;
    private static int _R2_COPYPEN = 13;
    private static int _R2_XORPEN = 7;
    private static int _PS_SOLID = 0;
    [DllImport("gdi32.DLL", CallingConvention=CallingConvention.StdCall)]
    private static extern int SetROP2(IntPtr hDC, int nDrawMode);
    [DllImport("gdi32.DLL", CallingConvention=CallingConvention.StdCall)]
    private static extern IntPtr CreatePen(int penStyle, int penWidth, int penColor);
    [DllImport("gdi32.DLL", CallingConvention=CallingConvention.StdCall)]
    private static extern bool MoveToEx(IntPtr hDC, int x, int y, IntPtr lpPoint);
    [DllImport("gdi32.DLL", CallingConvention=CallingConvention.StdCall)]
    private static extern bool LineTo(IntPtr hDC, int x, int y);
    [DllImport("gdi32.dll", CallingConvention=CallingConvention.StdCall)]
    private static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);
    [DllImport("gdi32.dll", CallingConvention=CallingConvention.StdCall)]
    private static extern bool DeleteObject(IntPtr hObject);
    /// <summary>
    /// Started only by start in recording mode; each tick repaints the control, and the sixth tick
    /// also fits the Y range to the data seen so far.
    /// </summary>
    private System.Windows.Forms.Timer redrawTimer = new System.Windows.Forms.Timer();
            private System.ComponentModel.Container components=null;
            private System.Resources.ResourceManager mres;
            /// <summary>
            /// Running extremes of analog values with none of bits 3, 4 or 5 set in their flag
            /// byte; they start at 0 and 1 and only move outward, so setMinMaxByRegistration treats
            /// exactly 0 and 1 as no data.
            /// </summary>
            private double maksimum;
            private double minimum;
            /// <summary>
            /// Set to 1 at the start of Init and back to 0 only when it succeeds, so a file that
            /// cannot be opened or parsed leaves drawTrends showing the error screen with the file
            /// name.
            /// </summary>
            private sbyte error;
            /// <summary>
            /// packetSize and packetsInFile are refreshed by refreshReadFileInfo from the header
            /// counts and the current file length; beginPacket and endPacket bound the file span
            /// last read by readToBuf.
            /// </summary>
            private int packetSize;
            private long packetsInFile;
            private long beginPacket;
            private long endPacket;
            /// <summary>
            /// In history mode the byte offset of the first packet (header plus catalog); in
            /// recording mode writeHead sets it to the file length after each header rewrite.
            /// </summary>
            private int headSize;
            /// <summary>
            /// Packets advanced per displayed sample in history mode: 1 shows every packet, 2 every
            /// second one; zoomIn, zoomOut and toNormal change it.
            /// </summary>
            private int rStep;
            /// <summary>
            /// 1 in recording mode, 0 in history mode; every file-writing method returns early when
            /// it is 0.
            /// </summary>
            private sbyte write;
            private RgsAnDesc[] analogi;
            private RgsDwDesc[] dwustany;
            /// <summary>
            /// Buffer of regLen slots: in recording mode a ring whose oldest slot is beginIndex, in
            /// history mode filled from slot 0 with beginIndex left at 0.
            /// </summary>
            private SingleImg[] images;
            private int beginIndex;
            private int endIndex;
            private sbyte isok;
            /// <summary>
            /// regLen is the buffer capacity (1024 from the constructor); pCount counts every
            /// sample added in recording mode, so it keeps growing past regLen once the ring wraps.
            /// </summary>
            private int regLen;
            private int pCount;
            /// <summary>
            /// One display setting per signal, analogs first and two-state signals after them,
            /// indexed the same way by getEnabled, setColor and the other accessors.
            /// </summary>
            private LineCfg[] lines;
            private RgsHdr head;
            private FileStream fStream;
            private BinaryWriter fWrite;
            private BinaryReader fRead;
            private string regFileName;
            /// <summary>
            /// Set by start in recording mode and cleared by stop; fma uses it to decide whether
            /// disposal must stop the recording.
            /// </summary>
            private bool bLiveStarted;
            private bool bIsPrinting;
            private double minY;
            private double maxY;
            private bool m_bDataValid;
            private bool m_bHist;
            private bool m_bSymmetricY;
            /// <summary>
            /// Timer ticks since start or InitView; only the tick that reads 5 triggers the
            /// automatic Y fit.
            /// </summary>
            private uint m_nRedrawNo;
            /// <summary>
            /// probeBegin and windowLen pick the buffer indices spread across the plot width;
            /// viewLen is the full width in samples that restoreFull brings back. Ex: probeBegin
            /// 256 and windowLen 512 show samples 256..767.
            /// </summary>
            private int probeBegin;
            private int viewLen;
            private int windowLen;
            /// <summary>
            /// Corners of the mouse selection in client pixels: ruly and rulx are set on button
            /// down, rlry and rlrx on each mouse move.
            /// </summary>
            private int rlry;
            private int rlrx;
            private int ruly;
            private int rulx;
            /// <summary>
            /// Number of description boxes laid out by the last drawTrends; OnMouseUp tests clicks
            /// against that many enRects.
            /// </summary>
            private int nDescRects;
            /// <summary>
            /// Buffer index under the red pointer line; drawTrends sets maxP to the samples
            /// available and keeps pointerPos within 0..maxP-1.
            /// </summary>
            private int pointerPos;
            /// <summary>
            /// Divisions on each axis, kept between 1 and 15 by setGridY and setGridX.
            /// </summary>
            private int gridY;
            private int gridX;
            private int maxP;
            private bool white;
            private bool grid;
            private bool isPrinted;
            /// <summary>
            /// In recording mode, while true the pointer follows the newest sample and the
            /// pointer-moving methods do nothing; rescaleX clears it.
            /// </summary>
            private bool lastProbe;
            /// <summary>
            /// isRectBegin marks a selection started by a press inside the plot, isRectDraw that a
            /// frame is on screen and must be erased, isRectX that the selection runs along X (left
            /// button) rather than Y (right button).
            /// </summary>
            private bool isRectBegin;
            private bool isRectDraw;
            private bool isRectX;
            /// <summary>
            /// Plot corners, recomputed by every drawTrends from the control size; mouse handlers,
            /// rescaleX and rescaleY use the values from the last paint.
            /// </summary>
            private int lry;
            private int lrx;
            private int uly;
            private int ulx;
            /// <summary>
            /// Rebuilt on each paint: one description box and one 16x16 check-box area per signal,
            /// stacked 40 pixels apart to the right of the plot.
            /// </summary>
            private Rectangle[] descRects;
            private Rectangle[] enRects;
            private Bitmap bmpError;
            private Bitmap bmpWhiteCheckbox;
            private Bitmap bmpGreenCheckbox;
            /// <summary>
            /// drawTrends paints into this bitmap through BufferGraphics before copying it to the
            /// screen; OnResize replaces both to match the control size.
            /// </summary>
            private System.Drawing.Bitmap BackBuffer;
            private System.Drawing.Graphics BufferGraphics;
            /// <summary>
            /// First and last sample times in view, updated by drawTrends and read through the
            /// GetStartTimeViewed and GetEndTimeViewed getters.
            /// </summary>
            private long startTimeViewedSec;
            private long endTimeViewedSec;
            private ushort startTimeViewedMSec;
            private ushort endTimeViewedMSec;

    public NotifyMethods pNotify;

    /// <summary>
    /// Releases the back buffer and its Graphics, then in history mode closes the file, and in
    /// recording mode, if live, stops the recording, which rewrites the header before closing.
    /// </summary>
    private void fma()
    {
        System.IDisposable _dispose;
            if (BackBuffer!=null) 
                if ((_dispose=((System.IDisposable)BackBuffer))!=null) {
                    _dispose.Dispose();;
                }
            if (BufferGraphics!=null) if ((_dispose=((System.IDisposable)BufferGraphics))!=null) {
                _dispose.Dispose();;
            }
            if (write==0)
                closeReg();
            else if (bLiveStarted)
            {
                this.stop();
                bLiveStarted = false;
            }
    }

        /// <summary>
        /// With A_0 true runs fma first, and the finally makes the base disposal happen even when
        /// fma throws.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose(bool A_0)
        {
            if (A_0)
                try
                    {
                        this.fma();
                    }
                finally
                    {
                        base.Dispose(true);
                    }
            else
                base.Dispose(false);
        }


/// <summary>
/// Builds the control, its back buffer and embedded check-box and error bitmaps, then opens the
/// file through Init with a 1024-sample buffer; InitView runs only when Init succeeds. If any step
/// throws, the finally disposes the base control before the exception leaves.
/// </summary>
public MPlot([MarshalAs(UnmanagedType.U1)]
bool bHist, string fName, System.Resources.ResourceManager rm)
    {
        bool value;
        value = false;
        try {
        InitializeComponent();

        mres = rm;

        // With AllPaintingInWmPaint and UserPaint set below, the control paints everything itself
        // in OnPaint and the background is not erased separately, which keeps the trends from
        // flickering.
        this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);

        // Disable Windows Default background paint to double-buffer.
        this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

        this.SetStyle(ControlStyles.UserPaint, true);
        this.SetStyle(ControlStyles.DoubleBuffer, true);

        // The first back buffer takes the size set by InitializeComponent (300 by 300); OnResize
        // replaces it when the control is sized.
        BackBuffer = new System.Drawing.Bitmap(this.Width, this.Height);
        BufferGraphics = System.Drawing.Graphics.FromImage(BackBuffer);
            Assembly _compAsm;
            Stream str;

            _compAsm = System.Reflection.Assembly.GetExecutingAssembly();

            str = null;
            // Resources are looked up by manifest name; a missing name gives a null stream, the
            // Bitmap constructor then throws, and the finally below disposes the control.
            str = _compAsm.GetManifestResourceStream("WhiteCheckBox.bmp");
            bmpWhiteCheckbox = new Bitmap(str);

            str = _compAsm.GetManifestResourceStream("GreenCheckBox.bmp");
            bmpGreenCheckbox = new Bitmap(str);

            str = _compAsm.GetManifestResourceStream("important.png");
            bmpError = new Bitmap(str);

        // inicjalizacja wyglądu
        if (this.Init(1024, bHist, fName))
            this.InitView();

    // Each instance has its own redrawTimer, so stopping one plot leaves the others refreshing.
    redrawTimer.Tick += new EventHandler(RedrawTimerFunction);
    // Interval in milliseconds; the timer is started only by start in recording mode and stopped
    // by stop.
    redrawTimer.Interval = 500;
    this.bLiveStarted =  false;
        value = true;
        }
        finally {
        // value becomes true only after every step above has completed, so a throw anywhere
        // disposes the partly built control.
        if (! value) base.Dispose(true);
        }
    
    }

    /// <summary>
    /// The getters report the time range drawTrends last found in view; before the first paint they
    /// are 0.
    /// </summary>
    public long GetStartTimeViewedSec()
    {
        return this.startTimeViewedSec;
    }
    public ushort GetStartTimeViewedMSec()
    {
        return this.startTimeViewedMSec;
    }
    public long GetEndTimeViewedSec()
    {
        return this.endTimeViewedSec;
    }
    public ushort GetEndTimeViewedMSec()
    {
        return this.endTimeViewedMSec;
    }

    /// <summary>
    /// Post-increments the tick counter, so the sixth tick after start (about 3 seconds at 500 ms)
    /// fits the Y range to the recorded extremes once; every tick invalidates to repaint the live
    /// trend.
    /// </summary>
    public void RedrawTimerFunction(object A_0, System.EventArgs A_1)
    {
        uint _m_nRedrawNo;
        _m_nRedrawNo = m_nRedrawNo++;
        if (_m_nRedrawNo == 5)
            this.setMinMaxByRegistration();                       // domyślna wartość min i max
        this.Invalidate();
    }
    /// <summary>
    /// Returns the text before the first '\0', dropping it and everything after: "EST01\0" gives
    /// "EST01", "AB\0CD" gives "AB"; a string with no '\0' comes back whole.
    /// </summary>
    public string TrimEndZeroes(string str)
    {
        int i;
        StringBuilder sb = null;
        for (i = 0; i < str.Length; i++)
            if (str[i] == '\0') {
                break;}
        sb = new StringBuilder(str, 0, i, i);
        string rc = sb.ToString();
        return rc;
    }

    /// <summary>
    /// Resets the view to defaults: a 1024-sample window, pointer at 0, 5x5 grid, black background,
    /// following the newest sample. In history mode it loads from the first packet and fits Y to
    /// the data. m_bDataValid stays false until the end, and the mouse handlers act only once it is
    /// true.
    /// </summary>
    public void InitView()
    {
        bIsPrinting = false;
        m_nRedrawNo = 0;
        m_bDataValid = false;
        m_bSymmetricY = false;
        probeBegin = 0;
        windowLen = 1024;
        viewLen = 1024;
        ruly = 0;rulx = 0;rlry = 0;rlrx = 0;
        nDescRects = 0;
        minY = 0.0;
        maxY = 1.0;
        pointerPos = 0;
        maxP = 0;
        gridX = 5;
        gridY = 5;
        grid = true;
        white = false;
        isPrinted = false;
        lastProbe = true;

        isRectDraw = false;
        isRectBegin = false;
        if (m_bHist)
        {
            // Starts at packet 0 with step 1, so every packet is shown until the user zooms out.
            readToBuf(0, 1);
            setMinMaxByRegistration();                       // domyślna wartość min i max
        }
        m_bDataValid = true;
        redraw();                                   // wyświetlenie
    }

    /// <summary>
    /// Header times are seconds and milliseconds counted from 1970, the form formatTime expects.
    /// </summary>
    public ushort getEndTimeMsec()
    {
        return head.eMsec;
    }

    public long getEndTimeSec()
    {
        return head.eTime;
    }

    public ushort getBeginTimeMsec()
    {
        return head.bMsec;
    }

    public long getBeginTimeSec()
    {
        return head.bTime;
    }

    /// <summary>
    /// Flips whether signal idx is drawn; an out-of-range index reads as false and setEnabled then
    /// ignores it.
    /// </summary>
    public void changeEnabled(uint idx)
    {
        bool val;
        val = getEnabled(idx);
        if (val)
            val = false;
        else
            val = true;
        setEnabled(idx, val);
    }

    // pobieranie informacji, czy linia ma być wyświetlana
    [return: MarshalAs(UnmanagedType.U1)]
    public bool getEnabled(uint idx)
    {
        // Indices at or past anCnt+dwCnt, or calls made before start created lines, read as not
        // enabled.
        if (idx < 0 || lines == null) return false;
        if (idx >= head.anCnt + head.dwCnt) return false;
        return lines[(int)idx].enabled;
    }

    // zmiana flagi WYWIETLONE dla danej linii
    public void setEnabled(uint idx, [MarshalAs(UnmanagedType.U1)] bool en)
    {
        if (idx < 0 || lines == null) return;
        if (idx >= head.anCnt + head.dwCnt) return;
        lines[(int)idx].enabled = en;
    }

    public void setColor(uint idx, int col_R, int col_G, int col_B)
    {
        if (idx < 0 || lines == null) return;
        if (idx >= head.anCnt + head.dwCnt) return;
        // Colour is stored as separate components; getColor rebuilds an opaque colour from them.
        lines[(int)idx].color_R = col_R;
        lines[(int)idx].color_G = col_G;
        lines[(int)idx].color_B = col_B;
    }

    public void setLineStyle(uint idx, LineStyle ls)
    {
        if (idx < 0 || lines == null) return;
        if (idx >= head.anCnt + head.dwCnt) return;
        // A style ordered before Solid or at or after Custom is stored as Solid.
        if (ls < LineStyle.Solid || ls >= LineStyle.Custom) { lines[(int)idx].lineStyle = LineStyle.Solid; return; }
        lines[(int)idx].lineStyle = ls;
    }

    public LineStyle getLineStyle(uint idx)
    {
        if (idx < 0 || lines == null) return LineStyle.Solid;
        if (idx >= head.anCnt + head.dwCnt) return LineStyle.Solid;
        return lines[(int)idx].lineStyle;
    }

    public void setWidth(uint idx, byte width)
    {
        if (idx < 0 || lines == null) return;
        if (idx >= head.anCnt + head.dwCnt) return;
        // Width is clamped to 1..10 pixels: 0 becomes 1, 25 becomes 10.
        if (width == 0) lines[(int)idx].width = 1; else if (width > 10) lines[(int)idx].width = 10; else lines[(int)idx].width = width;
    }

    public byte getWidth(uint idx)
    {
        if (idx < 0 || lines == null) return 1;
        if (idx >= head.anCnt + head.dwCnt) return 1;
        return lines[(int)idx].width;
    }

    public Color getColor(uint idx)
    {
        if (idx < 0 || lines == null) return Color.White;
        if (idx >= head.anCnt + head.dwCnt) return Color.White;

        return Color.FromArgb(lines[(int)idx].color_R, lines[(int)idx].color_G, lines[(int)idx].color_B);
    }

    // pobranie długości danych
    public int getDataLen()
    {
        // Samples held in the buffer: pCount until the ring fills, then regLen. Ex regLen 1024:
        // 300 after 300 samples, 1024 after 5000.
        if (pCount < regLen) return pCount; else return regLen;
    }

    public int getCount()
    {
        return pCount;
    }

    // pobranie statusu
    public sbyte isOK()
    {
        // 1 after a successful Init, 0 before it and after a failed one.
        return isok;
    }

    // pobranie sumarycznej liczby sygnałów
    public int getSygCnt()
    {
        // Total signal count, also the number of description boxes drawTrends lays out.
        return (int)(head.anCnt + head.dwCnt);
    }

    // zapis nagłówka do pliku, przesuwa wskaźnik w pliku na początek
    public void writeHead()
    {
        int i;
        byte[] b = null;

        if (fWrite == null) return;
        if (write == 0) return;

        // Layout: a 6-byte mark (5 characters and a zero byte), the name as a length-prefixed
        // string, the analog and two-state counts, then begin and end times, each as Int32 seconds
        // and UInt16 milliseconds; Init reads the same order.
        fWrite.Seek(0, SeekOrigin.Begin);
        b = new Byte[6];
        for (i = 0; i < 5; i++)
            b[i] = (byte)(head.mark[i]);
        b[i] = 0;
        fWrite.Write(b, 0, 6);
        fWrite.Write(head.name);
        fWrite.Write(head.anCnt);
        fWrite.Write(head.dwCnt);
        fWrite.Write((Int32)(head.bTime));
        fWrite.Write(head.bMsec);
        fWrite.Write((Int32)(head.eTime));
        fWrite.Write(head.eMsec);

        // After rewriting the header in place the writer goes back to the end so the next packet
        // is appended; headSize then equals the file length.
        fWrite.Seek(0, SeekOrigin.End);
        headSize = (int)fWrite.BaseStream.Position;
    }

    // zapis opisu do pliku
    public void writeCat()
    {
        int i;
        string tez, jf, ncn;

        if (fWrite == null) return;
        if (write == 0) return;

        // The catalog starts at headSize, so this must follow a writeHead made while the file
        // holds only the header; start calls them in that order right after Init.
        fWrite.Seek((int)headSize, SeekOrigin.Begin);
        // Per analog: name, saNr, ognNr, adr, mul, shift and unit; per two-state signal: name,
        // saNr, ognNr and adr. Null strings go out as empty ones, and Init reads this sequence
        // back.
        for (i = 0; i < analogi.Length; i++)
        {
            if (analogi[i].name == null) ncn = String.Empty; else ncn = analogi[i].name;
            fWrite.Write(ncn);
            fWrite.Write(analogi[i].saNr);
            fWrite.Write(analogi[i].ognNr);
            fWrite.Write(analogi[i].adr);
            fWrite.Write(analogi[i].mul);
            fWrite.Write(analogi[i].shift);
            if (analogi[i].phUnit == null) jf = String.Empty; else jf = analogi[i].phUnit;
            fWrite.Write(jf);
        }
        for (i = 0; i < dwustany.Length; i++)
        {
            if (dwustany[i].name == null) tez = String.Empty; else tez = dwustany[i].name;
            fWrite.Write(tez);
            fWrite.Write(dwustany[i].saNr);
            fWrite.Write(dwustany[i].ognNr);
            fWrite.Write(dwustany[i].adr);
        }
        fWrite.Seek(0, SeekOrigin.End);
    }

    // zamknięcie pliku rejestratora
    public void closeReg()
    {
        // Closing the writer or reader also closes the FileStream under it; closing that stream
        // again afterwards raises no error.
        if (fWrite != null) fWrite.Close();
        if (fRead != null) fRead.Close();
        if (fStream != null) fStream.Close();
    }

    // zapisanie do pliku pojedynczego zapisu
    public void writeImg(int nr)
    {
        // Appends slot nr as one packet (Int32 seconds, UInt16 milliseconds, value and flag byte
        // per analog, flag byte per two-state signal), the layout getPacketSize sizes and
        // readToBuf reads. The header end time then becomes this sample's time and is rewritten,
        // so the header carries the latest sample time after every write.
        if (write == 0) return;
        if (nr < 0) return;
        if (nr >= regLen) return;
        if (fWrite == null) return;

        fWrite.Seek(0, SeekOrigin.End);
        fWrite.Write((Int32)images[nr].sec);
        fWrite.Write(images[nr].msec);
        for (int i = 0; i < images[nr].analogs.Length; i++)
        {
            fWrite.Write(images[nr].analogs[i].val);
            fWrite.Write(images[nr].analogs[i].wiar);
        }
        for (int i = 0; i < images[nr].dwustans.Length; i++)
        {
            fWrite.Write(images[nr].dwustans[i].wiar);
        }
        head.eTime = images[nr].sec;
        head.eMsec = images[nr].msec;
        this.writeHead();
    }

    // rozmiar jednego pakietu danych
    public int getPacketSize(int anCnt, int dwCnt)
    {
        int size;

        if (anCnt < 0 || dwCnt < 0) return 0;
        size = 0;
        // Ex anCnt 2, dwCnt 3: 4 + 2 + 2*5 + 3 = 19 bytes per packet.
        size += 4;              // timeStamp         4B
        size += 2;              // timeStampMsec     2B
        size += (anCnt * 5);    // Sygnały analogowe 5B = 4B (wart) + 1B (wiarygodność)
        size += dwCnt;          // Sygnały dwustanowe 1B = 1B (wiarygodność)
        return size;
    }

    // rozmiar w pakietach identyfikacyjnych
    public long getPacketCount(int anCnt, int dwCnt, long headerSize, long fileSize)
    {
        long rc;
        // Whole packets after the header, or 0 if the bytes do not divide evenly. Ex fileSize
        // 1000, headerSize 50, packetSize 19: 950/19 = 50 with no remainder, so 50; at fileSize
        // 1001 the remainder is 1 and the result is 0.
        long restFileSize = fileSize - headerSize;
        int packetSize = this.getPacketSize(anCnt, dwCnt);
        long count = restFileSize / packetSize;

        if ((restFileSize % packetSize) != 0) rc = 0;
        else rc = count;

        return rc;
    }


    public void refreshReadFileInfo()
    {
        // Needs fRead, so it works only in history mode; readers call it first so a file still
        // growing is counted at its current length.
        packetSize = getPacketSize((int)head.anCnt, (int)head.dwCnt);
        int fileSize = (int)fRead.BaseStream.Length;
        packetsInFile = getPacketCount((int)head.anCnt, (int)head.dwCnt, headSize, fileSize);
    }

    // zatrzymanie zapisu i zamknięcie pliku
    public void stop()
    {
        // In recording mode only: stops the repaint timer, writes the final header and closes the
        // files.
        if (write == 0) return;
        redrawTimer.Stop();
        this.writeHead();
        this.closeReg();
        bLiveStarted = false;
    }

    public void setName(string recName)
    {
        // Changes the name only in memory; it reaches the file with the next writeHead.
        head.name = recName;
    }

    // otwarcie rejestracji: odczyt nagłówka i opisów (bHist) albo nowy plik z nagłówkiem "EST01"
    [return: MarshalAs(UnmanagedType.U1)]
    public bool Init(int len, [MarshalAs(UnmanagedType.U1)] bool bHist, string file)
    {
        int i, ver;
        regLen = len;
        m_bHist = bHist;
        regFileName = file;
        rStep = 1;
        // isok and error switch to success only at the very end, so every early return of false
        // leaves the control in its error state.
        isok = 0;
        error = 1;
        head = new RgsHdr();
        try
        {
            // History opens the file read-only and lets others read it; recording creates or
            // truncates it and still lets other readers open it. Any failure to open returns
            // false.
            if (bHist)
                fStream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read);
            else
                fStream = new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.Read);
        }
        catch (Exception)
        {
            return false;
        }
        if (bHist)
        {
            write = 0;
            // Strings are decoded with code page 1250, the encoding the recording writer uses too.
            fRead = new BinaryReader(fStream, Encoding.GetEncoding(1250));
            // The mark is read as 6 characters and cut at the first zero; a mark other than the
            // two known ones returns false.
            head.mark = TrimEndZeroes(new string(fRead.ReadChars(6)));
            if (0 == String.Compare(head.mark, "EST01")) ver = 1;
            else if (0 == String.Compare(head.mark, "RSDBG")) ver = 0;
            else return false;
            // "EST01" strings have a length prefix, the old "RSDBG" ones fixed widths padded with zeros.
            Func<int, string> readStr = n => (ver == 1) ? fRead.ReadString() : TrimEndZeroes(new string(fRead.ReadChars(n)));
            head.name = readStr(0x15);
            head.anCnt = fRead.ReadUInt32();
            head.dwCnt = fRead.ReadUInt32();
            head.bTime = fRead.ReadInt32();
            head.bMsec = fRead.ReadUInt16();
            head.eTime = fRead.ReadInt32();
            head.eMsec = fRead.ReadUInt16();
            // Each descriptor takes at least one byte, so counts larger than the bytes left mark a
            // damaged header and stop before any array is allocated.
            if ((long)head.anCnt + head.dwCnt > fStream.Length - fStream.Position) return false;
            analogi = new RgsAnDesc[head.anCnt];
            for (i = 0; i < analogi.Length; i++)
            {
                analogi[i] = new RgsAnDesc();
                analogi[i].name = readStr(100);
                analogi[i].saNr = fRead.ReadByte();
                analogi[i].ognNr = fRead.ReadByte();
                analogi[i].adr = readStr(11);
                analogi[i].mul = fRead.ReadDouble();
                analogi[i].shift = fRead.ReadDouble();
                analogi[i].phUnit = readStr(10);
            }
            dwustany = new RgsDwDesc[head.dwCnt];
            for (i = 0; i < dwustany.Length; i++)
            {
                dwustany[i] = new RgsDwDesc();
                dwustany[i].name = readStr(100);
                dwustany[i].saNr = fRead.ReadByte();
                dwustany[i].ognNr = fRead.ReadByte();
                dwustany[i].adr = readStr(11);
            }
            // Here headSize covers header and catalog, so readToBuf offsets start at the first
            // packet.
            headSize = (int)fStream.Position;
            // start allocates the buffer and line settings; with write at 0 it returns before
            // touching the file or the timer.
            this.start(analogi, head.anCnt, dwustany, head.dwCnt);
        }
        else
        {
            // The new file gets a header with zero signals; start later rewrites it with the real
            // counts and appends the catalog.
            write = 1;
            fWrite = new BinaryWriter(fStream, Encoding.GetEncoding(1250));
            head.mark = "EST01";
            head.name = Path.GetFileNameWithoutExtension(file);
            analogi = new RgsAnDesc[0];
            dwustany = new RgsDwDesc[0];
            this.writeHead();
        }
        isok = 1;
        error = 0;
        return true;
    }

    // start z podanymi sygnałami: bufor kołowy i linie; przy zapisie nagłówek i katalog do pliku i zegar odświeżania
    public void start(RgsAnDesc[] an, uint anCnt, RgsDwDesc[] dw, uint dwCnt)
    {
        int i, k;
        TimeSpan t = DateTime.Now - new DateTime(1970, 1, 1);
        Color[] cols = { Color.Yellow, Color.Lime, Color.Cyan, Color.Magenta, Color.Orange, Color.Red, Color.DodgerBlue, Color.Violet };

        analogi = an;
        dwustany = dw;
        head.anCnt = anCnt;
        head.dwCnt = dwCnt;
        // Each slot gets its own value objects flagged 32 (bit 5), which drawAn, drawDw and the
        // min/max loops treat as no measurement, so slots never filled are neither drawn nor
        // counted.
        images = new SingleImg[regLen];
        for (i = 0; i < regLen; i++)
        {
            images[i] = new SingleImg();
            images[i].analogs = new floatV[anCnt];
            for (k = 0; k < anCnt; k++)
            {
                images[i].analogs[k] = new floatV();
                images[i].analogs[k].wiar = 32;
            }
            images[i].dwustans = new DigitalValue[dwCnt];
            for (k = 0; k < dwCnt; k++)
            {
                images[i].dwustans[k] = new DigitalValue();
                images[i].dwustans[k].wiar = 32;
            }
        }
        lines = new LineCfg[anCnt + dwCnt];
        for (i = 0; i < lines.Length; i++)
        {
            // Colours cycle through eight entries: the ninth signal gets yellow again like the
            // first.
            setColor((uint)i, cols[i % cols.Length].R, cols[i % cols.Length].G, cols[i % cols.Length].B);
            setWidth((uint)i, 1);
            setEnabled((uint)i, true);
        }
        // Resets the ring and the running extremes; beginIndex 0 makes buffer index 0 slot 0
        // again.
        pCount = 0;
        beginIndex = 0;
        minimum = 0;
        maksimum = 1;
        if (write == 0) return;

        // Times are seconds and milliseconds of the local clock counted from 1970.
        head.bTime = (long)t.TotalSeconds;
        head.bMsec = (ushort)t.Milliseconds;
        head.eTime = head.bTime;
        head.eMsec = head.bMsec;
        this.writeHead();
        this.writeCat();
        // The counter restarts so the automatic Y fit comes on the sixth tick after this start.
        m_nRedrawNo = 0;
        bLiveStarted = true;
        redrawTimer.Start();
    }

    // dopisanie próbki z bieżącym czasem do bufora kołowego i do pliku
    public void addData(floatV[] an, uint anCnt, DigitalValue[] dw, uint dwCnt)
    {
        int i, nr;
        // One local-clock reading stamps the whole sample.
        TimeSpan t = DateTime.Now - new DateTime(1970, 1, 1);

        // Until the ring is full the samples follow each other; then each one replaces the oldest
        // and the ring's start moves on by one.
        if (pCount < regLen)
            nr = pCount;
        else
        {
            nr = beginIndex;
            beginIndex = (beginIndex + 1) % regLen;
        }
        // Ex regLen 4: samples 1..4 fill slots 0..3; sample 5 overwrites slot 0 and beginIndex
        // becomes 1, so buffer index 0 now reads slot 1, the oldest.
        pCount++;
        images[nr].sec = (long)t.TotalSeconds;
        images[nr].msec = (ushort)t.Milliseconds;
        // an and dw must hold at least anCnt and dwCnt entries, and the counts must not exceed the
        // ones given to start, which sized each slot.
        for (i = 0; i < anCnt; i++)
        {
            images[nr].analogs[i].val = an[i].val;
            images[nr].analogs[i].wiar = an[i].wiar;
            // As in readToBuf, samples flagged with bit 3, 4 or 5 stay out of the min/max.
            if ((an[i].wiar & ((1 << 3) | (1 << 4) | (1 << 5))) != 0)
                continue;
            if (an[i].val < minimum) minimum = an[i].val;
            if (an[i].val > maksimum) maksimum = an[i].val;
        }
        for (i = 0; i < dwCnt; i++)
            images[nr].dwustans[i].wiar = dw[i].wiar;
        // Appends the sample to the file and rewrites the header end time; in history mode
        // writeImg returns at once.
        this.writeImg(nr);
    }



    // read from regHour record data about begining 
    // return true if succes, false if reading error
    [return: MarshalAs(UnmanagedType.U1)]
    public bool readToBuf(long pBegin, uint step)
    {       // Wczytanie grupy znaczników czasu
            int i;
            uint k;             // zmienna pomocnicza - indeks analog.
            uint j;
            floatV pBuf = null;
            FileInfo fi;
            int okCnt;
            long offset;
            int kr;
            uint l;
            long oldOff;
            long off;
            long bpos;

            // A step of 0 is rejected; pBegin is a packet number, not a byte offset.
            if (step < 1) return false;

            okCnt = 0;                              // read counter

            bpos = pBegin;
            int _rStep;
            _rStep = (int)step;
            refreshReadFileInfo();

            if (bpos > packetsInFile)
                bpos = packetsInFile - (long)(regLen*step);
            // A begin past the file end is pulled back to leave room for a full window of
            // regLen*step packets, and never below packet 0.
            if (bpos < 0) bpos = 0;

            beginPacket = bpos;
            this.rStep = _rStep;

                // Ex packetSize 19, headSize 400, beginPacket 100: the read starts at byte 100*19
                // + 400 = 2300.
                off = beginPacket * packetSize;     // Offset w bajtach
                off += headSize;                    // Plus rozmiar pliku nagłówka

           // Prawidłowo ustawić wskaźnik w pliku
                offset = fRead.BaseStream.Seek(off, SeekOrigin.Begin);
                // A seek that lands short of the target returns false and leaves the buffer as it
                // was.
                if (offset<off) return false;

               // Wyzerowanie struktur

                for (i = 0; i < regLen; i++)
                {
                    // Every slot is reset to missing (flag 32) first, so slots past the end of the
                    // file stay undrawn.
                    images[i].sec = 0;
                    images[i].msec = 0;
                    for (k = 0; k < head.anCnt; k++)
                    {
                        images[i].analogs[k].val = 0;
                        images[i].analogs[k].wiar = 32;
                    }
                    for (k = 0; k < head.dwCnt; k++)
                    {
                        images[i].dwustans[k].wiar = 32;
                    }
                }
                // wczytanie danych

                okCnt = 0;
                // Reads up to regLen samples; okCnt counts the packets consumed from beginPacket,
                // including the ones skipped between samples.
                for (i = 0; i < regLen; i++)
                {
                    try {
                        okCnt++;

                        images[i].sec = fRead.ReadInt32();
                        images[i].msec = fRead.ReadUInt16();
                        for (k = 0; k < head.anCnt; k++)
                        {
                            images[i].analogs[k].val = fRead.ReadSingle();
                            images[i].analogs[k].wiar = fRead.ReadByte();
                        }
                        for (k = 0; k < head.dwCnt; k++)
                            images[i].dwustans[k].wiar = fRead.ReadByte();

                        }
                    catch (System.IO.IOException)       // dojście do końca pliku
                        {
                        // A read past the end raises EndOfStreamException, an IOException; the
                        // partial packet is not counted and filling stops.
                        okCnt--;
                        break;
                        }

                    // Przesunięcie do następnej definicji (o (krok-1) pakietów)
                    for (l = 0; l < step - 1; l++)
                    {
                        // With step n, n-1 packets are skipped after each read. Ex step 2: packets
                        // 0, 2, 4 are shown and okCnt grows by 2 per sample, so 1024 samples span
                        // 2048 packets.
                        oldOff = fRead.BaseStream.Position;
                        offset = fRead.BaseStream.Seek(packetSize, SeekOrigin.Current);
                        if (offset >= fRead.BaseStream.Length)      // Koniec pliku
                            break;
                        okCnt++;
                    }
                }       // koniec pętli wypełniania struktur odczytanymi danymi

            // Identyfikator ostatniej definicji
            endPacket = this.beginPacket + okCnt;

            // Obliczenie minimum i maksimum

            minimum = 0;
            // The extremes restart at 0 and 1 and skip values flagged with bit 3, 4 or 5, the same
            // rule addData uses.
            maksimum = 1;

            for (i = 0; i < regLen; i++)
                for (j = 0; j < head.anCnt; j++)
                {
                    pBuf = images[i].analogs[j];
                    if ((pBuf.wiar & (1 << 4)) != 0 || (pBuf.wiar & (1 << 3)) != 0 || (pBuf.wiar & (1 << 5)) != 0)
                        continue;
                    if (pBuf.val < minimum)
                        minimum = pBuf.val;
                    if (pBuf.val > maksimum)
                        maksimum = pBuf.val;
                }

            return true;
        }

    public void readEnd()               // read buffer and probe position from end of Regisration
    {
        refreshReadFileInfo();
        long pBegin;
        // Places the window so it ends at the last packet. Ex 5000 packets, step 2, regLen 1024:
        // it starts at 5000 - 2048 = 2952; a file shorter than the window starts at 0.
        pBegin = packetsInFile - rStep * regLen;
        if (pBegin < 0) pBegin = 0;
        this.readToBuf(pBegin, (uint)rStep);
    }
    public void readBegin()             // read buffer and probe position from begin of Regisration
    {
        int pBegin;
        pBegin = 0;
        this.readToBuf(pBegin, (uint)rStep);
    }
    public void zoomIn()            // zoom + -> read/2 packets and draw chart
    {
        if (rStep <= 1) return;
        // Halves the step (3 becomes 1) from the same beginPacket. Ex step 4 covering packets
        // 1000..5095 becomes step 2 covering 1000..3047.
        rStep = rStep / 2;
        this.readToBuf(beginPacket, (uint)rStep);
    }
    public void toNormal()          // back from zoom (x1), draw chart in original scale
    {
        if (rStep == 1) return;
        rStep = 1;
        this.readToBuf(beginPacket, (uint)rStep);
    }
    public void zoomOut()           // zoom out -> read*2 packets and draw chart zoomed out 
    {
        // Doubles the step with no upper limit; the window then spans twice as many packets from
        // the same start.
        rStep = rStep*2;
        this.readToBuf(beginPacket, (uint)rStep);
    }
    public void leftBuf(int packLen)    // read /regLen Packets before regLen packets and draw chart
    {
        long pBegin;

        // Moves back packLen displayed samples, that is packLen*rStep packets, stopping at packet
        // 0.
        pBegin = beginPacket - packLen * rStep;
        if (pBegin < 0) pBegin = 0;
        this.readToBuf(pBegin, (uint)rStep);
    }
    public void rightBuf(int packLen)  // read /regLen Packets after regLen packets and draw line
    {
        long pBegin;

        refreshReadFileInfo();
        pBegin = beginPacket + packLen * rStep;

        // Keeps a full window before the file end. Ex 5000 packets, step 1, regLen 1024,
        // beginPacket 3970, packLen 10: 3980 + 1024 passes 5000, so it starts at 3976.
        if (pBegin + rStep * regLen > packetsInFile)
        {
            pBegin = packetsInFile - rStep * regLen;
            if (pBegin < 0) pBegin = 0;
        }
        this.readToBuf(pBegin, (uint)rStep);
    }

    public void getDataBuf(uint pos, dwV[] ptr, int len)
    {
        // pos is a signal index with two-state signals after the analogs, so pos equal to anCnt is
        // the first of them; any other pos leaves ptr unchanged.
        if (pos < head.anCnt || pos >= head.anCnt + head.dwCnt) return;

        int ii, dwPos;

        dwPos = (int)(pos - head.anCnt);

        for (ii = 0; ii < len; ii++)
            ptr[ii] = images[(beginIndex + ii) % regLen].dwustans[dwPos];
    }

    public void getDataBuf(uint pos, floatV[] ptr, int len)
    {
        if (pos >= head.anCnt ) return;

        for (int ii = 0; ii < len; ii++)
            ptr[ii] = images[(beginIndex + ii) % regLen].analogs[pos];
    }

    public long getImgSec(int pos)
    {
        // Positions outside the buffer give 0, which formatTime shows as 1970-01-01.
        if (pos < 0 || pos >= regLen) 
            return 0;
        try
        {
            return images[(beginIndex + pos) % regLen].sec;
        }
        catch (Exception)
        {
            return 0;
        }
    }
    public ushort getImgMsec(int pos)
    {

        if (pos < 0 || pos >= regLen) 
            return 0;
        try
        {
            return (ushort)images[(beginIndex + pos) % regLen].msec;
        }
        catch (Exception)
        {
            return 0;
        }
    }

    /// <summary>
    /// Returns the raw value of analog nr at buffer index pos and writes its scaled value
    /// val*mul+shift to comp: val 2.5, mul 4, shift -1 gives 9. Out-of-range input returns a
    /// missing placeholder (flag 32) with comp 0 and jf unchanged.
    /// </summary>
    public unsafe floatV getAnValue(int pos, uint nr, double* comp, ref string jf)
    {
            floatV rc = null;
            rc = new floatV();
            rc.val = 0;
            rc.wiar = 32;
            *comp = 0;

        if (pos < 0 || pos >= regLen) 
            return rc;

        if (nr >= head.anCnt || nr<0)
            return rc;

        rc = images[(beginIndex + pos) % regLen].analogs[nr];
        *comp = rc.val * analogi[nr].mul + analogi[nr].shift;
        jf = analogi[nr].phUnit;
        return rc;
    }

    public dwV getDwValue(int pos, uint nr)
    {
            dwV rc = null;
            rc = new dwV();
            // Placeholder for out-of-range input: 33 sets bit 5 (missing) and bit 0. nr counts
            // past the analogs, as in getDataBuf.
            rc.wiar = 33;
        
        if (pos < 0 || pos >= regLen) 
            return rc;

        if (nr >= head.anCnt && nr < head.anCnt + head.dwCnt)
            return images[(beginIndex + pos) % regLen].dwustans[nr - head.anCnt];
        else
            return rc;
    }

    public void setMinMaxByRegistration()                    // parametry zostaną skalowane do jednej rejestracji
    {
        double ma_mi;
        ma_mi = maksimum - minimum;                        // wartosc skalowania dla linii

        // Exactly 0 and 1 are the starting extremes, read as no data, and leave the axis alone.
        if (minimum == 0.0 && maksimum == 1.0)
            return;                                         // jeżeli nie ma żadnych danych
        // Widens the range by about a tenth on each side. Ex minimum -2, maksimum 8: range 10, so
        // the Y axis becomes about -3..9.
        setMinMax(minimum - 0.10000000149011612 * ma_mi, maksimum + 0.10000000149011612 * ma_mi);
    }

    public void setMinMax(double mi, double ma)
    {
        minY = mi;
        maxY = ma;
        redraw();
    }

    public void redraw()
    {
        // Invalidate(true) also covers child controls; painting happens later in OnPaint.
        this.Invalidate(true);
    }

    // czas próbki: sekundy od 1970 i milisekundy
    public static string formatTime(long sec, ushort msec)
    {
        // Adds the counts to 1970-01-01 with no time-zone change, in invariant format; drawTrends
        // keeps only "HH:mm:ss.fff" through Substring(11).
        return new DateTime(1970, 1, 1).AddSeconds(sec).AddMilliseconds(msec).ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);
    }

    // rysowanie wykresu w buforze: tło, skale z siatką, przebiegi, wskaźnik i opisy sygnałów z polami wyboru
    public unsafe void drawTrends(System.Drawing.Graphics pDC)
    {
        int i, x, y, last, xWid;
        double comp;
        string jf = null, str;
        floatV fv;
        Color fg, col;
        System.Drawing.Graphics g = BufferGraphics;
        Font pFont = new System.Drawing.Font("Tahoma", 10, FontStyle.Regular, GraphicsUnit.Pixel);
        Pen gridPen = new Pen(Color.Gray, 1);
        StringFormat formR = new StringFormat();
        StringFormat formC = new StringFormat();
        formR.Alignment = StringAlignment.Far;
        formC.Alignment = StringAlignment.Center;
        gridPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;

        // Foreground contrasts with the background: black on white, white on black.
        if (white) fg = Color.Black; else fg = Color.White;
        g.Clear(white ? Color.White : Color.Black);
        // Leaves 60 px left for Y labels, 20 px top and bottom and 200 px right for descriptions.
        // Ex 800x500 control: plot from 60,20 to 600,480. A control too small for a 20 px plot
        // gets only the cleared background.
        ulx = 60; uly = 20; lrx = this.Width - 200; lry = this.Height - 20;
        if (error != 0)
            DrawError(g, regFileName);
        else if (lrx - ulx > 20 && lry - uly > 20)
        {
            drawTimes(g, 5, 3);
            g.DrawRectangle(new Pen(fg, 1), ulx, uly, lrx - ulx, lry - uly);
            xWid = lrx - ulx;

            // Samples held: the ones read in history mode (one per step), the ones added live.
            if (m_bHist) maxP = (int)((endPacket - beginPacket + rStep - 1) / rStep); else maxP = getDataLen();
            // While following in recording mode the pointer goes to the newest sample, then it is
            // clamped into 0..maxP-1; with maxP 0 it ends at 0.
            if (!m_bHist && lastProbe) pointerPos = maxP - 1;
            if (pointerPos >= maxP) pointerPos = maxP - 1;
            if (pointerPos < 0) pointerPos = 0;
            // Following the newest sample keeps it in the window, at its right end once it is past it.
            if (!m_bHist && lastProbe && (pointerPos < probeBegin || pointerPos >= probeBegin + windowLen))
                probeBegin = Math.Max(0, pointerPos - windowLen + 1);

            // Y scale and horizontal grid
            for (i = 0; i <= gridY; i++)
            {
                // Ex gridY 5, minY 0, maxY 1, plot 20..480: labels 0, 0.2 .. 1 every 92 px upward
                // from 480; only inner lines are drawn because the frame covers the edges.
                y = lry - i * (lry - uly) / gridY;
                if (grid && i > 0 && i < gridY) g.DrawLine(gridPen, ulx, y, lrx, y);
                g.DrawString(String.Format("{0:G5}", minY + i * (maxY - minY) / gridY), pFont, new SolidBrush(fg), ulx - 3, y - 6, formR);
            }
            // time scale and vertical grid: the time of the sample under each line
            for (i = 0; i <= gridX; i++)
            {
                x = ulx + i * xWid / gridX;
                if (grid && i > 0 && i < gridX) g.DrawLine(gridPen, x, uly, x, lry);
                // Buffer index under vertical line i; labels for indices past the last sample are
                // left out.
                y = probeBegin + i * windowLen / gridX;
                if (y < maxP) g.DrawString(formatTime(getImgSec(y), getImgMsec(y)).Substring(11), pFont, new SolidBrush(fg), x, lry + 3, formC);
            }

            // trends: window probeBegin .. probeBegin + windowLen spread over the plot width
            int[] xBuf = new int[viewLen];
            // xBuf holds the pixel x of each window index, ulx + (i - probeBegin) * xWid /
            // windowLen. Ex xWid 540, windowLen 1024, probeBegin 0: index 512 lands at 60 + 270 =
            // 330. yBuf and dBuf are refilled by drawAn and drawDw for each signal.
            int[] yBuf = new int[viewLen];
            sbyte[] dBuf = new sbyte[viewLen];
            floatV[] anBuf = new floatV[maxP];
            dwV[] dwBuf = new dwV[maxP];
            for (i = probeBegin; i < probeBegin + windowLen; i++)
                xBuf[i] = ulx + (i - probeBegin) * xWid / windowLen;
            // Clipping keeps values outside minY..maxY inside the frame; the extra pixel includes
            // its right and bottom edges.
            g.SetClip(new Rectangle(ulx, uly, xWid + 1, lry - uly + 1));
            for (i = 0; i < head.anCnt + head.dwCnt; i++)
            {
                // A disabled signal has no trend but still gets its description below.
                if (!getEnabled((uint)i)) continue;
                if (i < head.anCnt)
                {
                    getDataBuf((uint)i, anBuf, maxP);
                    drawAn(g, ulx, uly, lrx, lry, anBuf, maxP, minY, maxY, xBuf, yBuf, dBuf, getColor((uint)i), getLineStyle((uint)i), getWidth((uint)i), 1.0);
                }
                else
                {
                    getDataBuf((uint)i, dwBuf, maxP);
                    drawDw(g, ulx, uly, lrx, lry, dwBuf, maxP, xBuf, yBuf, dBuf, getColor((uint)i), getLineStyle((uint)i), getWidth((uint)i), 1.0);
                }
            }
            g.ResetClip();

            // pointer with its time, written on the side of the pointer with more room
            if (maxP > 0 && pointerPos >= probeBegin && pointerPos < probeBegin + windowLen)
            {
                // The time label sits right of the pointer in the left half of the plot and
                // right-aligned to its left in the right half, so it stays inside the frame.
                x = ulx + (pointerPos - probeBegin) * xWid / windowLen;
                g.DrawLine(Pens.Red, x, uly, x, lry);
                g.DrawString(formatTime(getImgSec(pointerPos), getImgMsec(pointerPos)), pFont, Brushes.Red, (x < ulx + xWid / 2) ? x + 2 : x - 2, uly + 2, (x < ulx + xWid / 2) ? new StringFormat() : formR);
            }

            // the time range in view, for Export view
            last = Math.Min(probeBegin + windowLen, maxP) - 1;
            // last is the final index in view or the last sample held; with maxP 0 it is -1 and
            // the end time reads 0.
            startTimeViewedSec = getImgSec(probeBegin);
            startTimeViewedMSec = getImgMsec(probeBegin);
            endTimeViewedSec = getImgSec(last);
            endTimeViewedMSec = getImgMsec(last);

            // descriptions at the right, each with the check box that shows or hides its trend
            nDescRects = getSygCnt();
            // Box i sits at uly + 40*i; its check box is the 16x16 square 3 px inside its top-left
            // corner, which OnMouseUp hit-tests.
            descRects = new Rectangle[nDescRects];
            enRects = new Rectangle[nDescRects];
            for (i = 0; i < nDescRects; i++)
            {
                descRects[i] = new Rectangle(lrx + 10, uly + i * 40, 180, 36);
                enRects[i] = new Rectangle(lrx + 13, uly + i * 40 + 3, 16, 16);
                g.DrawImage(getEnabled((uint)i) ? bmpGreenCheckbox : bmpWhiteCheckbox, enRects[i]);
                if (i < head.anCnt)
                {
                    // Value under the pointer, scaled by the catalog's mul and shift. Flags are
                    // tested in order bit 4 (red, " B"), bit 5 (blue, " ?"), bit 2 (lime, " F");
                    // only the first one set counts.
                    fv = getAnValue(pointerPos, (uint)i, &comp, ref jf);
                    col = fg;
                    str = "";
                    if ((fv.wiar & (1 << 4)) != 0) { col = Color.Red; str = " B"; }
                    else if ((fv.wiar & (1 << 5)) != 0) { col = Color.Blue; str = " ?"; }
                    else if ((fv.wiar & (1 << 2)) != 0) { col = Color.Lime; str = " F"; }
                    str = String.Format("{0} {1}{2}", (float)comp, jf, str);
                    drawSingleDesc(g, str, analogi[i].adr, analogi[i].name, str, descRects[i], getColor((uint)i), white, col, 1.0, false);
                }
                else
                    drawSingleDwDesc(g, i, pointerPos, dwustany[i - head.anCnt], descRects[i], getColor((uint)i), white, 1.0, false);
            }
        }
        // The finished buffer reaches the target in one call, so partial drawing never shows.
        pDC.DrawImageUnscaled(BackBuffer, 0, 0);
    }

    // prostokąt zaznaczenia myszą, rysowany odwróceniem kolorów: narysowany drugi raz znika
    public void drawRect(System.Drawing.Graphics pDC, int x1, int y1, int x2, int y2)
    {
        // DrawReversibleFrame inverts screen pixels, so drawing the same rectangle twice restores
        // the screen; OnMouseMove and OnMouseUp rely on this to erase the previous frame. Corners
        // may come in any order and are converted to screen coordinates.
        ControlPaint.DrawReversibleFrame(this.RectangleToScreen(Rectangle.FromLTRB(Math.Min(x1, x2), Math.Min(y1, y2), Math.Max(x1, x2), Math.Max(y1, y2))), Color.Black, FrameStyle.Dashed);
    }

    // informacja o czasie probki: godz., minuta i sekunda
    public void drawTimes(System.Drawing.Graphics pDC, int x, int y)
    {
        long rejBegSec, rejEndSec;
        ushort rejBegMsec, rejEndMsec;
        System.Text.StringBuilder str1;
        System.Text.StringBuilder str2;
        System.Text.StringBuilder str3;
        Font pFont = null;
        pFont = new System.Drawing.Font("Tahoma", 10, FontStyle.Regular, GraphicsUnit.Pixel);

        rejEndSec = 0;
        rejBegSec = 0;
        rejBegMsec = 0;
        rejEndMsec = 0;
        str1 = null;str2 = null;str3 = null;
        System.Drawing.StringFormat form = null;

        rejBegSec = this.getBeginTimeSec();
        rejBegMsec = this.getBeginTimeMsec();
        rejEndSec = this.getEndTimeSec();
        rejEndMsec = this.getEndTimeMsec();

        str1 = new StringBuilder();
        str2 = new StringBuilder();
        str3 = new StringBuilder();

        // Each format string comes from the resource manager; the begin and end texts are built
        // first and then placed into the file line with the file name.
        str1.AppendFormat(mres.GetString("MPlot_RegBeginFormatString"), formatTime(rejBegSec, rejBegMsec));
        str2.AppendFormat(mres.GetString("MPlot_RegEndFormatString"), formatTime(rejEndSec, rejEndMsec));
        str3.AppendFormat(mres.GetString("MPlot_RegFileFormatString"), regFileName, str1.ToString(), str2.ToString());

        form = new System.Drawing.StringFormat();
        form.Alignment = System.Drawing.StringAlignment.Near;
        pDC.DrawString(str3.ToString(), pFont, System.Drawing.Brushes.Red, x, y, form);
        form.Dispose();
        pFont.Dispose();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool IsDataValid()
    {
        return m_bDataValid;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool IsHist()
    {
        return m_bHist;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool IsLiveStarted()
    {
        return bLiveStarted;
    }

    public string GetViewFileName()
    {
        return regFileName;
    }

    // rysowanie ekranu dla błędu
    public void DrawError(System.Drawing.Graphics pDC, string errText)
    {
        System.Drawing.Pen pPen = null;
        System.Drawing.Color col2 = default(System.Drawing.Color);
        System.Drawing.Color col1 = default(System.Drawing.Color);
        System.Drawing.Drawing2D.HatchBrush hBrush = null;
        Font pFont = null;

        System.Drawing.Rectangle rect = default(System.Drawing.Rectangle);
        pPen = new Pen(Color.FromArgb(192, 192, 192), 1);
        col1 = Color.White;
        col2 = Color.FromArgb(192, 192, 192);
        hBrush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.BackwardDiagonal, col2, col1);
        float ratio = 1;

        if (!bIsPrinting)
        {
            rect = this.ClientRectangle;
        }

        pDC.FillRectangle(Brushes.White, rect);

        // A hatched panel inset by 10 px with a grey border, the icon at 20,20 and the text at
        // 75,45.
        rect.Inflate(-10, -10);
        pDC.FillRectangle(hBrush, rect);
        pDC.DrawRectangle(pPen, rect);
        pDC.DrawImage(bmpError, 20, 20);

        pFont = new System.Drawing.Font("Arial", (float)(ratio * 12), FontStyle.Regular, GraphicsUnit.Pixel);
        pDC.DrawString(errText, pFont, System.Drawing.Brushes.Black, 75, 45);
        pFont.Dispose();
        hBrush.Dispose();
        pPen.Dispose();
    }

    public void restoreFull()           // Clear probe -> rescaling to full size
    {
        // Shows the whole buffer width again; lastProbe is left as it is.
        probeBegin = 0;
        windowLen = viewLen;
        redraw();
    }

    public void rescaleX(int beginX, int endX)      // zaznaczenie w osi X uwzględnienie w rozkładzie czasu
    {
        // Maps a dragged X range to buffer indices. Ex ulx 60, xWid 800, probeBegin 0, windowLen
        // 1024, drag 260 to 660: offsets 200 and 600, indices 256 and 768, so the window becomes
        // 256..767 and following stops. Drags under 10 px, or spanning under 10 samples, are
        // ignored.
        int xWid = lrx - ulx;
        int winWid = windowLen;             // szerokość widoku
        int aPos, bPos, ePos;
        if (Math.Abs(endX - beginX) < 10)
            return;

        if (beginX < endX) 
        {
            bPos = beginX - ulx;
            ePos = endX - ulx;            
        } 
        else if (beginX > endX) 
        {
            bPos = endX - ulx;
            ePos = beginX - ulx;
        }
        else
            return;

        aPos = probeBegin + (winWid*bPos)/xWid;
        bPos = probeBegin + (winWid * ePos) / xWid;

        if (bPos - aPos < 10)             // zbyt małe zaznaczenie
            return;
        probeBegin = aPos;
        windowLen = bPos - aPos;
        lastProbe = false;
    }

    public void rescaleY(int beginY, int endY)          // zaznaczenie w osi Y
    {
        double a, b;
        int yPos, hPos;
        double yPix;
        int yWid = lry - uly;       // szerokość widoku
        double yRange = maxY - minY;    //

        if (beginY < endY)
        {
            // Pixel distances above the bottom edge; the larger one gives the upper limit.
            hPos = lry - beginY;
            yPos = lry - endY;
        }
        else if (beginY > endY)
        {
            hPos = lry - endY;
            yPos = lry - beginY;
        }
        else
            return; // zapobieganie dzieleniu przez zero

        // Ex lry 480, uly 20, minY 0, maxY 1, drag 100 to 330: hPos 380 and yPos 150, so the axis
        // becomes about 0.326..0.826. Spans of 0.000001 or less are ignored.
        b = minY + (hPos * yRange) / yWid;
        a = minY + (yPos * yRange) / yWid;
        if (b - a > 0.000001)       // tylko jeżeli jest prawidłowy przedział
        {
            maxY = b;
            minY = a;
        }
    }

    public unsafe void getMinMax(double* min, double* max)
    {
        // Null pointers leave both values untouched.
        if (min == null || max == null) return;
        *min = minY;
        *max = maxY;
    }

    public void setLastProbe([MarshalAs(UnmanagedType.U1)] bool
@is)
    {
        // After the redraw, drawTrends puts the pointer on the newest sample if following is on in
        // recording mode.
        lastProbe = @is;
        redraw();
    }

    public void setPointerPos(int pos)
    {
        // Ignored while following the newest sample in recording mode or when the position is
        // unchanged; otherwise the pointer is clamped to the samples held and the window scrolled
        // to contain it.
        if (lastProbe && !m_bHist) return;
        if (pos == pointerPos) return;      // bez zmiany

        pointerPos = pos;
        if (pointerPos < 0) pointerPos = 0;
        if (pointerPos >= maxP) pointerPos = maxP-1;


        if (pointerPos < probeBegin)
            probeBegin = pointerPos;
        // Keeps the pointer inside the window, at its last sample, as moveRight does.
        if (pointerPos >= probeBegin + windowLen)
            probeBegin = pointerPos - windowLen + 1;

        redraw();
    }

    public void setEnd()
    {
        if (lastProbe && !m_bHist) return;
        // History mode only: loads the last packets, then puts the pointer on the last sample and
        // scrolls the window to it.
        if (m_bHist == false) return;

        readEnd();
        pointerPos = maxP-1;
        if (pointerPos >= probeBegin + windowLen)
            probeBegin = pointerPos - windowLen + 1;

        redraw();
    }

    public void setBegin()
    {
        if (lastProbe && !m_bHist) return;
        if (m_bHist == false) return;

        // Loads from packet 0 with the current step and puts both the pointer and the window at
        // the start.
        readBegin();
        pointerPos = 0;
        probeBegin = 0;

        redraw();
    }

    public void moveRight(int nPoints)
    {
        if (lastProbe && !m_bHist)
        {
            return ;
        }

        // In history mode at the last sample the pointer stays and the file window moves nPoints
        // samples later through rightBuf; otherwise the pointer moves, clamped to the last sample.
        // Ex pointer 1020 of 1024, nPoints 10: it goes to 1023.
        if (m_bHist && pointerPos == maxP-1)
        {
            this.rightBuf(nPoints);
        }
        else
        {
            int ptrPos = pointerPos + nPoints;

            if (ptrPos >= maxP)
                ptrPos = maxP-1;
            pointerPos = ptrPos;

            if (pointerPos >= probeBegin + windowLen)
                probeBegin = pointerPos - windowLen + 1;
        }

        redraw();
    }

    public void moveLeft(int nPoints)       // przesunięcie pointera na lewo
    {
        if (lastProbe && !m_bHist)
        {
            return;
        }

        // Mirror of moveRight: at sample 0 in history mode the file window moves back through
        // leftBuf instead of the pointer.
        if (m_bHist && pointerPos == 0)
        {
            this.leftBuf(nPoints);
        }
        else
        {
            int ptrPos;
            ptrPos = pointerPos - nPoints;
            if (ptrPos < 0)     ptrPos = 0;

            pointerPos = ptrPos;

            if (pointerPos < probeBegin)
                probeBegin = pointerPos;
        }

        redraw();
    }

    public void setWhite([MarshalAs(UnmanagedType.U1)] bool @is)
    {
        white = @is;
        redraw();
    }

    public void ReverseBackground()
    {
        // Only flips the flag; the change appears at the next paint.
        if (white)
            white = false;
        else
            white = true;
    }

    public void ReverseLastProbe()
    {
        if (lastProbe) lastProbe = false; else lastProbe = true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool GetLastProbeState()
    {
        if (lastProbe)
            return true;
        else
            return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool GetGridState()
    {
        if (grid)
            return true;
        else
            return false;
    }

    public void ReverseGrid()
    {
        if (grid)
            grid = false;
        else
            grid = true;
    }

    public void ReverseSymmetricY()
    {
        if (m_bSymmetricY)
            m_bSymmetricY = false;
        else
            m_bSymmetricY = true;

        // Fixed ranges -1..1 or 0..1 replace any fitted or selected range.
        if (m_bSymmetricY)
            setMinMax(-1.0, 1.0);
        else
            setMinMax(0.0, 1.0);
    }

    public void SetMinMaxY_01()
    {
        m_bSymmetricY = false;
        setMinMax(0.0, 1.0);
    }

    public void SetMinMaxY_symmetrical()
    {
        m_bSymmetricY = true;
        setMinMax(-1.0, 1.0);
    }

    public void IncrementGridX()
    {
        setGridX(gridX + 1);
    }
    public void DecrementGridX()
    {
        setGridX(gridX - 1);
    }

    public void IncrementGridY()
    {
        setGridY(gridY + 1);
    }

    public void DecrementGridY()
    {
        setGridY(gridY - 1);
    }

    public void SetDefaultGrid()
    {
        gridY = 5;
        gridX = 5;
        redraw();
    }

    public void setGridY(int level)
    {
        // Ex a level of 0 becomes 1 and 20 becomes 15.
        if (level < 1) gridY = 1;
        else if (level > 15) gridY = 15;
        else gridY = level;
        redraw();
    }

    public void setGridX(int level)
    {
        if (level < 1) gridX = 1;
        else if (level > 15) gridX = 15;
        else gridX = level;
        redraw();
    }

    public void setGrid([MarshalAs(UnmanagedType.U1)] bool
@is)
    {
        grid = @is;
        redraw();
    }

    public void drawLine(System.Drawing.Graphics pDC, Pen pen, Point[] pTab, int l)
    {
        // Draws l-1 segments joining consecutive points of pTab; fewer than 2 points draw nothing.
        if (pTab.Length == 0) return;
        if (l < 2) return;

        for (int i = 0; i < l - 1; i++)
        {
            pDC.DrawLine(pen, pTab[i], pTab[i+1]);
        }
    }

    /// <summary>
    /// Turns the newest values of pBuf into pixel rows in yBuf with presence flags in dBuf, then
    /// draws window indices probeBegin..probeBegin+windowLen at the x positions in xBuf: joined
    /// lines for Solid, Ellipse and Points, and markers for Ellipse, RealEllipse, Points and
    /// RealPoints.
    /// </summary>
    public void drawAn(System.Drawing.Graphics pDC, int ulx, int
uly, int lrx, int lry, floatV[] pBuf, int len, double mi, double
ma, int[] xBuf, int[] yBuf, sbyte[] dBuf, Color col, LineStyle
ls, byte width, double ratio)
{
        if (len <= 0) return;                 // Informacja do draw - nie rysować

        Pen pen = null;
            Point[] pTab = null;
            Pen mpen = null;
            int y;
            floatV pV = null;
            int xx;
            int yy, hh, ww;
            double range;

        // Plot height in pixels, the span a full mi..ma range covers.
        y = (lry-uly);
            // skalowanie -  obliczenie skali: imin = (min wyswietlane).
        double _max_min;

        _max_min = (ma-mi);

        // przesunięcie o zaznaczony brak pomiaru
            int _viewBeforeProble;
        _viewBeforeProble = viewLen - len;
        if (_viewBeforeProble < 0) _viewBeforeProble = 0;
_viewBeforeProble=0;
            int indEnd;
        indEnd = viewLen;          
            // At most viewLen values are used, taken from the end of pBuf; when len is smaller all
            // of them are used.
            if (len < viewLen) indEnd = len;

            int i;
        for (i=0; i<indEnd; i++)
        {       // iteracja wg indeksu danych        

            pV = pBuf[len - indEnd + i];            
          
            // Bit 5 means no measurement: dBuf 0 leaves a gap and ends the current line run.
            if ((pV.wiar & (1 << 5)) != 0)  
            {                                               // brak pomiaru
                dBuf[i + _viewBeforeProble] = 0;
            }
            else
            {
                range = pV.val - mi;
                dBuf[i + _viewBeforeProble] = 1;
                // Ex mi 0, ma 10, plot 20..480 (460 px), value 5: 480 - 5*460/10 = 250. Values
                // outside mi..ma land outside the plot and are clipped.
                yBuf[i + _viewBeforeProble] = (int)(lry - (float)range * y / _max_min);
            }
        }       // iteracja po wartościach 

        switch (ls)
        {
            //zwykła ciągła linia
            case LineStyle.Solid: 
            case LineStyle.Ellipse:
            case LineStyle.Points:
                    {
                        // Utworzenie obiektu pędzla
                        pen = new Pen(col, (float)
(width*ratio));             
                int segLen;
            
                // Pierwszy lub jedyny segment.                                
                segLen = 0;
                // Points collect in runs; a gap draws the run so far, and a run reaching 2048
                // points is drawn and continued from its last point so the line stays joined.
                pTab = new Point[2048];
                int index;
                for (index = probeBegin;
            
                           index < probeBegin + windowLen;
            
                           index++)
                {
                    if (dBuf[index] > 0)                        // Czy jest linia ?
                    {
                        pTab[segLen].X = xBuf[index];
                        pTab[segLen].Y = yBuf[index];               // segment                    
                        segLen++;
                        if (segLen > 2047)
                        {
                                drawLine(pDC, pen, pTab, segLen);

                            pTab[0].X = xBuf[index];
                            pTab[0].Y = yBuf[index];      // Ostatni punkt poprzedniego segmentu
                            segLen = 1;                     // Nowy segment                        
                        }
                    }
                    else            // Nie ma linii - koniec segmentu                        
                    {       
                            if (segLen >= 1)
                                drawLine(pDC, pen, pTab, segLen);  

                        segLen = 0;
                    }
                        
                }           // petla po punktach danych

                // Punkt końcowy segmentu

                if (segLen >= 1)
                        drawLine(pDC, pen, pTab, segLen);  
                pen.Dispose();

                   }       // ciągła linia
                   break;
        }

        switch (ls)
        {
            // rysowanie punktów w postaci koła/ linii
            case LineStyle.Ellipse:
            case LineStyle.RealEllipse:
            case LineStyle.Points:
            case LineStyle.RealPoints:
                        {
                // Utworzenie obiektu pędzla
                mpen = new Pen(col, (float)(1f*ratio));
                SolidBrush sBrush;
                sBrush = new SolidBrush(col);           
                for (int index = probeBegin; index < probeBegin + windowLen; index++)
                {
                    if (dBuf[index] > 0)                        // Czy jest linia ?
                    {
                        // Marker half-size is width*ratio + 2 pixels. Ex width 1, ratio 1: a 6x6
                        // ellipse or square centred on the point.
                        hh = (int)(width * ratio)+2;
                        xx = xBuf[index] - hh;
                        ww = hh*2;
                        yy = yBuf[index] - hh;
                        hh = hh*2;        
                        if (ls == LineStyle.Ellipse || ls == LineStyle.RealEllipse)
                            pDC.DrawEllipse(mpen, xx, yy, ww, hh);
                        else 
                            pDC.DrawRectangle(mpen, xx, yy, ww, hh);
                    }                                                
                }           // petla po punktach danych               
                mpen.Dispose();
                sBrush.Dispose();
        }
                break;
        }               // Dla pointów
    }

    /// <summary>
    /// Same window, gap and drawing rules as drawAn, but each sample's row comes from its flag byte
    /// instead of a value.
    /// </summary>
    public void drawDw(System.Drawing.Graphics pDC, int ulx, int uly,  int lrx, int lry, dwV[] pBuf, int len, int[] xBuf, int[] yBuf, sbyte[] dBuf, Color col, LineStyle ls, byte width, double ratio) 
    {
            if (len <= 0) return;                 // Informacja do draw - sygnał niewykorzystywany

            Pen pen = null;
            Point[] pTab = null;
            Pen mpen = null;
            dwV pV = null;

            int y, n;                                   // wysokosc czesci rysujacej
            int h, xx, yy, hh, ww;

        y = (lry - uly);
        int _viewBeforeProble;

        _viewBeforeProble = viewLen - len;
        if (_viewBeforeProble < 0) _viewBeforeProble = 0;
_viewBeforeProble=0;
            // sygnal 1 ma skok o 1/5 wysokosci.
            n = viewLen;
        if (len < viewLen) n = len;

        int hi_s, lo_s;
        // Ex plot 20..480 (460 px): hi_s 388 and lo_s 112. Bit 0 set puts the sample at 388, else
        // bit 1 at 112, else on the bottom edge at 480.
        hi_s = lry - (int)(0.2 * y);
        lo_s = uly + (int)(0.2 * y);
                int i;
        for (i = 0; i < n; i++)
        {
            pV = pBuf[len-n+i];
            if ((pV.wiar & (1 << 5)) != 0)  
            {                                   // brak pomiaru
                dBuf[i + _viewBeforeProble] = 0;
            }
            else
            {
                dBuf[i + _viewBeforeProble] = 1;
                if ((pV.wiar & 1) != 0)
                    yBuf[i + _viewBeforeProble] = hi_s;
                else if ((pV.wiar & (1 << 1)) != 0)
                    yBuf[i + _viewBeforeProble] = lo_s;
                else yBuf[i + _viewBeforeProble] = lry;
            }
        }       // iteracja po wartościach 

        switch (ls)
        {

            //zwykła ciągła linia
            case LineStyle.Solid: 
            case LineStyle.Ellipse:
            case LineStyle.Points:
                    {
                        // Utworzenie obiektu pędzla
                        pen = new Pen(col, (float)(width * ratio));             
                        int segLen;

                // Pierwszy lub jedyny segment.                                
                segLen = 0;
                pTab = new Point[2048];
                int index;
                for (index = probeBegin; index < probeBegin + windowLen; index++)
                {
                    if (dBuf[index] > 0)                        // Czy jest linia ?
                    {
                        pTab[segLen].X = xBuf[index];
                        pTab[segLen].Y = yBuf[index];               // segment                    
                        segLen++;
                        if (segLen > 2047)
                        {
                                drawLine(pDC, pen, pTab, segLen);
                            pTab[0].X = xBuf[index];
                            pTab[0].Y = yBuf[index];        // Ostatni punkt poprzedniego segmentu
                            segLen = 1;                     // Nowy segment                        
                        }
                    }
                    else            // Nie ma linii - koniec segmentu                        
                    {       
                            if (segLen >= 1)
                                drawLine(pDC, pen, pTab, segLen);  

                        segLen = 0;
                    }               
                }           // petla po punktach danych

                // Punkt końcowy segmentu
                if (segLen >= 1)
                        drawLine(pDC, pen, pTab, segLen);  
                pen.Dispose();

            }       // ciągła linia
            break;
        }

        switch (ls)
        {
            case LineStyle.Ellipse:
            case LineStyle.RealEllipse:
            case LineStyle.Points:
            case LineStyle.RealPoints:
                        {
                // Utworzenie obiektu pędzla
                mpen = new Pen(col, (float)(1f*ratio));
                SolidBrush sBrush;
                sBrush = new SolidBrush(col);        
                for (int index = probeBegin; index < probeBegin + windowLen; index++)
                {
                    if (dBuf[index] > 0)                        // Czy jest linia ?
                    {
                        h = (int)(width * ratio)+2;
                        xx = xBuf[index] - h;
                        ww = h*2;
                        yy = yBuf[index] - h;
                        hh = h*2;
                        if (ls == LineStyle.Ellipse || ls == LineStyle.RealEllipse)
                            pDC.DrawEllipse(mpen, xx, yy, ww, hh);
                        else 
                            pDC.DrawRectangle(mpen, xx, yy, ww, hh);
                    }                                                
                }           // petla po punktach danych            
                mpen.Dispose();
                sBrush.Dispose();
           }
           break;
        }               // Dla pointów
    }

    public void computeRectangle(System.Drawing.Graphics pDC, System.ValueType rect)
    {
    }

    /// <summary>
    /// Shows bit 1 of the two-state sample under the pointer as "1" or "0", marked by the first set
    /// flag among bit 4 (red, B), bit 5 (blue, ?) and bit 2 (lime, F), otherwise in the foreground
    /// colour. rgsPos is the signal index counting analogs first.
    /// </summary>
    public void drawSingleDwDesc(System.Drawing.Graphics pDC, int rgsPos, int pointerPos, RgsDwDesc desc, System.ValueType rect, Color reqCol, [MarshalAs(UnmanagedType.U1)] bool white, double ratio, [MarshalAs(UnmanagedType.U1)] bool print)
    {
        dwV dw;
        StringBuilder str, str1, str2, str3;
        str = new StringBuilder();
        str1 = new StringBuilder();
        str2 = new StringBuilder();
        Color col;

        str2.AppendFormat("{0}", desc.adr);
        str.AppendFormat("{0}", desc.name);

        dw = null;
        // An out-of-range pointer yields the placeholder with flag 33, shown as blue "0 ?".
        dw = this.getDwValue(pointerPos, (uint)rgsPos);
        if ((dw.wiar & (1 << 4)) != 0)
        {
            col = Color.Red;
            if ((dw.wiar & (1 << 1)) != 0)
                str1.AppendFormat("{0} B", ((string)("1"))); // "blok" blokada 0/1
            else
                str1.AppendFormat("{0} B", ((string)("0"))); // "blok" blokada 0/1
        }
        else
        {
            if ((dw.wiar & (1 << 5)) != 0)
            {
                col = Color.Blue;
                if ((dw.wiar & (1 << 1)) != 0)
                    str1.AppendFormat("{0} ?", ((string)("1"))); // brak pomiaru
                else
                    str1.AppendFormat("{0} ?", ((string)("0"))); // brak pomiaru
            }
            else
            {
                if ((dw.wiar & (1 << 2)) != 0)
                {
                    col = Color.Lime;
                    if ((dw.wiar & (1 << 1)) != 0)
                        str1.AppendFormat("{0} F", ((string)("1"))); // falszywka/regulaminowy
                    else
                        str1.AppendFormat("{0} F", ((string)("0"))); // falszywka/regulaminowy
                }
                else
                {
                    // normalny sygnal (zadzialal 0/1)
                    if (white) col = Color.Black; else col = Color.White;
                    if ((dw.wiar & (1 << 1)) != 0)
                        str1.AppendFormat("{0}", ((string)("1")));
                    else str1.AppendFormat("{0}", ((string)("0")));
                }
            }
        }
        drawSingleDesc(pDC, str1.ToString(), str2.ToString(), str.ToString(), str1.ToString(), rect, reqCol, white, col, ratio, print);
    }

    // opis sygnału w ramce koloru linii: adres i nazwa, pod nimi wartość we wskaźniku w kolorze jej stanu
    // (val na ekranie, valPrint na wydruku); z lewej zostaje miejsce na pole wyboru
    public void drawSingleDesc(System.Drawing.Graphics pDC, string val, string adr, string name, string valPrint, System.ValueType rect, Color reqCol, [MarshalAs(UnmanagedType.U1)] bool white, Color col, double ratio, [MarshalAs(UnmanagedType.U1)] bool print)
    {
        // rect must hold a Rectangle; the first line shows adr and name in the line colour, the
        // second the value in col, both 22*ratio px from the left to clear the check box.
        Rectangle r = (Rectangle)rect;
        Font pFont = new System.Drawing.Font("Tahoma", (float)(10 * ratio), FontStyle.Regular, GraphicsUnit.Pixel);
        pDC.DrawRectangle(new Pen(reqCol, 1), r);
        pDC.DrawString(adr + " " + name, pFont, new SolidBrush(reqCol), r.Left + (int)(22 * ratio), r.Top + 3);
        pDC.DrawString(print ? valPrint : val, pFont, new SolidBrush(col), r.Left + (int)(22 * ratio), r.Top + (int)(19 * ratio));
    }

    /// <summary>
    /// Sets the default size and connects the focus, mouse, resize and key handlers below.
    /// </summary>
    private void InitializeComponent()
    {
            this.SuspendLayout();
            // 
            // MPlot
            // 
            this.Name = "MPlot";
            this.Size = new System.Drawing.Size(300, 300);
            this.Enter += new System.EventHandler(this.OnEnter);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
            this.Leave += new System.EventHandler(this.OnLeave);
            this.Resize += new System.EventHandler(this.OnResize);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.ResumeLayout(false);

    }

    private void OnPaint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
        this.drawTrends(e.Graphics);
    }

    private void OnResize(object sender, System.EventArgs e)
    {
        // BufferGraphics from the old bitmap is disposed with it before both are replaced.
        if (BufferGraphics!=null) BufferGraphics.Dispose();
        // A zero size becomes 3 px because Bitmap rejects zero dimensions; Refresh then repaints
        // at once with the new buffer.
        if (BackBuffer!=null) BackBuffer.Dispose();
        int w,h;
       
        w = this.Width;
        h = this.Height;
        if (this.Width == 0) w = 3;
        if (this.Height == 0) h = 3;
        BackBuffer = new Bitmap(w, h);
        BufferGraphics = Graphics.FromImage(BackBuffer);
        this.Refresh();
    }

    // LPM rozpoczęcie rysowania prostokąta
    // PPM rozpoczęcie rysowania prostokąta
    private void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        // Presses outside the plot start nothing, so clicks on the check boxes to the right fall
        // through to OnMouseUp. Left starts an X selection spanning the full height from the
        // clamped x; right a Y selection spanning the full width.
        switch (e.Button)       // LEWE
        {
            case MouseButtons.Left:
                {
                    if (this.IsDataValid())
                    {
                            if (e.X > lrx || e.X < ulx)
                                break;
                            if (e.Y > lry || e.Y < uly)
                                break;
                            
                            isRectDraw = false;
                            isRectBegin = true;
                            isRectX = true;
                        
                            rulx = e.X;
                            if (rulx > lrx) rulx = lrx;
                            if (rulx < ulx) rulx = ulx;
                            ruly = uly;
                    }
                    break;
                }
            case MouseButtons.Right:    // PRAWE
                {
                    if (this.IsDataValid())
                    {
                            if (e.X > lrx || e.X < ulx)
                                break;
                            if (e.Y > lry || e.Y < uly)
                                break;
                            
                            isRectDraw = false;
                            isRectBegin = true;
                            isRectX = false;

                            rulx = ulx;
                            ruly = e.Y;
                            if (ruly > lry) ruly = lry;
                            if (ruly < uly) ruly = uly;
                    }
                    break;
                }
        }           // koniec rozpoznawania rodzaju przycisku
    }

    // LPM zakończenie rysowania prostokąta i zmiana parametry osi
    // PPM zakończenie rysowania prostokąta i zmiana parametry osi
    private void OnMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        System.Drawing.Graphics pDC = null;
        pDC = null;
        int j, k;
        switch (e.Button)           // LEWE
        {
            case MouseButtons.Left:
                {
                    if (this.IsDataValid())
                    {
                        // przesunięcie histogramu
                        if (isRectBegin && isRectDraw && isRectX)
                        {
                            // Erases the last frame by drawing it again, then applies the X range;
                            // the break keeps a drag from also toggling a check box.
                            pDC = this.CreateGraphics();
                            this.drawRect(pDC, rulx, ruly, rlrx, rlry);
                            if (pDC != null)
                                pDC.Dispose();
                            isRectBegin = false;
                            isRectDraw = false;
                            rescaleX(rulx, rlrx);
                                redraw();
                            break; 
                        }

                        // A click without a drag toggles each signal whose check box contains the
                        // point; the edges count as inside.
                        for (int i=0;i<nDescRects;i++)          // Czy kliknięcie w maski
                        {
                                j = e.X;
                                k = e.Y;
                            if (j < enRects[i].Left || j > enRects[i].Right)
                                continue;
                            if (k < enRects[i].Top || k > enRects[i].Bottom)
                                continue;
                            // Zmiana parametru WYSWIETL
                            changeEnabled((uint)i);
                            redraw();
                        }
                        
                    }
                    break;
                }
            case MouseButtons.Right:        // PRAWE
                {
                    // A right-button release applies a Y selection only if one was actually
                    // dragged.
                    if (this.IsDataValid() && this.isRectBegin && this.isRectDraw && !this.isRectX)
                    {
                        pDC = this.CreateGraphics();
                        this.drawRect(pDC, rulx, ruly, rlrx, rlry);
                        if (pDC != null)
                            pDC.Dispose();
                        isRectBegin = false;
                        isRectDraw = false;
                        rescaleY(ruly, rlry);
                            redraw();
                    }
                    break;
                }
        }       // Switch rodzaju przycisku
    }

    // rysowanie prostokąta w poruszającym wykresie myszy
    private void OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        System.Drawing.Graphics pDC = null;
        pDC = null;
        if (IsDataValid() && (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right) && isRectBegin)
        {
            // Erases the previous frame, if one is on screen, then draws the new one; X selections
            // keep the full plot height and Y ones the full width, with the moving edge clamped to
            // the plot.
            pDC = this.CreateGraphics();
            if (isRectDraw)
                this.drawRect(pDC, rulx, ruly, rlrx, rlry);
            if (isRectX)
            {
                rlrx = e.X;
                if (rlrx > lrx) rlrx = lrx;
                if (rlrx < ulx) rlrx = ulx;
                    rlry = lry;
            } 
            else
            {
                rlry = e.Y;
                if (rlry > lry) rlry = lry;
                if (rlry < uly) rlry = uly;
                    rlrx = lrx;
            }
            this.drawRect(pDC, rulx, ruly, rlrx, rlry);
            isRectDraw = true;
            if (pDC != null)
                pDC.Dispose();
        }
    }

    protected override bool IsInputKey(System.Windows.Forms.Keys keyData)
    {
        bool val;
        // True for every key except Tab, Return, Escape, Up and Down, so Left, Right, Home and End
        // reach OnKeyDown instead of moving focus, while the listed keys keep their usual dialog
        // handling.
        switch (keyData)
        {
            case Keys.Tab:
            case Keys.Return:
            case Keys.Escape:
            case Keys.Up:
            case Keys.Down:
                {
                    val = false;
                    break;
                }
            default:
                {
                    val = true;
                    break;
                }
        }
      return val;
    }

    private void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
        // Home and End jump to the ends of the history file; arrows move the pointer one sample,
        // or ten with Ctrl. While following in recording mode the called methods ignore them.
        switch (e.KeyCode)
        {
            case Keys.End:                 // End
                {
                    this.setEnd();          // maja zabezpieczenie
                    break;
                }
            case Keys.Home:              // Home
                {
                    this.setBegin();        // jest zabezpieczenie jesli / hist - nie ma funckji
                    break;
                }
            case Keys.Left:                  // Strzałka w lewo 
                {
                    if (e.Control) this.moveLeft(10); else this.moveLeft(1);
                    break;
                }
            case Keys.Right:                  // Strzałka w prawo
                {
                    if (e.Control) this.moveRight(10); else this.moveRight(1);
                    break;
                }           
        }
    }

    private void OnEnter(object sender, System.EventArgs e)
    {
        // Repaints when focus arrives or leaves.
        redraw();
    }

    private void OnLeave(object sender, System.EventArgs e)
    {
        redraw();
    }
}   // klasa MPlot
}   // name-space
