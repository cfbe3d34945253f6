/*
 * Declares User32 entry points for sending and posting window messages, pumping the message queue,
 * scrolling, beeping, mouse tracking and accessibility notifications. It also synthesizes
 * keystrokes. SendKeyPress combines VkKeyScan, MapVirtualKey and keybd_event to type one character
 * as a press and release of its key, holding Shift when the layout needs it.
 */
using System;
using System.Runtime.InteropServices;

internal abstract class NativeMethods
{
	[DllImport("User32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto, SetLastError = true)]
	internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

	[DllImport("User32.dll", EntryPoint = "TrackMouseEvent", CharSet = CharSet.Auto, SetLastError = true)]
	internal static extern bool TrackMouseEvent(NativeHeader eventTrack);

	[DllImport("User32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Auto, SetLastError = true)]
	internal static extern IntPtr PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

	[DllImport("User32.dll", EntryPoint = "MessageBeep", CharSet = CharSet.Auto, SetLastError = true)]
	internal static extern bool MessageBeep(int type);

	[DllImport("User32.dll", EntryPoint = "NotifyWinEvent", CharSet = CharSet.Auto, SetLastError = true)]
	internal static extern void NotifyWinEvent(int winEvent, IntPtr hWnd, int objectType, int objectId);

	[DllImport("User32.dll", EntryPoint = "ScrollWindow", CharSet = CharSet.Auto, SetLastError = true)]
	internal static extern bool ScrollWindow(IntPtr hWnd, int xAmount, int yAmount, ref EdgeRectangle rect, ref EdgeRectangle clipRect);

	[DllImport("User32.dll", EntryPoint = "keybd_event", CharSet = CharSet.Auto, SetLastError = true)]
	internal static extern void KeybdEvent(byte virtualKey, byte scanCode, KeyEventFlags flags, int extraInfo);

	[DllImport("User32.dll", EntryPoint = "PeekMessage", CharSet = CharSet.Auto, SetLastError = true)]
	internal static extern bool PeekMessage(ref NativeMessage msg, IntPtr hWnd, int filterMin, int filterMax, int remove);

	[DllImport("User32.dll", EntryPoint = "TranslateMessage", CharSet = CharSet.Auto, SetLastError = true)]
	internal static extern bool TranslateMessage(ref NativeMessage msg);

	[DllImport("User32.dll", EntryPoint = "DispatchMessage", CharSet = CharSet.Auto, SetLastError = true)]
	internal static extern int DispatchMessage(ref NativeMessage msg);

	/// <summary>
	/// This private overload takes uint flags and a UIntPtr extra-info, while the internal one
	/// takes KeyEventFlags and an int. SendKeyPress binds to this one because it passes raw numeric
	/// flags.
	/// </summary>
	[DllImport("User32.dll", EntryPoint = "keybd_event")]
	private static extern void KeybdEvent(byte virtualKey, byte scanCode, uint flags, UIntPtr extraInfo);

	[DllImport("User32.dll", EntryPoint = "MapVirtualKey")]
	private static extern int MapVirtualKey(uint code, uint mapType);

	[DllImport("User32.dll", EntryPoint = "VkKeyScan")]
	private static extern short VkKeyScan(char key);

	internal static void SendKeyPress(char key)
	{
		// Only the low byte is the virtual-key code; when the high byte's shift state asks for
		// Shift, Shift is held around the key. A character with no key gives -1, which masks to 0xFF.
		short keyScan = VkKeyScan(key);
		short virtualKey = (short)(keyScan & 0xFF);
		bool shift = keyScan != -1 && (keyScan & 0x100) != 0;
		// 0x10 is VK_SHIFT, and map type 0 turns a virtual-key code into its hardware scan code.
		byte shiftScanCode = (byte)MapVirtualKey(0x10u, 0u);
		short scanCode = (short)MapVirtualKey((uint)virtualKey, 0u);
		// The events nest: Shift down, key down, key up (flag 2 is KEYEVENTF_KEYUP), Shift up. On
		// a US layout, 'A' gives 0x0141: key 0x41 with bit 0x100 set, so it is sent shifted. 'a'
		// gives 0x41 with no Shift.
		if (shift) KeybdEvent(0x10, shiftScanCode, 0u, UIntPtr.Zero);
		KeybdEvent((byte)virtualKey, (byte)scanCode, 0u, UIntPtr.Zero);
		KeybdEvent((byte)virtualKey, (byte)scanCode, 2u, UIntPtr.Zero);
		if (shift) KeybdEvent(0x10, shiftScanCode, 2u, UIntPtr.Zero);
	}
}
