/*
 * Extends the rich text box with helpers that insert text and mark it by setting one
 * character-effect bit. InsertText places the text at a position, selects exactly that range, sets
 * the flag, then leaves the caret after the text. The flag helpers fill a native format structure,
 * copy it to unmanaged memory and send it to the control's handle. When reading, they copy the
 * structure back and report whether the bit is set, clear or not covered by the returned mask.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal sealed class RichTextEditor : RichTextBox
{
    /// <summary>
    /// Message numbers passed to SendMessage to read and to write the character format.
    /// </summary>
    private const int EmGetCharFormat = 1082;
    private const int EmSetCharFormat = 1092;

    /// <summary>
    /// The only effect bit this class sets or tests; it serves as both mask and effect.
    /// </summary>
    private const uint LinkFlag = 32u;

    /// <summary>
    /// Sequential layout keeps the field order when the structure is copied to unmanaged memory.
    /// Size must hold the marshalled size before sending.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct NativeEditInfo
    {
        public uint Size;
        public uint Mask;
        public uint Effects;
        public int Reserved1;
        public int Reserved2;
        public int Reserved3;
        public byte Flags1;
        public byte Flags2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] Text;
        public ushort Weight;
        public ushort Style;
        public int Extra1;
        public int Extra2;
        public int Extra3;
        public short Offset;
        public short Spacing;
        public byte Alpha;
        public byte Red;
        public byte Green;
        public byte Blue;
    }

    [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
    private static extern IntPtr SendMessage(IntPtr p0, int p1, IntPtr p2, IntPtr p3);


    /// <summary>
    /// URL detection starts off, matching the DefaultValue attribute on AutoDetectUrls.
    /// </summary>
    public RichTextEditor()
    {
        this.AutoDetectUrls = false;
    }


    [DefaultValue(false)]
    public bool AutoDetectUrls
    {
        get
        {
            return this.DetectUrls;
        }

        set
        {
            this.DetectUrls = value;
        }
    }

    public void InsertText(string text)
    {
        this.InsertText(text, this.SelectionStart);
    }

    public void InsertText(string text, int start)
    {
        // Positions up to and including the text length are allowed, so a start equal to Length
        // appends.
        if (start < 0 || start > this.Text.Length)
        {
            throw new System.ArgumentOutOfRangeException("start");
        }

        this.SelectionStart = start;
        this.SelectedText = text;
        // Reselecting exactly the inserted range applies the flag to it alone; the last Select
        // then moves the caret to its end with nothing selected. For example, inserting abc at 5
        // flags positions 5 to 7 and leaves the caret at 8.
        this.Select(start, text.Length);
        this.SetTextModeFlag(true);
        this.Select(start + text.Length, 0);
    }

    public void InsertText(string prefix, string text)
    {
        this.InsertText(prefix, text, this.SelectionStart);
    }

    /// <summary>
    /// The prefix and text are inserted as raw RTF, so RTF control characters in them are not
    /// escaped. The selection length is the combined length of prefix and text.
    /// </summary>
    public void InsertText(string prefix, string text, int start)
    {
        if (start < 0 || start > this.Text.Length)
        {
            throw new System.ArgumentOutOfRangeException("start");
        }

        this.SelectionStart = start;
        // Within the group, the foreground colour index switches to 1 before the text and back to
        // 0 at its end.
        this.SelectedRtf = @"{\rtf1\ansi " + prefix + @"\cf1 " + text + @"\cf0}";
        this.Select(start, prefix.Length + text.Length);
        this.SetTextModeFlag(true);
        this.Select(start + prefix.Length + text.Length, 0);
    }

    public void SetTextModeFlag(bool enabled)
    {
        // LinkFlag is always in the mask; effects of LinkFlag set the bit, and 0 clears it.
        this.SetCharFormatFlags(LinkFlag, (uint)(enabled ? LinkFlag : 0u));
    }

    public int GetTextModeFlags()
    {
        // Returns 1 when the selection has the bit, 0 when it lacks it, and -1 when the returned
        // mask does not include it.
        return this.GetCharFormatFlags(LinkFlag, LinkFlag);
    }

    private void SetCharFormatFlags(uint mask, uint effects)
    {
        NativeEditInfo info = new NativeEditInfo();

        info.Size = (uint)Marshal.SizeOf(info);
        info.Mask = mask;
        info.Effects = effects;

        IntPtr selection = new IntPtr(1);
        IntPtr buffer = Marshal.AllocCoTaskMem(Marshal.SizeOf(info));

        Marshal.StructureToPtr(info, buffer, false);
        SendMessage(this.Handle, EmSetCharFormat, selection, buffer);
        Marshal.FreeCoTaskMem(buffer);
    }

    private int GetCharFormatFlags(uint mask, uint effects)
    {
        NativeEditInfo info = new NativeEditInfo();

        info.Size = (uint)Marshal.SizeOf(info);

        info.Text = new char[32];

        IntPtr selection = new IntPtr(1);
        IntPtr buffer = Marshal.AllocCoTaskMem(Marshal.SizeOf(info));

        Marshal.StructureToPtr(info, buffer, false);
        SendMessage(this.Handle, EmGetCharFormat, selection, buffer);
        // Reading back from the same buffer after the call makes Mask and Effects reflect what the
        // control filled in.
        info = (NativeEditInfo)Marshal.PtrToStructure(buffer, typeof(NativeEditInfo));

        int result;
        // The mask is checked before the effects. For example, a returned mask and effects both
        // containing LinkFlag give 1, while a mask without it gives -1 whatever the effects hold.
        if ((info.Mask & mask) == mask)
        {
            if ((info.Effects & effects) == effects)
            {
                result = 1;
            }
            else
            {
                result = 0;
            }
        }
        else
        {
            result = -1;
        }

        Marshal.FreeCoTaskMem(buffer);
        return result;
    }
}
