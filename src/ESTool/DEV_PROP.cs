/*
 * Holds one device's settings for a property grid and controls which communication fields can be
 * edited. The Sterownik and Protokol setters, and RefreshReadOnlyAttributes working from the
 * stored values, set the ReadOnly flag of Protokol and Adres through SetReadOnlyAttribute. That
 * method writes the flag into the ReadOnlyAttribute found through TypeDescriptor. Protokol is
 * editable only for device code 9, and Adres only for protocol code 1.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ESTool
{
	public class DEV_PROP
	{
		/// <summary>
		/// Backing fields for Sterownik, Adres and Protokol. Assigning them directly skips the
		/// read-only updates, which RefreshReadOnlyAttributes then reapplies.
		/// </summary>
		private int 	iDevType;
		private int		iNetAddr;
		private int		iProtocolType;

		public string	pszDevDir;
		public string	pszComParams;
		public string	pszLastCommPort;

		/// <exclude/>
		public void SetReadOnlyAttribute(string propName, [MarshalAs(UnmanagedType.U1)] bool bValue)
		{
			Attribute basetype;
			FieldInfo fieldinfo;
			PropertyDescriptor pd;
			PropertyDescriptorCollection pdc = null;

			pd = null;
			basetype = null;
			fieldinfo = null;
			pdc = TypeDescriptor.GetProperties(this);
			// The lookup is case-sensitive, and a name that matches no property leaves pd null, so
			// propName must be an exact property name.
			pd = pdc.Find(propName, false);
			basetype = pd.Attributes[typeof(ReadOnlyAttribute)];
			// The attribute's one instance field holds the flag; its name differs between runtimes.
			fieldinfo = basetype.GetType().GetFields (BindingFlags.NonPublic | BindingFlags.Instance)[0];
			fieldinfo.SetValue(basetype, bValue);
		}

		/// <exclude/>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetReadOnlyAttribute(string propName)
		{
			Attribute basetype;
			Object obj;
			FieldInfo fieldinfo;
			PropertyDescriptor pd;
			PropertyDescriptorCollection pdc = null;

			pd = null;
			basetype = null;
			fieldinfo = null;
			obj = null;
			pdc = TypeDescriptor.GetProperties(this);
			pd = pdc.Find(propName, false);
			basetype = pd.Attributes[typeof(ReadOnlyAttribute)];
			fieldinfo = basetype.GetType().GetFields (BindingFlags.NonPublic | BindingFlags.Instance)[0];
			// Reads the same instance field that SetReadOnlyAttribute writes, so it reports the
			// current flag rather than the one declared on the property.
			obj = fieldinfo.GetValue(basetype);

			return Convert.ToBoolean(obj);
		}

		/// <exclude/>
		public void RefreshReadOnlyAttributes ()
		{
			Byte devTypeChkBx, protocolChkBx;

			// Example: iDevType 9 gives 0, so Protokol becomes editable, and any other code makes
			// it read-only. Likewise, only protocol 1 leaves Adres editable.
			if (9 != this.iDevType)
				devTypeChkBx = 1;
			else devTypeChkBx = 0;

			this.SetReadOnlyAttribute ("Protokol", (1 == devTypeChkBx));

			if (1 != this.iProtocolType)
				protocolChkBx = 1;
			else protocolChkBx = 0;

			this.SetReadOnlyAttribute ("Adres", (1 == protocolChkBx));
		}

		[MyCategory("CPrjTree1_CategoryType")]// Typ
		[MyDescription("CPrjTree1_DescPLCType")]// Rodzaj używanego PLC
		[MyDisplayName("CPrjTree1_Sterownik")]// Sterownik
		[TypeConverter(typeof(DevTypesConverter))]
		[RefreshProperties(RefreshProperties.All)]
		[ReadOnly(false)]
		public int Sterownik
		{
			get {return (this.iDevType);}
			set {this.iDevType = value;
				byte devTypeChkBx;
				if (9 != value) 
					devTypeChkBx = 1;
				else 
					devTypeChkBx = 0;

				this.SetReadOnlyAttribute ("Protokol", (1 == devTypeChkBx));

				Byte devTypeChkBx1;
				if (9 != value) 
					devTypeChkBx1 = 1;
				else 
					devTypeChkBx1 = 0;

				// For any device other than 9, the protocol is forced to 0 through the Protokol
				// setter, which also makes Adres read-only. With device 9, the current protocol is
				// kept.
				if (1 == devTypeChkBx1) 
					this.Protokol = 0;
			}
		}

		[MyCategory("CPrjTree1_CategoryLocalization")]// Lokalizacja
		[MyDescription("CPrjTree1_DescDevDir")]// Kartoteka docelowa
		[MyDisplayName("CPrjTree1_Kartoteka")]// Kartoteka
		[ReadOnly(true)]
		public string Kartoteka
		{
			get {return (this.pszDevDir);}
			set {this.pszDevDir = value;}
		}
		
		[MyCategory("CPrjTree1_CategoryCommunication")]// Transmisja
		[MyDescription("CPrjTree1_DescCommProtocol")]// Protokół transmisji
		[MyDisplayName("CPrjTree1_Protokol")]// Protokół
		[TypeConverter(typeof(ProtocolTypesConverter))]
		[RefreshProperties(RefreshProperties.All)]
		[ReadOnly(false)]
		public int Protokol
		{
			get {return (this.iProtocolType);}
			set {this.iProtocolType = value;
				byte comTypeChkBx;
				if (1 != value) 
					comTypeChkBx = 1;
				else 
					comTypeChkBx = 0;
				
				// Example: value 1 leaves Adres editable, and any other value makes it read-only;
				// the stored address is kept either way.
				this.SetReadOnlyAttribute ("Adres", (1 == comTypeChkBx));
			}
		}

		[MyCategory("CPrjTree1_CategoryCommunication")]// Transmisja
		[MyDescription("CPrjTree1_DescCommAddress")]// Adres na sieci komunikacyjnej
		[MyDisplayName("CPrjTree1_Adres")]// Adres
		[ReadOnly(false)]
		public int Adres
		{
			get {return (this.iNetAddr);}
			set {this.iNetAddr = value;}
		}

		[MyCategory("CPrjTree1_CategoryCommunication")]// Transmisja
		[MyDescription("CPrjTree1_DescCommParams")]// Parametry połączenia
		[MyDisplayName("CPrjTree1_Parametry")]// Parametry
		[ReadOnly(true)]
		public string Parametry
		{
			// Get-only, so the grid shows it without an editor; its value comes from the public
			// field pszComParams.
			get {return (this.pszComParams);}
		}
	}
}
