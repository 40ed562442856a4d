using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System.IO;

namespace ESTool
{
	public partial class RecListView : System.Windows.Forms.ListView
	{
		#region Private fields

		// Source types
		private const int WATCH = 1;
		private const int PICTURE = 2;

		// Sorting
		private const int NOSORT = 0;
		private const int CSORT_COLUMNS = 4;

		// Notification messages
		private const int MSG_GOTOHISTORY = 26;

		// Variable status bits
		private const int CP56T_LOCKED = 1;
		/// <summary>
		/// Bit flags tested against gc_shortVar.varStatus in RefreshSignals.
		/// </summary>
		private const int PRESENT_AVAILABLE = 2;
		private const int OUT_OF_SERVICE = 4;

		// Value quality
		private const byte REFRESHED = 0;
		/// <summary>
		/// Quality bits written to wiar. The binary base values (1 false, 2 true) are ORed with one
		/// of these.
		/// </summary>
		private const byte QUESTIONABLE = 4;
		private const byte NOT_REFRESHED = 16;
		private const byte FAIL = 32;
		private const byte WIAR_FLOAT_QUALITY = 1;
		private const byte WIAR_BOOLEAN_QUALITY = 1;
		private const byte WIAR_BOOLEAN_QUALITY_TRUE = 2;

		private ResourceManager mres;
		private System.Windows.Forms.ColumnHeader columnType;
		private System.Windows.Forms.ColumnHeader columnAddress;
		private System.Windows.Forms.ColumnHeader columnSource;
		private System.Windows.Forms.ColumnHeader columnPos;

		// Icon list bitmaps
		private System.Windows.Forms.ImageList icl;
		private System.Windows.Forms.ImageList ich;

		// The assembly that put the icons in the image list.
		private System.Reflection.Assembly _assembly;

		// The stream from which the icons are put into the imagelist.
		private System.IO.Stream _imageStream;

		private COL_INFO[] colinfo;

		/// <summary>
		/// Optional callback; a double-click does nothing while it is null.
		/// </summary>
		public NotifyMethods pNotify;

		gc_shortVar[] sendVarsTable;
		int nACount, nBCount;
		floatV[] aVars;
		DigitalValue[] bVars;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion

		#region Public methods
		/// <summary>
		/// Creates the list of recorded signals: no column sorted, icons of the sources and of the sort order.
		/// </summary>
		public RecListView(ResourceManager rm)
		{
			InitializeComponent();
			mres = rm;

			colinfo = new COL_INFO[CSORT_COLUMNS];
			for (int i = 0; i < CSORT_COLUMNS; i++)
			{
				colinfo[i] = new COL_INFO();
				colinfo[i].iSortOrder = NOSORT;
			}

			// Images 0 Inspector and 1 scheme rows, 2 ascending and 3 descending column.
			_assembly = Assembly.GetExecutingAssembly();
			icl = new ImageList();
			foreach (string s in new string[] { "RecWatch.png", "RecScheme.png", "SortUp.png", "SortDown.png" })
			{
				_imageStream = _assembly.GetManifestResourceStream(s);
				icl.Images.Add(Image.FromStream(_imageStream));
			}
			this.SmallImageList = icl;
			this.ColumnClick += new ColumnClickEventHandler(this.OnColumnClick);
		}

		/// <summary>
		/// Sizes every column to the wider of its header and its contents.
		/// </summary>
		public void AdjustColumnsWidth()
		{
			foreach (ColumnHeader ch in Columns)
				ch.Width = -2;
		}

