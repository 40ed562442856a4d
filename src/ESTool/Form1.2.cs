/*
 * Keeps a six-slot list of recent projects, switches the look of the docking, toolbar and
 * status-bar managers, prints open schematic tabs one per page, saves and restores per-project
 * dock layouts, and shows the About box. Clicking a recent label resolves that slot's path and
 * checks that the file exists. It then offers to save the current work, closes the current project
 * and opens the chosen one. On success it calls UpdatePrjHistory and LoadCurrentProjectLayout.
 * Printing shares printPagesTable and currentPrintPageIndex: PreparePrintPages rebuilds the table
 * and resets the index, and pd_PrintPage advances the index once per printed page, so
 * PreparePrintPages must run before each print job.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Data;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.Cryptography;
using Microsoft.Win32;
using TD.SandDock;
using TD.SandBar;
using System.Drawing.Printing;

namespace ESTool
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Moves the project to the front of the six-slot recent list, and always returns true. A
		/// slot matches only when both name and path compare equal, case-sensitive, whatever the
		/// path separator.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		bool UpdatePrjHistory(string prjName, string prjPath)
		{
			// Holds the 1-based slot that matched, or stays 0 when no slot matches, which the
			// switch below treats as a new project.
			int count=0;
			bool bret;
			// The normalized path is used only for comparing; the slots store prjPath as passed.
			// For example, "C:/a/b.prj" matches a stored "C:\a\b.prj", but if it goes in as a new
			// entry it keeps its forward slashes.
			string path = prjPath.Replace('/', '\\');

			// The ?. guard lets a slot whose path is null be compared without throwing;
			// string.Compare counts two nulls as equal, and a null never equals a non-null string.
			if( 0==string.Compare(recentPrjs.recPrjName1, prjName) &&
				0==string.Compare(recentPrjs.recPrjFile1?.Replace('/', '\\'), path))
				count=1;
			else if(0==string.Compare(recentPrjs.recPrjName2, prjName) &&
				0==string.Compare(recentPrjs.recPrjFile2?.Replace('/', '\\'), path))
				count=2;
			else if(0==string.Compare(recentPrjs.recPrjName3, prjName) &&
				0==string.Compare(recentPrjs.recPrjFile3?.Replace('/', '\\'), path))
				count=3;
			else if(0==string.Compare(recentPrjs.recPrjName4, prjName) &&
				0==string.Compare(recentPrjs.recPrjFile4?.Replace('/', '\\'), path))
				count=4;
			else if(0==string.Compare(recentPrjs.recPrjName5, prjName) &&
				0==string.Compare(recentPrjs.recPrjFile5?.Replace('/', '\\'), path))
				count=5;
			else if(0==string.Compare(recentPrjs.recPrjName6, prjName) &&
				0==string.Compare(recentPrjs.recPrjFile6?.Replace('/', '\\'), path))
				count=6;
			
			// Shifts every slot above the matched one down by one and writes the project into slot
			// 1, overwriting the matched slot. For a match in slot 4, old slots 1, 2 and 3 move to
			// 2, 3 and 4, while slots 5 and 6 keep their values.
			switch(count)
			{
				case 0: //new project
				// A new project and a match in the last slot need the same full shift; for a new
				// project the old sixth entry drops off the list.
				case 6:
					recentPrjs.recPrjName6 = recentPrjs.recPrjName5;
					recentPrjs.recPrjFile6 = recentPrjs.recPrjFile5;
					recentPrjs.recPrjName5 = recentPrjs.recPrjName4;
					recentPrjs.recPrjFile5 = recentPrjs.recPrjFile4;
					recentPrjs.recPrjName4 = recentPrjs.recPrjName3;
					recentPrjs.recPrjFile4 = recentPrjs.recPrjFile3;
					recentPrjs.recPrjName3 = recentPrjs.recPrjName2;
					recentPrjs.recPrjFile3 = recentPrjs.recPrjFile2;
					recentPrjs.recPrjName2 = recentPrjs.recPrjName1;
					recentPrjs.recPrjFile2 = recentPrjs.recPrjFile1;
					recentPrjs.recPrjName1 = prjName;
					recentPrjs.recPrjFile1 = prjPath;
					break;
				// Already first, so nothing moves and the stored strings are not replaced by the
				// new arguments.
				case 1:
					break;
				case 2:
					recentPrjs.recPrjName2 = recentPrjs.recPrjName1;
					recentPrjs.recPrjFile2 = recentPrjs.recPrjFile1;
					recentPrjs.recPrjName1 = prjName;
					recentPrjs.recPrjFile1 = prjPath;
					break;
				case 3:
					recentPrjs.recPrjName3 = recentPrjs.recPrjName2;
					recentPrjs.recPrjFile3 = recentPrjs.recPrjFile2;
					recentPrjs.recPrjName2 = recentPrjs.recPrjName1;
					recentPrjs.recPrjFile2 = recentPrjs.recPrjFile1;
					recentPrjs.recPrjName1 = prjName;
					recentPrjs.recPrjFile1 = prjPath;
					break;
				case 4:
					recentPrjs.recPrjName4 = recentPrjs.recPrjName3;
					recentPrjs.recPrjFile4 = recentPrjs.recPrjFile3;
					recentPrjs.recPrjName3 = recentPrjs.recPrjName2;
					recentPrjs.recPrjFile3 = recentPrjs.recPrjFile2;
					recentPrjs.recPrjName2 = recentPrjs.recPrjName1;
					recentPrjs.recPrjFile2 = recentPrjs.recPrjFile1;
					recentPrjs.recPrjName1 = prjName;
					recentPrjs.recPrjFile1 = prjPath;
					break;
				case 5:
					recentPrjs.recPrjName5 = recentPrjs.recPrjName4;
					recentPrjs.recPrjFile5 = recentPrjs.recPrjFile4;
					recentPrjs.recPrjName4 = recentPrjs.recPrjName3;
					recentPrjs.recPrjFile4 = recentPrjs.recPrjFile3;
					recentPrjs.recPrjName3 = recentPrjs.recPrjName2;
					recentPrjs.recPrjFile3 = recentPrjs.recPrjFile2;
					recentPrjs.recPrjName2 = recentPrjs.recPrjName1;
					recentPrjs.recPrjFile2 = recentPrjs.recPrjFile1;
					recentPrjs.recPrjName1 = prjName;
					recentPrjs.recPrjFile1 = prjPath;
					break;
				default:
					break;
			}
			
			//update history
			recentLabel1.Text=recentPrjs.recPrjName1;
			// The link area covers the whole name, so all of the label text is clickable; an empty
			// slot gets a zero-length area.
			LinkArea link1=new LinkArea(0, recentPrjs.recPrjName1.Length);
			recentLabel1.LinkArea=link1;
			recentLabel2.Text=recentPrjs.recPrjName2;
			LinkArea link2=new LinkArea(0, recentPrjs.recPrjName2.Length);
			recentLabel2.LinkArea=link2;
			recentLabel3.Text=recentPrjs.recPrjName3;
			LinkArea link3=new LinkArea(0, recentPrjs.recPrjName3.Length);
			recentLabel3.LinkArea=link3;
			recentLabel4.Text=recentPrjs.recPrjName4;
			LinkArea link4=new LinkArea(0, recentPrjs.recPrjName4.Length);
			recentLabel4.LinkArea=link4;
			recentLabel5.Text=recentPrjs.recPrjName5;
			LinkArea link5=new LinkArea(0, recentPrjs.recPrjName5.Length);
			recentLabel5.LinkArea=link5;
			recentLabel6.Text=recentPrjs.recPrjName6;
			LinkArea link6=new LinkArea(0, recentPrjs.recPrjName6.Length);
			recentLabel6.LinkArea=link6;

			bret=true;
			return bret;
		}
		/// <summary>
		/// whichlabel is the 1-based slot number passed by the six label handlers. The method opens
		/// that slot's project, or offers to drop the entry when its file is missing.
		/// </summary>
		void RecentLabelClickAction(int whichlabel)
		{
			//Open project;
			string prjPath=null;
			PRJ_PROP prjProp=null;

			int swt, ndx;
			FileInfo fi=null;
			prjProp=null;
			prjPath = null;
			ndx = whichlabel;
			// Converts to a 0-based index; a value outside 1..6 matches no case and leaves prjPath
			// null.
			ndx--;
			switch(ndx)
			{
				case 0:
					prjPath = recentPrjs.recPrjFile1;
					break;
				case 1:
					prjPath = recentPrjs.recPrjFile2;
					break;
				case 2:
					prjPath = recentPrjs.recPrjFile3;
					break;
				case 3:
					prjPath = recentPrjs.recPrjFile4;
					break;
				case 4:
					prjPath = recentPrjs.recPrjFile5;
					break;
				case 5:
					prjPath = recentPrjs.recPrjFile6;
					break;
				
			}
			// An empty slot does nothing, so clicking a blank label is harmless.
			if (prjPath.Length <= 0)
				return;
			fi = new FileInfo(prjPath);
			if ( ! fi.Exists)
			{
				// The format string gets the missing path as its only argument, and Yes and No
				// decide whether the entry is removed.
				DialogResult result=MessageBox.Show(String.Format(mres.GetString("Form1_PrjFileNotFound"), prjPath), 
												"ESTool", 
												MessageBoxButtons.YesNo, 
												MessageBoxIcon.Question);
				if (result== DialogResult.Yes)
				{
					//remove this historical entry
					swt = whichlabel;
					swt--;
					// Removing a slot moves every later slot up by one and blanks slot 6 with
					// String.Empty. Removing slot 2 moves slots 3 to 6 into 2 to 5 and leaves slot
					// 1 as it was.
					switch(swt)
					{
						case 0:
							recentPrjs.recPrjFile1 = recentPrjs.recPrjFile2;
							recentPrjs.recPrjFile2 = recentPrjs.recPrjFile3;
							recentPrjs.recPrjFile3 = recentPrjs.recPrjFile4;
							recentPrjs.recPrjFile4 = recentPrjs.recPrjFile5;
							recentPrjs.recPrjFile5 = recentPrjs.recPrjFile6;
							recentPrjs.recPrjFile6 = String.Empty;
							recentPrjs.recPrjName1 = recentPrjs.recPrjName2;
							recentPrjs.recPrjName2 = recentPrjs.recPrjName3;
							recentPrjs.recPrjName3 = recentPrjs.recPrjName4;
							recentPrjs.recPrjName4 = recentPrjs.recPrjName5;
							recentPrjs.recPrjName5 = recentPrjs.recPrjName6;
							recentPrjs.recPrjName6 = String.Empty;
							break;
						case 1:
							recentPrjs.recPrjFile2 = recentPrjs.recPrjFile3;
							recentPrjs.recPrjFile3 = recentPrjs.recPrjFile4;
							recentPrjs.recPrjFile4 = recentPrjs.recPrjFile5;
							recentPrjs.recPrjFile5 = recentPrjs.recPrjFile6;
							recentPrjs.recPrjFile6 = String.Empty;
							recentPrjs.recPrjName2 = recentPrjs.recPrjName3;
							recentPrjs.recPrjName3 = recentPrjs.recPrjName4;
							recentPrjs.recPrjName4 = recentPrjs.recPrjName5;
							recentPrjs.recPrjName5 = recentPrjs.recPrjName6;
							recentPrjs.recPrjName6 = String.Empty;
							break;
						case 2:
							recentPrjs.recPrjFile3 = recentPrjs.recPrjFile4;
							recentPrjs.recPrjFile4 = recentPrjs.recPrjFile5;
							recentPrjs.recPrjFile5 = recentPrjs.recPrjFile6;
							recentPrjs.recPrjFile6 = String.Empty;
							recentPrjs.recPrjName3 = recentPrjs.recPrjName4;
							recentPrjs.recPrjName4 = recentPrjs.recPrjName5;
							recentPrjs.recPrjName5 = recentPrjs.recPrjName6;
							recentPrjs.recPrjName6 = String.Empty;
							break;
						case 3:
							recentPrjs.recPrjFile4 = recentPrjs.recPrjFile5;
							recentPrjs.recPrjFile5 = recentPrjs.recPrjFile6;
							recentPrjs.recPrjFile6 = String.Empty;
							recentPrjs.recPrjName4 = recentPrjs.recPrjName5;
							recentPrjs.recPrjName5 = recentPrjs.recPrjName6;
							recentPrjs.recPrjName6 = String.Empty;
							break;
						case 4:
							recentPrjs.recPrjFile5 = recentPrjs.recPrjFile6;
							recentPrjs.recPrjFile6 = String.Empty;
							recentPrjs.recPrjName5 = recentPrjs.recPrjName6;
							recentPrjs.recPrjName6 = String.Empty;
							break;
						case 5:
							recentPrjs.recPrjFile6 = String.Empty;
							recentPrjs.recPrjName6 = String.Empty;
							break;							
					}
					//update ui recent history
					recentLabel1.Text=recentPrjs.recPrjName1;
					// The labels are refreshed the same way as in UpdatePrjHistory, so the emptied
					// last slot shows no text and has a zero-length link area.
					LinkArea link1=new LinkArea(0, recentPrjs.recPrjName1.Length);
					recentLabel1.LinkArea=link1;
					recentLabel2.Text=recentPrjs.recPrjName2;
					LinkArea link2=new LinkArea(0, recentPrjs.recPrjName2.Length);
					recentLabel2.LinkArea=link2;
					recentLabel3.Text=recentPrjs.recPrjName3;
					LinkArea link3=new LinkArea(0, recentPrjs.recPrjName3.Length);
					recentLabel3.LinkArea=link3;
					recentLabel4.Text=recentPrjs.recPrjName4;
					LinkArea link4=new LinkArea(0, recentPrjs.recPrjName4.Length);
					recentLabel4.LinkArea=link4;
					recentLabel5.Text=recentPrjs.recPrjName5;
					LinkArea link5=new LinkArea(0, recentPrjs.recPrjName5.Length);
					recentLabel5.LinkArea=link5;
					recentLabel6.Text=recentPrjs.recPrjName6;
					LinkArea link6=new LinkArea(0, recentPrjs.recPrjName6.Length);
					recentLabel6.LinkArea=link6;
					return;
				}
				// A kept entry is not opened either.
				return;
			}
			// Either prompt can cancel. The project is asked about first and then the schematics,
			// and both come before the close below, so cancelling leaves the current project open.
			if ( ! SavePrjWithQuestion() )
				return;
			if ( ! SaveAllSchWithQuestion() )
				return;
			
			// The current project is closed before the open is tried. If OpenProject fails, no
			// project is reopened and the history stays as it was.
			pt.CloseProject();
			if(pt.OpenProject(prjPath))
			{
				prjProp=pt.GetPrjProp();					
				// The history is updated from the name and file that the opened project reports,
				// not from the label's stored path, so the entry moves to the front only when
				// those values match the slot.
				this.UpdatePrjHistory(prjProp.pszPrjName, prjProp.pszPrjFile);
				this.dockControl1.Activate();
				// The layout is restored after the dock control is activated, and it is looked up
				// by the project name.
				this.LoadCurrentProjectLayout(prjProp.pszPrjName);		
			}		
			
		}
		/// <summary>
		/// Each of the six label handlers passes its own 1-based slot number.
		/// </summary>
		private void recentLabel1_Click(object sender, System.EventArgs e)
		{
			RecentLabelClickAction(1);
		}

		private void recentLabel2_Click(object sender, System.EventArgs e)
		{
			RecentLabelClickAction(2);
		}

		private void recentLabel3_Click(object sender, System.EventArgs e)
		{
			RecentLabelClickAction(3);
		}

		private void recentLabel4_Click(object sender, System.EventArgs e)
		{
			RecentLabelClickAction(4);		
		}

		private void recentLabel5_Click(object sender, System.EventArgs e)
		{
			RecentLabelClickAction(5);
		}

		private void recentLabel6_Click(object sender, System.EventArgs e)
		{
			RecentLabelClickAction(6);
		}
		/// <summary>
		/// Values 1 to 4 select the Office 2003 look with Default, Blue, Olive or Silver colors.
		/// Values 5 to 8 select the Whidbey look with the same colors, and 9 to 12 select Office
		/// 2007 with default, Blue, Black or Silver. Each case gives the dock manager its own
		/// renderer and shares one SandBar renderer across sandBarManager1, statusBar1 and toolBar4
		/// to toolBar6. Any other value changes nothing but still repaints.
		/// </summary>
		private void ApplyColorScheme(int iRendererType)
		{
			Office2003Renderer orend=null;
			Office2007Renderer o27end=null;
			WhidbeyRenderer whirend=null;
			
			switch (iRendererType)
			{
				case 1:
					sandDockManager1.Renderer=new TD.SandDock.Rendering.Office2003Renderer(TD.SandDock.Rendering.WindowsColorScheme.Default);
					orend=new Office2003Renderer();
					orend.ColorScheme =  Office2003Renderer.Office2003ColorScheme.Default;
					
					sandBarManager1.Renderer=orend;
					this.statusBar1.Renderer=orend;
					toolBar4.Renderer=orend;
					toolBar5.Renderer=orend;
					toolBar6.Renderer=orend;
					// Only the Office 2003 and Office 2007 cases set this flag; the Whidbey cases
					// leave it as it was.
					ToolStripManager.VisualStylesEnabled=true;
					sandDockManager1.BorderStyle=TD.SandDock.Rendering.BorderStyle.Flat;
					break;
				case 2:
					sandDockManager1.Renderer=new TD.SandDock.Rendering.Office2003Renderer(TD.SandDock.Rendering.WindowsColorScheme.Blue);
					orend=new Office2003Renderer();
					orend.ColorScheme =  Office2003Renderer.Office2003ColorScheme.Blue;
					
					sandBarManager1.Renderer=orend;
					this.statusBar1.Renderer=orend;
					toolBar4.Renderer=orend;
					toolBar5.Renderer=orend;
					toolBar6.Renderer=orend;
					ToolStripManager.VisualStylesEnabled=true;
					sandDockManager1.BorderStyle=TD.SandDock.Rendering.BorderStyle.Flat;
					break;
				case 3:
					sandDockManager1.Renderer=new TD.SandDock.Rendering.Office2003Renderer(TD.SandDock.Rendering.WindowsColorScheme.Olive);
					orend=new Office2003Renderer();
					orend.ColorScheme =  Office2003Renderer.Office2003ColorScheme.Olive;
					
					sandBarManager1.Renderer=orend;
					this.statusBar1.Renderer=orend;
					toolBar4.Renderer=orend;
					toolBar5.Renderer=orend;
					toolBar6.Renderer=orend;
					ToolStripManager.VisualStylesEnabled=true;
					sandDockManager1.BorderStyle=TD.SandDock.Rendering.BorderStyle.Flat;
					break;
				case 4:
					sandDockManager1.Renderer=new TD.SandDock.Rendering.Office2003Renderer(TD.SandDock.Rendering.WindowsColorScheme.Silver);
					orend=new Office2003Renderer();
					orend.ColorScheme =  Office2003Renderer.Office2003ColorScheme.Silver;
					
					sandBarManager1.Renderer=orend;
					this.statusBar1.Renderer=orend;
					toolBar4.Renderer=orend;
					toolBar5.Renderer=orend;
					toolBar6.Renderer=orend;
					ToolStripManager.VisualStylesEnabled=true;
					sandDockManager1.BorderStyle=TD.SandDock.Rendering.BorderStyle.Flat;
					break;
				case 5:
					// Unlike cases 6 to 8, the dock renderer here is built without a color scheme
					// argument.
					sandDockManager1.Renderer=new TD.SandDock.Rendering.WhidbeyRenderer();
					whirend=new WhidbeyRenderer();
					whirend.ColorScheme =  Office2003Renderer.Office2003ColorScheme.Default;
					sandBarManager1.Renderer=whirend;
					this.statusBar1.Renderer=whirend;
					toolBar4.Renderer=whirend;
					toolBar5.Renderer=whirend;
					toolBar6.Renderer=whirend;
					sandDockManager1.BorderStyle=TD.SandDock.Rendering.BorderStyle.Flat;
					break;
				case 6:
					sandDockManager1.Renderer=new TD.SandDock.Rendering.WhidbeyRenderer(TD.SandDock.Rendering.WindowsColorScheme.Blue);
					whirend=new WhidbeyRenderer();
					whirend.ColorScheme =  Office2003Renderer.Office2003ColorScheme.Blue;
					sandBarManager1.Renderer=whirend;
					this.statusBar1.Renderer=whirend;
					toolBar4.Renderer=whirend;
					toolBar5.Renderer=whirend;
					toolBar6.Renderer=whirend;
					sandDockManager1.BorderStyle=TD.SandDock.Rendering.BorderStyle.Flat;
					break;
				case 7:
					sandDockManager1.Renderer=new TD.SandDock.Rendering.WhidbeyRenderer(TD.SandDock.Rendering.WindowsColorScheme.Olive);
					whirend=new WhidbeyRenderer();
					whirend.ColorScheme =  Office2003Renderer.Office2003ColorScheme.Olive;
					sandBarManager1.Renderer=whirend;
					this.statusBar1.Renderer=whirend;
					toolBar4.Renderer=whirend;
					toolBar5.Renderer=whirend;
					toolBar6.Renderer=whirend;
					sandDockManager1.BorderStyle=TD.SandDock.Rendering.BorderStyle.Flat;
					break;
				case 8:
					sandDockManager1.Renderer=new TD.SandDock.Rendering.WhidbeyRenderer(TD.SandDock.Rendering.WindowsColorScheme.Silver);
					whirend=new WhidbeyRenderer();
					whirend.ColorScheme =  Office2003Renderer.Office2003ColorScheme.Silver;
					sandBarManager1.Renderer=whirend;
					this.statusBar1.Renderer=whirend;
					toolBar4.Renderer=whirend;
					toolBar5.Renderer=whirend;
					toolBar6.Renderer=whirend;
					sandDockManager1.BorderStyle=TD.SandDock.Rendering.BorderStyle.Flat;
					break;
				case 9:
					sandDockManager1.Renderer=new TD.SandDock.Rendering.Office2007Renderer();
					// No ColorScheme is set, so this renderer keeps its own default colors.
					o27end=new Office2007Renderer();
									
					sandBarManager1.Renderer=o27end;
					this.statusBar1.Renderer=o27end;
					toolBar4.Renderer=o27end;
					toolBar5.Renderer=o27end;
					toolBar6.Renderer=o27end;
					ToolStripManager.VisualStylesEnabled=true;
					// The Office 2007 cases turn off the dock border, while the Office 2003 and
					// Whidbey cases use a flat border.
					sandDockManager1.BorderStyle=TD.SandDock.Rendering.BorderStyle.None;
					break;
				case 10:
					sandDockManager1.Renderer=new TD.SandDock.Rendering.Office2007Renderer(TD.SandDock.Rendering.Office2007ColorScheme.Blue);
					o27end=new Office2007Renderer();
					o27end.ColorScheme =  Office2007ColorScheme.Blue;
					
					sandBarManager1.Renderer=o27end;
					this.statusBar1.Renderer=o27end;
					toolBar4.Renderer=o27end;
					toolBar5.Renderer=o27end;
					toolBar6.Renderer=o27end;
					ToolStripManager.VisualStylesEnabled=true;
					sandDockManager1.BorderStyle=TD.SandDock.Rendering.BorderStyle.None;
					break;
				case 11:
					sandDockManager1.Renderer=new TD.SandDock.Rendering.Office2007Renderer(TD.SandDock.Rendering.Office2007ColorScheme.Black);
					o27end=new Office2007Renderer();
					o27end.ColorScheme =  Office2007ColorScheme.Black;
					
					sandBarManager1.Renderer=o27end;
					this.statusBar1.Renderer=o27end;
					toolBar4.Renderer=o27end;
					toolBar5.Renderer=o27end;
					toolBar6.Renderer=o27end;
					ToolStripManager.VisualStylesEnabled=true;
					sandDockManager1.BorderStyle=TD.SandDock.Rendering.BorderStyle.None;
					break;
				case 12:
					sandDockManager1.Renderer=new TD.SandDock.Rendering.Office2007Renderer(TD.SandDock.Rendering.Office2007ColorScheme.Silver);
					o27end=new Office2007Renderer();
					o27end.ColorScheme =  Office2007ColorScheme.Silver;
					
					sandBarManager1.Renderer=o27end;
					this.statusBar1.Renderer=o27end;
					toolBar4.Renderer=o27end;
					toolBar5.Renderer=o27end;
					toolBar6.Renderer=o27end;
					ToolStripManager.VisualStylesEnabled=true;
					sandDockManager1.BorderStyle=TD.SandDock.Rendering.BorderStyle.None;
					break;
				default:
					break;
			}
			// Passing true invalidates the child controls too, so every docked window and toolbar
			// repaints with the new renderer.
			this.Invalidate(true);
		}
		private void UpdateColorScheme(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// Works in two passes over the document tabs. The first pass counts schematic tabs to size
		/// printPagesTable, and the second fills one entry per schematic in tab order. For tabs
		/// [schematic, other, schematic], sch_cnt is 2, and the entries point at tabs 1 and 3 with
		/// firstSubPageNo 1 and 2. When no schematic is open, the table is not reallocated.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		bool PreparePrintPages()
		{	
			bool bret;
			int sch_cnt=0;
			int index=0;
			DockControl[] topLevel = null;
			Control ctrl;
			int k, topLevelCount;
			Control.ControlCollection cc=null; 
			Control c=null;
			int j;
			CTRL_PROP cp=null;

			cc=null;
			ctrl=null;
			cp=null;
			topLevel = null;
			topLevel=this.sandDockManager1.GetDockControls( DockSituation.Document);
			topLevelCount=topLevel.Length;		
			sch_cnt=0;
			// Resets the index so that the next print job starts from the first entry.
			this.currentPrintPageIndex=0;
			Module1.RetrieveTabDocsOrder(topLevel);
			
			//count number of document pages
			for(k=0;k<topLevelCount;k++)
			{
				cc=topLevel[k].Controls;
				if(cc==null || cc.Count==0)
					continue;
				
				// Only the first child control of each dock tab is inspected, and its Tag is
				// expected to hold the CTRL_PROP that gives its file type.
				c=cc[0];
				if(c==null)
					continue;
				cp=c.Tag as CTRL_PROP;
				switch(cp.filetype)
				{
					case FILETYPE.ES_FILETYPE_SCH:
					// Both passes and pd_PrintPage must accept the same file types, or the table
					// size will not match the number of entries filled and printed.
					case 9:
						sch_cnt++;
						break;
					default:
						break;
				}
			}
		
			if(sch_cnt>0)
			{
				//Allocate new printPagesTable
				this.printPagesTable=new PRINT_PAGE[sch_cnt];

				//fill up printPagesTable
				for(j=0;j<topLevelCount;j++)
				{
					cc=topLevel[j].Controls;
					if(cc==null || cc.Count==0)
						continue;
				
					ctrl=cc[0];
					if(ctrl==null)
						continue;
					cp=ctrl.Tag as CTRL_PROP;
					switch(cp.filetype)
					{
						case FILETYPE.ES_FILETYPE_SCH:
						case 9:
							printPagesTable[index]=new PRINT_PAGE();
							printPagesTable[index].ctrl=ctrl;
							// Page numbers are 1-based, and each schematic takes exactly one
							// sub-page.
							printPagesTable[index].firstSubPageNo=index+1;
							printPagesTable[index].subpagesCount=1;
							index++;
					break;

						default:
							break;
					}
				}
			}

			bret=true;
		
			return bret;
		
		}
		/// <summary>
		/// Writes the dock layout to "&lt;name&gt;_layout.xml" and, when a project is loaded, the
		/// project tree layout to "&lt;name&gt;_prj_layout.xml". Both files go in the parent of
		/// Application.CommonAppDataPath, one level above its version-specific folder, and extra
		/// data goes through SaveLayoutAdditionalInfo. LoadCurrentProjectLayout reads the same
		/// paths.
		/// </summary>
		void SaveCurrentProjectLayout(string name)
		{
			string layout_xml, appCommontDir;
			DirectoryInfo dirInfo=null;
			string parentDir;
			StreamWriter sw;

			dirInfo=null;
			parentDir=null;
			layout_xml=null;
			appCommontDir=null;
			sw=null;
			
			appCommontDir=Application.CommonAppDataPath;
			dirInfo=new DirectoryInfo(appCommontDir);
			parentDir=dirInfo.Parent.FullName;
			layout_xml = this.sandDockManager1.GetLayout();
			// This StreamWriter constructor overwrites an existing file instead of appending to
			// it.
			sw = new StreamWriter(string.Format("{0}\\{1}_layout.xml", parentDir, name));
			try
			{
				sw.WriteLine(layout_xml);
				sw.Flush();
			}
			finally
			{
				// The writer is closed even if the write throws, so the file handle is released.
				sw.Close();
			}
			// The project tree layout is saved only when a project is loaded.
			if (!this.pt.IsEmpty())
				pt.SaveLayout(string.Format("{0}\\{1}_prj_layout.xml", parentDir, name));
			SaveLayoutAdditionalInfo(parentDir, name);
		}
		/// <summary>
		/// Reads back what SaveCurrentProjectLayout wrote, using the same parent folder and file
		/// names. The dock layout and the project tree layout are read only when
		/// LoadLayoutAdditionalInfo returns true; otherwise the current layout is left unchanged.
		/// </summary>
		void LoadCurrentProjectLayout(string name)
		{
			string appCommontDir = null;
			DirectoryInfo dirInfo=null;
			string parentDir;
			StreamReader sr;
			string layout_xml;
			bool bFileExists;
			dirInfo=null;
			parentDir=null;
			appCommontDir=null;
			sr=null;
			layout_xml=null;
		
			
			appCommontDir=Application.CommonAppDataPath;
			dirInfo=new DirectoryInfo(appCommontDir);
			parentDir=dirInfo.Parent.FullName;	
			bFileExists = this.LoadLayoutAdditionalInfo(parentDir, name);	
			if(bFileExists)
			{
				sr = new StreamReader(string.Format("{0}\\{1}_layout.xml", parentDir, name));
				try
				{
					layout_xml=sr.ReadToEnd();
					// The entire file text is handed to the dock manager in one call.
					this.sandDockManager1.SetLayout(layout_xml);
				}
				finally
				{
					sr.Close();
				}
				// As when saving, the project tree layout is restored only when a project is
				// loaded.
				if (!this.pt.IsEmpty())
					pt.LoadLayout(string.Format("{0}\\{1}_prj_layout.xml", parentDir, name));
			}
		}
		private void OnTestButton(object sender, System.EventArgs e)
		{
		}
		private void OnTest2(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// Each PrintPage event prints the schematic at currentPrintPageIndex and advances the
		/// index. With two entries, the first call prints entry 0 with HasMorePages true, and the
		/// second prints entry 1 with HasMorePages false. When the index is already past the end,
		/// HasMorePages is not set.
		/// </summary>
		private void pd_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
			Control c=null;
			Sch sch = null;
			CTRL_PROP cp=null;
			sch=null;

			if(this.currentPrintPageIndex<this.printPagesTable.Length)
			{
				e.HasMorePages=true;				
				c=this.printPagesTable[currentPrintPageIndex].ctrl;
				if(c!=null)
				{
					cp=c.Tag as CTRL_PROP;
					switch(cp.filetype)
					{
						case FILETYPE.ES_FILETYPE_SCH:
						case 9:
							sch=c as Sch;
							// PageBounds is the whole sheet, margins included, so the schematic is
							// drawn over the full page.
							Rectangle pb=e.PageBounds;
							bool dr=sch.PrintSheet(e.Graphics, pb);
							this.currentPrintPageIndex++;
							break;
						default:
							break;
					}
				}
				// HasMorePages is set from the index after it advances, so the job ends right
				// after the last entry prints.
				if(this.currentPrintPageIndex<this.printPagesTable.Length)
					e.HasMorePages=true;
				else
					e.HasMorePages=false;
			}
		}
		/// <summary>
		/// Shows the About dialog modally with the form's version table and resource manager.
		/// </summary>
		void HelpAboutCmd(object sender, System.EventArgs e)
		{
			AboutDlg ad=null;			
			ad=new AboutDlg(this.verTable, this.mres);
			ad.ShowDialog();}
	}
}
