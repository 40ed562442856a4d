/*
 * Holds plain data for restoring the workspace: six recent project name and file pairs, scroll,
 * offset and zoom values for views, and the documents that were open, each with a GUID, an integer
 * type, a filename and untyped extra data.
 */
using System;

/// <summary>
/// The six slots are separate numbered fields rather than an array, so each name and file pair must
/// be read and written by name.
/// </summary>
public class RECENT_PRJS
{
   public string recPrjName1;
   public string recPrjFile1;
   public string recPrjName2;
   public string recPrjFile2;
   public string recPrjName3;
   public string recPrjFile3;
   public string recPrjName4;
   public string recPrjFile4;
   public string recPrjName5;
   public string recPrjFile5;
   public string recPrjName6;
   public string recPrjFile6;



   public RECENT_PRJS()
    {
        this.recPrjName1 = null;
        this.recPrjFile1 = null;
        this.recPrjName2 = null;
        this.recPrjFile2 = null;
        this.recPrjName3 = null;
        this.recPrjFile3 = null;
        this.recPrjName4 = null;
        this.recPrjFile4 = null;
        this.recPrjName5 = null;
        this.recPrjFile5 = null;
        this.recPrjName6 = null;
        this.recPrjFile6 = null;
    }
}

public class RECENT_SCH_DATA
{
   public bool bNewComponents;
   public int xOffset;
   public int yOffset;
   public int zoom;
   public RECENT_SCH_DATA()
    {
        
    }
}


public class RECENT_TXT_DATA
{
   public int xScroll;
   public int yScroll;
   public RECENT_TXT_DATA()
    {
       
    }

}

public class RECENT_ES12INPUTS_DATA
{
   public int xScroll;
   public int yScroll;
   public RECENT_ES12INPUTS_DATA()
    {
      
    }
}

public class RECENT_ES03CONFIG_DATA
{
   public RECENT_ES03CONFIG_DATA()
    {
        
    }
}

public class RECENT_OPENED_DOC
{
    public Guid guid;
    public int type;
    public string filename;
    /// <summary>
    /// Stored as object, so readers must cast it back to the concrete class they expect.
    /// </summary>
    public object data;

    public RECENT_OPENED_DOC()
    {
        guid = new Guid("00000000-0000-0000-0000-000000000000");
        data = null;
        filename = null;
    }
}

public class LAYOUT_ADDITIONAL_INFO
{
    /// <summary>
    /// Null until assigned, so readers must check it before iterating.
    /// </summary>
    public RECENT_OPENED_DOC[] tabdocs;
    
    public LAYOUT_ADDITIONAL_INFO()
    {
        this.tabdocs = null;
    }

}
