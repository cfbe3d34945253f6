/*
 * Maps a combo box's selected index to an SDS_MESSAGE_TYPE and back, where the index equals the
 * enum's numeric value.
 */
using System;
using BosMon.Exceptions;
using TetraInput.Models;

internal static class SdsComboBoxHelper
{
    public static bool IsSelectionInRange(System.Windows.Forms.ComboBox comboBox, int value, int limit) 
	{
        // Returns true only when the limit is exceeded. For example, index 1, limit 160 and value
        // 200 give true. A limit of 0 or less, or index 4, always gives false.
        return comboBox.SelectedIndex != 4 && limit > 0 && value > limit;
    }
    public static SDS_MESSAGE_TYPE GetMessageType(System.Windows.Forms.ComboBox comboBox) 
	{
        if (comboBox.SelectedIndex < 0 || comboBox.SelectedIndex >= 4) 
		{
            throw new BosMonArgumentException(StringTable.afo(831895870));
        }
        return (SDS_MESSAGE_TYPE)comboBox.SelectedIndex;
    }
    public static void SetMessageType(System.Windows.Forms.ComboBox comboBox, SDS_MESSAGE_TYPE messageType) 
	{
        if(!Enum.IsDefined(typeof(SDS_MESSAGE_TYPE), messageType))
		{
            throw new BosMonArgumentException(StringTable.afo(831895893));
        }
        comboBox.SelectedIndex = (int)messageType;
    }
}
