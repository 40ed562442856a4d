/*
 * Supplies the device-type drop-down for a property grid. Init fills intVal with the codes that
 * Module1.DevicePermitted allows for the current functionality and strVal with all eleven names,
 * and both conversions use a fixed pairing of strVal index to code. That pairing is positional
 * only up to index 4: indexes 5 to 10 hold codes 10, 5, 8, 6, 7 and 9. Code 6, shown as ES-15, is
 * the fallback in both directions.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Runtime.CompilerServices;

public class DevTypesConverter : TypeConverter
{
    /// <summary>
    /// Codes offered as standard values, in display order; only codes that passed the permission
    /// check are present.
    /// </summary>
    private ArrayList intVal = new ArrayList();
    
	/// <summary>
	/// All eleven names are added whatever the permissions are, so ConvertTo can name a code that
	/// the list does not offer.
	/// </summary>
	private StringCollection strVal = new StringCollection ();
    
	public DevTypesConverter()
    {
		this.Init();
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

    public override bool CanConvertFrom(ITypeDescriptorContext context,
										Type sourceType)
    {
		return true;
    }

	// dane otrzymane z podmiotu który wyświetla dynamicznie te dane
    public override object ConvertFrom(ITypeDescriptorContext context,
			CultureInfo culture, object value)
    {
		object ret2 = null;

		// A value that is not a string becomes null through the as cast, matches no name and falls
		// to the final else; the comparison is case-sensitive. Example: "ES-12" is strVal[7] and
		// yields code 8, while unknown text yields 6.
		if (0 == String.Compare((value as string), this.strVal[0]))
			ret2 = 0;
		else
		if (0 == String.Compare((value as string), this.strVal[1]))
			ret2 = 1;
		else
		if (0 == String.Compare((value as string), this.strVal[2]))
			ret2 = 2;
		else
		if (0 == String.Compare((value as string), this.strVal[3]))
			ret2 = 3;
		else
		if (0 == String.Compare((value as string), this.strVal[4]))
			ret2 = 4;
		else
		if (0 == String.Compare((value as string), this.strVal[5]))
			ret2 = 10;
		else
		if (0 == String.Compare((value as string), this.strVal[6]))
			ret2 = 5;
		else
		if (0 == String.Compare((value as string), this.strVal[7]))
			ret2 = 8;
		else
		if (0 == String.Compare((value as string), this.strVal[8]))
			ret2 = 6;
		else
		if (0 == String.Compare((value as string), this.strVal[9]))
			ret2 = 7;
		else
		if (0 == String.Compare((value as string), this.strVal[10]))
			ret2 = 9;
		else
			ret2 = 6;

		return ret2;
    }

	public override object ConvertTo(ITypeDescriptorContext context,
			CultureInfo culture, object value, Type destinationType)
    {
		object ret = null;

		// Convert.ToInt32 turns null into 0, so null displays as EMC-2, and text it cannot parse
		// throws. Codes outside the list get strVal[8], the same name code 6 maps to, so the two
		// directions agree.
		switch (Convert.ToInt32(value))
		{
			case  0: ret = (object)strVal[0]; break;//"EMC-2"
			case  1: ret = (object)strVal[1]; break;//"SMC-2"
			case  2: ret = (object)strVal[2]; break;//"SMC-3"
			case  3: ret = (object)strVal[3]; break;//"DKS-100"
			case  4: ret = (object)strVal[4]; break;//"DKS-120"
			case 10: ret = (object)strVal[5]; break;//"ES-03"
			case  5: ret = (object)strVal[6]; break;//"ES-10"
			case  8: ret = (object)strVal[7]; break;//"ES-12"
			case  6: ret = (object)strVal[8]; break;//"ES-15"
			case  7: ret = (object)strVal[9]; break;//"ES-16"
			case  9: ret = (object)strVal[10]; break;//"ESPS-11"
			default: ret = (object)strVal[8]; break;//"ES-15"
		}
		return ret;
    }

	public void Init()
	{
		// Clearing first lets Init be called again to re-check permissions without duplicating
		// entries.
		if (0 < this.intVal.Count)
		{
			this.intVal.Clear();
		}

		if (0 < this.strVal.Count)
		{
			this.strVal.Clear();
		}

		// Each code is checked on its own and added in the same order as the names below, so the
		// drop-down follows the strVal order.
		if (Module1.DevicePermitted(0, 
									Module1.GetCurrentFunctionality()))
		{
			this.intVal.Add(0);
		}
		if (Module1.DevicePermitted(1,
									Module1.GetCurrentFunctionality()))
		{
			this.intVal.Add(1);
		}
		if (Module1.DevicePermitted(2,
									Module1.GetCurrentFunctionality()))
		{
			this.intVal.Add(2);
		}
		if (Module1.DevicePermitted(3,
									Module1.GetCurrentFunctionality()))
		{
			this.intVal.Add(3);
		}
		if (Module1.DevicePermitted(4, 
									Module1.GetCurrentFunctionality()))
		{
			this.intVal.Add(4);
		}
		if (Module1.DevicePermitted(10,
									Module1.GetCurrentFunctionality()))
		{
			this.intVal.Add(10);
		}
		if (Module1.DevicePermitted(5,
									Module1.GetCurrentFunctionality()))
		{
			this.intVal.Add(5);
		}
		if (Module1.DevicePermitted(8,
									Module1.GetCurrentFunctionality()))
		{
			this.intVal.Add(8);
		}
		if (Module1.DevicePermitted(6,
									Module1.GetCurrentFunctionality()))
		{
			this.intVal.Add(6);
		}
		if (Module1.DevicePermitted(7,
									Module1.GetCurrentFunctionality()))
		{
			this.intVal.Add(7);
		}
		if (Module1.DevicePermitted(9,
									Module1.GetCurrentFunctionality()))
		{
			this.intVal.Add(9);
		}
		
		this.strVal.Add("EMC-2");//0
		this.strVal.Add("SMC-2");//1
		this.strVal.Add("SMC-3");//2
		this.strVal.Add("DKS-100");//3
		this.strVal.Add("DKS-120");//4
		this.strVal.Add("ES-03");//10
		this.strVal.Add("ES-10");//5
		this.strVal.Add("ES-12");//8
		this.strVal.Add("ES-15");//6
		this.strVal.Add("ES-16");//7
		this.strVal.Add("ESPS-11");//9
	}
}
