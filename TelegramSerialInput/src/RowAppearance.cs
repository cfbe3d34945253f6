/*
 * Holds optional row styling and records which of the four properties were explicitly assigned, so
 * a caller can apply only those and keep its own defaults for the rest. Each setter stores its
 * value and raises its flag in propertyFlags, and the Has methods read the flags through IsSet.
 */
using System.Drawing;

internal sealed class RowAppearance{
    internal enum RowProperty{
        BACKCOLOR = 0,
        FORECOLOR = 1,
        FONT = 2,
        ALIGNMENT = 3
    }

    private  Color     mainColor;
    private  Color     foreColor;
    private  Font      font;
    private  XPTable.Models.RowAlignment     alignment;
    /// <summary>
    /// Maps each property to whether its setter has run. A missing key reads as false, and no shown
    /// code clears a flag once it is set.
    /// </summary>
    private  System.Collections.Generic.Dictionary<RowProperty, bool>     propertyFlags;

    public RowAppearance(){
        this.propertyFlags  = new System.Collections.Generic.Dictionary<RowProperty, bool>();
        this.mainColor      = Color.Empty;
        this.foreColor      = Color.Empty;
        this.font           = null;
        // Alignment starts at Center, matching the DefaultValue attribute below, yet HasAlignment
        // stays false until the setter runs.
        this.alignment      = XPTable.Models.RowAlignment.Center;
    }

    [System.ComponentModel.Category("Appearance"),
    System.ComponentModel.Description("The font used to display text in the row")] public Font RowFont{
        get{
            return(this.font);
        }
        set{
            this.font = value;
            SetProperty(RowProperty.FONT); 
        }
    }

    [System.ComponentModel.Category("Appearance"),
    System.ComponentModel.Description("The background color used to display text and graphics in the row")] public Color BackgroundColor{
        get{
            return(this.mainColor);
        }
        set{
            // Assigning Color.Empty still marks the background as set, because the flag tracks
            // assignment, not the value.
            this.mainColor = value;
            SetProperty(RowProperty.BACKCOLOR); 
        }
    }

    [System.ComponentModel.Category("Appearance"),
    System.ComponentModel.Description("The foreground color used to display text and graphics in the row")] public Color ForegroundColor{
        get{
            return(this.foreColor);
        }
        set{
            this.foreColor = value;
            SetProperty(RowProperty.FORECOLOR); 
        }
    }

    [System.ComponentModel.Category("Appearance"),
    System.ComponentModel.Description("The vertical alignment of the objects displayed in the row"),
    System.ComponentModel.DefaultValue(XPTable.Models.RowAlignment.Center)] public XPTable.Models.RowAlignment VerticalAlignment{
        get{
            return(this.alignment);
        }
        set{
            this.alignment = value;
            SetProperty(RowProperty.ALIGNMENT);
        }
    }

    public bool HasBackColor(){
        return(IsSet(RowProperty.BACKCOLOR));
    }

    public bool HasFont(){
        return(IsSet(RowProperty.FONT));
    }

    public bool HasForeColor(){
        return(IsSet(RowProperty.FORECOLOR));
    }

    public bool HasAlignment(){
        return(IsSet(RowProperty.ALIGNMENT));
    }

    private bool IsSet(RowProperty pFlag){
        if(this.propertyFlags.ContainsKey(pFlag)){
            return(this.propertyFlags[pFlag]);
        }
        return(false);
    }

    /// <summary>
    /// Adds the key on first use and overwrites it afterwards, so repeated assignments never throw
    /// on a duplicate key.
    /// </summary>
    private void SetProperty(RowProperty pFlag){
        if(this.propertyFlags.ContainsKey(pFlag)){
            this.propertyFlags[pFlag] = true;
        }else{
            this.propertyFlags.Add(pFlag, true);
        }
    }
}
