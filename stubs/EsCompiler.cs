// Stand-in for the maker's separate ES compiler program, which is not available. It computes its
// outputs from the input sheets, read with the program's own `sheet` code: <device>.bin in the
// configuration folder (the program that the PLC stand-in runs, in the format stubs/PlcDevice.cs
// describes: its variables are the sheets' net labels, its code their component records; not
// written when there are errors) and four text files: the errors (a sheet that cannot be read, a
// component without designator, a designator used twice), the warnings (a component type missing
// from the component library), the table of components and the list of net labels.
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace ESTool
{
	class EsCompiler
	{
		/// <summary>
		/// Compiles the sheets into dir. Returns the text files in item order 3 to 6 (errors,
		/// warnings, table, listing); msgs gets every error and warning line.
		/// </summary>
		public static string[] Compile(ArrayList sheets, string dir, string devName, string libFile, ArrayList msgs, out int eno, out int wno)
		{
			ArrayList err = new ArrayList(), war = new ArrayList(), tab = new ArrayList();
			SortedList nets = new SortedList();
			Hashtable used = new Hashtable();
			ArrayList libNames = new ArrayList();
			MemoryStream code = new MemoryStream();
			Library lib = new Library();
			string[] outFiles = new string[4];
			string name;
			int i;

			if (lib.openLib(libFile))
			{
				for (i = 48; (i + 48 < lib.dlLib) && !((lib.pLib[i + 16] == 255) && (lib.pLib[i + 17] == 255)); i += 48)
					libNames.Add(Encoding.ASCII.GetString(lib.pLib, i + 1, lib.pLib[i]));
			}
			foreach (string file in sheets)
			{
				using (sheet s = new sheet())
				{
					name = Path.GetFileName(file);
					byte[] b = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
					if ((b.Length < 16) || (b.Length > s.pS.Length) || (Encoding.ASCII.GetString(b, 5, 9) != "SCHEMATIC"))
					{
						err.Add(string.Format("{0}: the sheet cannot be read", file));
						continue;
					}
					Array.Copy(b, s.pS, b.Length);
					s.lengthS = b.Length;
					// numCmp collects the designators as read before it renumbers its own copy.
					s.numCmp("");
					s.findNet();
					foreach (sheet.Cmp c in s.cmp)
					{
						if (c.cmpNr.Length == 0)
							err.Add(string.Format("{0}: component {1} at ({2},{3}) has no designator", name, c.cmpName, c.cmpX, c.cmpY));
						else if (used.ContainsKey(c.cmpNr))
							err.Add(string.Format("{0}: designator {1} at ({2},{3}) is already used in {4}", name, c.cmpNr, c.cmpX, c.cmpY, used[c.cmpNr]));
						else
							used[c.cmpNr] = name;
						if (!libNames.Contains(c.cmpName))
							war.Add(string.Format("{0}: component {1} of type {2} is not in the library {3}", name, c.cmpNr, c.cmpName, libFile));
						tab.Add(string.Format("{0,-10} {1,-10} {2,-20} {3,5} {4,5}", c.cmpNr, c.cmpName, name, c.cmpX, c.cmpY));
					}
					// The program code is the sheet's component records, from the first one on.
					if (s.cmp.Length > 0)
						code.Write(b, s.cmp[0].cmpPoz, b.Length - s.cmp[0].cmpPoz);
					foreach (sheet.Vars v in s.Net)
						nets[v.varName] = string.Format("{0} {1} ({2},{3})", nets[v.varName] ?? string.Format("{0,-10}", v.varName), name, v.varX, v.varY);
				}
			}
			// A program with errors is not written, nor is an older one left behind.
			string binFile = string.Format("{0}\\{1}.bin", dir, devName);
			File.Delete(binFile);
			if (err.Count == 0)
			{
				string head = "ESPRG";
				foreach (string v in nets.Keys)
					head += " " + v;
				using (FileStream bin = new FileStream(binFile, FileMode.Create))
				{
					bin.Write(Encoding.ASCII.GetBytes(head + "\n"), 0, head.Length + 1);
					code.WriteTo(bin);
				}
			}
			outFiles[0] = WriteList(dir, devName, ".err", err);
			outFiles[1] = WriteList(dir, devName, ".war", war);
			outFiles[2] = WriteList(dir, devName, ".tab", tab);
			outFiles[3] = WriteList(dir, devName, ".lst", new ArrayList(nets.GetValueList()));
			msgs.AddRange(err);
			msgs.AddRange(war);
			eno = err.Count;
			wno = war.Count;
			return outFiles;
		}

		static string WriteList(string dir, string devName, string ext, ArrayList lines)
		{
			string file = string.Format("{0}\\{1}{2}", dir, devName, ext);
			File.WriteAllLines(file, (string[])lines.ToArray(typeof(string)));
			return file;
		}
	}
}