		/// <summary>
		/// Deletes given record
		/// </summary>
		/// <param name="sp"></param>
		/// <returns></returns>
		public bool DelRecordedSignal(_SRC_PROP sp)
		{
			if (sp == null) return(false);
			
			bool Global;

			if (sp.oSourceClass == null) return(false);
			// A null address means every row of that source class is removed. Otherwise only the
			// first row matching both source class and address is removed.
			if (sp.sAddr == null) Global = true;
			else Global = false;

			System.Windows.Forms.ListViewItem lvi = null;
			_SRC_PROP tsp = null;
			foreach (System.Windows.Forms.ListViewItem l in Items)
			{
				lvi = l as System.Windows.Forms.ListViewItem;
				tsp = lvi.Tag as _SRC_PROP;
				if (Global)
				{
					if (tsp.oSourceClass == sp.oSourceClass)  Items.Remove(lvi);
				}
				else // Picture or Inspector
				{			
					if ( (tsp.oSourceClass == sp.oSourceClass) && 
						(0 == System.String.Compare(tsp.sAddr, sp.sAddr)) )
					{
						Items.Remove(lvi);
						return(true);
					}
				}
			}
			
			return(false);
		}

		/// <summary>
		/// Adds new signal record - ListView style.
		/// </summary>
		/// <param name="sp"></param>
		/// <returns></returns>
		public bool AddRecordedSignal(_SRC_PROP sp)
		{
			int icon_i = 0;
			ListViewItem lv = null;
			if (sp == null) return(false);
			if (sp.oSourceClass == null) return(false);
			
			// Search for duplicates in list
			System.Windows.Forms.ListViewItem lvi = null;
			_SRC_PROP tsp = null;
			foreach (System.Windows.Forms.ListViewItem l in Items)
			{
				lvi = l as System.Windows.Forms.ListViewItem;
				tsp = lvi.Tag as _SRC_PROP;
				// Duplicates are matched on address only, whatever the source. String.Compare
				// treats two nulls as equal.
				if ( 0 == System.String.Compare(tsp.sAddr, sp.sAddr) )
					return(false);
			}
			string str1 = null, str2 = null;
			switch (sp.iSourceType)
			{
				case WATCH:
					str1 = mres.GetString("RecListView_Inspector");
					str2 = String.Format(mres.GetString("RecListView_Row"), sp.yPos);
					icon_i = 0;
					break;
				case PICTURE:
					str1 = mres.GetString("RecListView_Scheme");
					str2 = String.Format(mres.GetString("RecListView_Coordinates"), sp.xPos, sp.yPos);
					icon_i = 1;
					break;
				// An unknown source type leaves both texts null and uses icon 0.
				default:
					break;
			}

			lv = new ListViewItem(str1);
			lv.ImageIndex = icon_i;
			lv.SubItems.Add(sp.sAddr);
			lv.SubItems.Add(sp.sSourceName);
			lv.SubItems.Add(str2);

			// Records the row's position at insertion time, before any sorting reorders Items.
			sp.iOriginalIndex = Items.Count;
			lv.Tag = sp;
			Items.Add(lv);
			return(true);
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Shows the sort order of a column: 1 arrow up, -1 arrow down, NOSORT none.
		/// </summary>
		private void SetColumnSortIcon(int column, int order)
		{
			if (order == NOSORT) Columns[column].ImageIndex = -1;
			else if (order > 0) Columns[column].ImageIndex = 2;
			else Columns[column].ImageIndex = 3;
		}

		/// <summary>
		/// Context sorting when user clicks on particular header of list view item
		/// </summary>
		/// <param name="o"></param>
		/// <param name="e"></param>
		private void OnColumnClick(System.Object o, ColumnClickEventArgs e)
		{
			int i;
			COL_INFO ci = null;

			// Reset sorting status for all columns
			for (i = 0; i < CSORT_COLUMNS; ++i)
			{
					// Only the first CSORT_COLUMNS (4) columns are tracked, one for each header.
					// Others are reset so at most one column shows a sort icon.
					if ( (i != e.Column) && 
						(colinfo[i].iSortOrder != NOSORT) )
					{
						colinfo[i].iSortOrder = NOSORT; 
						SetColumnSortIcon(i, NOSORT);
					}
			}//for

			// Get the sorting order for the clicked column
			ci = colinfo[e.Column];


			// Each click cycles the column NOSORT → 1 (ascending icon) → -1 → NOSORT. The comparer
			// is installed even when the order returns to NOSORT.
			switch (ci.iSortOrder)
			{
				case -1:  
					SetColumnSortIcon(e.Column, NOSORT); 
					ci.iSortOrder = NOSORT;
					break;
				case NOSORT:
					SetColumnSortIcon(e.Column, 1); 
					ci.iSortOrder = 1;
					break;
				case 1:
					SetColumnSortIcon(e.Column, -1);
					ci.iSortOrder = -1;
					break;
				default: break;
			}

			// Set the sorter on the lsitview with
			// the column index and the sort order
			this.ListViewItemSorter = 
				new ListViewItemComparer(e.Column, ci.iSortOrder);

			// Sort the list
			this.Sort();
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.ColumnHeader[] rgvar = null;
		    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecListView));
		    this.columnType = new System.Windows.Forms.ColumnHeader();
		    this.columnAddress = new System.Windows.Forms.ColumnHeader();
		    this.columnSource = new System.Windows.Forms.ColumnHeader();
		    this.columnPos = new System.Windows.Forms.ColumnHeader();
		    this.SuspendLayout();
		    // 
		    // columnType
		    // 
		    resources.ApplyResources(this.columnType, "columnType");
		    // 
		    // columnAddress
		    // 
		    resources.ApplyResources(this.columnAddress, "columnAddress");
		    // 
		    // columnSource
		    // 
		    resources.ApplyResources(this.columnSource, "columnSource");
		    // 
		    // columnPos
		    // 
		    resources.ApplyResources(this.columnPos, "columnPos");
		    // 
		    // RecListView
		    // 
		    resources.ApplyResources(this, "$this");
            rgvar = new System.Windows.Forms.ColumnHeader[] {
                                                                this.columnType,
                                                                this.columnAddress,
                                                                this.columnSource,
                                                                this.columnPos};

