/*
 * Supplies the protocol drop-down for a property grid with two fixed choices: code 0 named
 * Standard and code 1 named Modbus. Any unmatched name converts to 0, and any code other than 1
 * displays as Standard, so both directions fall back to the same choice. TRACE is defined so that
 * the constructor's Trace.WriteLine is compiled in.
 */
#define TRACE
using System;
using System.Collections;
using System.Diagnostics;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Runtime.CompilerServices;

public class ProtocolTypesConverter : TypeConverter
{
	private ArrayList intVal = new ArrayList();
	private StringCollection strVal = new StringCollection();
    private Int32 count;
	
	public ProtocolTypesConverter()
    {	
		this.Init();
        System.Diagnostics.Trace.WriteLine(String.Format("ProtocolTypesConverter = {0}", ++this.count));
	}

    public override bool GetStandardValuesSupported(
			ITypeDescriptorContext context)
    {
		return true;
    }

    public override StandardValuesCollection GetStandardValues(
			ITypeDescriptorContext context)
    {
		return new StandardValuesCollection(this.intVal);
    }

    public override object ConvertFrom(ITypeDescriptorContext context,
			CultureInfo culture, object value)
    {
		object ret2;

		// A non-string value becomes null through the as cast, matches neither name and yields 0;
		// matching is case-sensitive.
		if (String.Compare(value as String, this.strVal[0]) == 0)
			ret2 = 0;
		else if (String.Compare(value as String, this.strVal[1]) == 0)
			ret2 = 1;
		else
			ret2 = 0;
		return ret2;
    }

    public override object ConvertTo(ITypeDescriptorContext context,
			CultureInfo culture, object value, Type destinationType)
    {
		object ret;
		// Convert.ToInt32 maps null to 0, so a missing value shows as Standard.
		Int32 tmp = Convert.ToInt32(value);
		
		switch (tmp)
		{
			case 0 : ret = (object)this.strVal[0]; break;//"Standard"
			case 1 : ret = (object)this.strVal[1]; break;//"Modbus"
			default: ret = (object)this.strVal[0]; break;//"Standard"
		}
		return ret;
    }

    public override bool CanConvertFrom(
		ITypeDescriptorContext context, Type sourceType)
    {
		return true;
    }

	public void Init()
	{
		if (0 < this.intVal.Count)
		{
			this.intVal.Clear();
		}

		if (0 < this.strVal.Count)
		{
			this.strVal.Clear();
		}
			
		// Code order matches name order, so index n of each list describes the same protocol.
		this.intVal.Add(0);//CPRJTREE_PROTOCOL_STANDARD
		this.intVal.Add(1);//CPRJTREE_PROTOCOL_MODBUS
		this.strVal.Add("Standard");
		this.strVal.Add("Modbus");
	}
}