            this.Columns.AddRange(rgvar);
		    this.FullRowSelect = true;
		    this.GridLines = true;
		    this.View = System.Windows.Forms.View.Details;
		    this.DoubleClick += new System.EventHandler(this.OnDoubleClick);
		    this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
		    this.ResumeLayout(false);

		}

		/// <summary>
		/// Asks the owner to go to the source of the selected signal
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnDoubleClick(object sender, System.EventArgs e)
		{
			if (pNotify == null) return;
			// Acts only when exactly one row is selected.
			if (base.SelectedItems.Count != 1) return;

			ListViewItem lvi = null;
			_SRC_PROP sp = null;
			foreach(System.Windows.Forms.ListViewItem lvi_ in base.SelectedItems)
			{
				lvi = lvi_ as System.Windows.Forms.ListViewItem;
				sp = lvi.Tag as _SRC_PROP;
				if (sp.oSourceClass != null)
				{
					pNotify(MSG_GOTOHISTORY, lvi.Tag, null);
					break;
				}
			}
		}

		/// <summary>
		/// Sends all signals registered to plot object
		/// </summary>
		/// <param name="Com"></param>
		/// <returns></returns>
		public bool SendSignalsToPlot(CommunicForm Com, RecordView plot)
		{
			if (Com == null || plot == null) return(false);
			bool [] Space = null;
			if (Items.Count > 0)
			{
				Space = new bool[Items.Count];
				Watch w = null;
				// Built only when null. ClearPlotSignals nulls it and zeroes nACount/nBCount,
				// which this method only increments.
				if (sendVarsTable == null) 
					sendVarsTable = new gc_shortVar[Items.Count];

				ListViewItem lvi = null;
				IEnumerator myEnumerator = base.Items.GetEnumerator();
				_SRC_PROP sp;
				int k = 0;
				while (myEnumerator.MoveNext())
				{
					lvi = myEnumerator.Current as System.Windows.Forms.ListViewItem;
					sp = lvi.Tag as _SRC_PROP;
					sendVarsTable[k] = new gc_shortVar();
					sendVarsTable[k].varName = sp.sAddr;

					// An address starting with 'A' is analog (format 1); any other address is
					// binary (format 2).
					if (sp.sAddr[0] == 'A')
					{
						sendVarsTable[k].varFormat = 1;
						nACount++;
					}
					else
					{
						sendVarsTable[k].varFormat = 2;
						nBCount++;
					}

					// Only inspector rows are later registered with a Watch, and the first Watch
					// found is used for all of them.
					if (sp.iSourceType == WATCH)
					{
						Space[k] = true;
						if (w == null) w = sp.oSourceClass as Watch;
					}else 
						Space[k] = false;
					k++;
				}
				
				// Every variable is read once before registration. A null entry aborts with false.
				foreach (gc_shortVar g in sendVarsTable)
				{
					if (g == null) return(false);
					Com.DoAction((int)Actions.GETVAR, g, null);
				}
				
				RgsAnDesc[] SendAns = new RgsAnDesc[nACount];
				RgsDwDesc[] SendDws = new RgsDwDesc[nBCount];

				int it = 0, id = 0;
				k = 0;
				myEnumerator = sendVarsTable.GetEnumerator();
				// Walks the table in the same order as the first pass, so k stays in step with
				// Space. Example: A1, B1, A2 gives SendAns [A1, A2], SendDws [B1], and Space
				// indexes 0, 1, 2.
				while (myEnumerator != null)
				{
					gc_shortVar g = null;
					if(myEnumerator.MoveNext())
						g = myEnumerator.Current as gc_shortVar;
					else
						break;
					if (g == null) return(false);
					if (g.varName[0] == 'A')
					{
						SendAns[it] = new RgsAnDesc();
						SendAns[it].adr = g.varName;
						if (Space[k++] == true)
						{
							if (w != null) w.DoAction((int)Actions.RGSAN, SendAns[it], null);
						}
						it++;
					}
					else
					{
						SendDws[id] = new RgsDwDesc();
						SendDws[id].adr = g.varName;
						if (Space[k++] == true)
						{
							if (w != null) w.DoAction((int)Actions.RGSDW, SendDws[id], null);
						}
						id++;
					}
				}
				plot.GetPlotObject().start(SendAns, (uint)SendAns.Length, SendDws, (uint)SendDws.Length);

				// Value buffers are sized to the same counts and order passed to start.
				// RefreshSignals fills them by position.
				aVars = new floatV[nACount];
				for (int i=0; i < nACount; i++)
					aVars[i] = new floatV();
				
				bVars = new DigitalValue[nBCount];
				for (int i=0; i < nBCount; i++)
					bVars[i] = new DigitalValue();
			}//if >0
			return(true);
		}

		/// <summary>
		/// Refreshes signal list
		/// </summary>
		/// <param name="Com"></param>
		/// <param name="plot"></param>
		/// <returns></returns>
		public bool RefreshSignals(CommunicForm Com, RecordView plot)
		{
			byte quality;

			// Must follow SendSignalsToPlot: sendVarsTable, aVars and bVars are used here without
			// null checks.
			IEnumerator myEnumerator = sendVarsTable.GetEnumerator();
			while (myEnumerator != null)
			{
				gc_shortVar g = null;
				if (myEnumerator.MoveNext())
					g = myEnumerator.Current as gc_shortVar;
				else
					break;
				if (g == null) return(false);
				Com.DoAction((int)Actions.GETVAR, g, null);
			}

			// Rewinds the same enumerator so the second pass sees the variables in the read order.
			myEnumerator.Reset();
			
			int j = 0, id = 0;
			bool var = false;
			while ( myEnumerator != null )
			{
				gc_shortVar g = null;
				if (myEnumerator.MoveNext())
					g = myEnumerator.Current as gc_shortVar;
				else
					break;
				if (g == null) return(false);

				if (g.varName[0] == 'A')
				{
					bool fail = false;
					try
					{
						// A value that cannot be converted is stored as 0 with FAIL, and the
						// status bits are skipped.
						aVars[j].val = System.Convert.ToSingle(APLib.FixDecimalSeparator(g.varValue));
					}
					catch (Exception)
					{
						aVars[j].val = 0.0f;
						aVars[j].wiar = FAIL;
						// Error converting bit string to number
						fail = true;
					}
					if (!fail)
					{
						// Later checks overwrite earlier ones, so OUT_OF_SERVICE beats
						// CP56T_LOCKED, which beats availability. Example: status 3 gives
						// QUESTIONABLE; status 6 gives FAIL.
						if ((g.varStatus & PRESENT_AVAILABLE) != 0) aVars[j].wiar = REFRESHED;
						else aVars[j].wiar = NOT_REFRESHED;
						if ((g.varStatus & CP56T_LOCKED) != 0) aVars[j].wiar = QUESTIONABLE;
						if ((g.varStatus & OUT_OF_SERVICE) != 0) aVars[j].wiar = FAIL;
					}//!fail
					j++;
				}
				else
				{
					bool fail = false;

					// The binary value comes from the first character: '0' or '1', anything else
					// is FAIL.
					switch(g.varValue[0])
					{
						case '0':
							var = false; break;
						case '1':
							var = true; break;
						default:
							fail = true; break;
					}
					if (fail)
					{
						quality = WIAR_FLOAT_QUALITY;
						bVars[id].wiar = quality;
						// Stores 1 | 32 = 33.
						bVars[id].wiar = (byte)(quality | FAIL);
					}//fail
					else
					{
						if (var) quality = WIAR_BOOLEAN_QUALITY_TRUE;
						else quality = WIAR_BOOLEAN_QUALITY;
						bVars[id].wiar = quality;

						// Each check ORs onto the base quality rather than the previous wiar, so
						// only the highest-ranked flag survives. Example: true, not available and
						// locked gives 2 | 4 = 6, not 22.
						if ((g.varStatus & PRESENT_AVAILABLE) != 0) {}
						else bVars[id].wiar = (byte)(quality | NOT_REFRESHED);

						if ((g.varStatus & CP56T_LOCKED) != 0) bVars[id].wiar = (byte)(quality | QUESTIONABLE);
						if ((g.varStatus & OUT_OF_SERVICE) != 0) bVars[id].wiar = (byte)(quality | FAIL);
					}//else fail					
					id++;
				}//bvars
			}

			plot.GetPlotObject().addData(aVars, (uint)nACount, bVars, (uint)nBCount);

			return(true);
		}

		/// <summary>
		/// Drops the tables and zeroes the counters so the next SendSignalsToPlot rebuilds them
		/// from the current rows.
		/// </summary>
		public void ClearPlotSignals()
		{
			if ( sendVarsTable != null )
			{
				sendVarsTable = null;
				sendVarsTable = null;
			}
			if ( aVars != null )
			{
				aVars = null;
				aVars = null;
			}
			if ( bVars != null )
			{
				bVars = null;
				bVars = null;
			}
			nBCount = 0;
			nACount = 0;
		}

		/// <summary>
		/// Helper user defined function. Used when user presses Delete key.
		/// </summary>
		public void DelSelectedRow()
		{
			ListViewItem lvi = null;
			foreach(System.Windows.Forms.ListViewItem lvi_ in base.SelectedItems)
			{
				lvi = lvi_ as System.Windows.Forms.ListViewItem;
				if (lvi != null)
					lvi.Remove();
			}

		}

		/// <summary>
		/// Checks if user presses Delete key
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			System.Windows.Forms.Keys key = e.KeyData;
			// KeyData includes modifiers, so only Delete with no Shift, Ctrl or Alt removes rows.
			switch (key)
			{
				case Keys.Delete:
					DelSelectedRow();
					break;
				default: 
					break; //do nothing
			}
		}//OnKeyDown()
		#endregion

    }

}
