using System;
using System.Runtime.InteropServices;

/// <summary>
/// Funkce User32.dll.
/// </summary>
internal abstract class NativeMethods {
  #region Modifikace systému

  /// <summary>
  /// Sends the specified message to a window or windows. The SendMessage function calls the window procedure
  /// for the specified window and does not return until the window procedure has processed the message.
  /// To send a message and return immediately, use the SendMessageCallback or SendNotifyMessage function.
  /// To post a message to a thread's message queue and return immediately, use the PostMessage or PostThreadMessage function.
  /// </summary>
  /// <param name="windowHandle">
  /// Handle to the window whose window procedure will receive the message.
  /// If this parameter is HWND_BROADCAST ((HWND)0xffff), the message is sent to all top-level windows in the system,
  /// including disabled or invisible unowned windows, overlapped windows, and pop-up windows;
  /// but the message is not sent to child windows.
  /// Message sending is subject to UIPI. The thread of a process can send messages only to message queues of threads
  /// in processes of lesser or equal integrity level.
  /// </param>
  /// <param name="message">The message to be sent.</param>
  /// <param name="parameterWord">Additional message-specific information.</param>
  /// <param name="parameterLong">Additional message-specific information.</param>
  /// <returns>
  /// The return value specifies the result of the message processing; it depends on the message sent.
  /// </returns>
  /// <remarks>
  /// If the specified window was created by the calling thread, the window procedure is called immediately as a subroutine.
  /// If the specified window was created by a different thread, the system switches to that thread and calls the appropriate window procedure.
  /// Messages sent between threads are processed only when the receiving thread executes message retrieving code.
  /// The sending thread is blocked until the receiving thread processes the message.
  /// However, the sending thread will process incoming nonqueued messages while waiting for its message to be processed.
  /// To prevent this, use SendMessageTimeout with SMTO_BLOCK set. For more information on nonqueued messages, see Nonqueued messages.
  /// An application must call the ChangeWindowMessageFilterEx function to allow a User Interface Privilege Isolation (UIPI)-restricted
  /// process to send a message to another window.
  /// </remarks>
  [DllImport("User32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto, SetLastError = true)]
  internal static extern IntPtr SendMessage(IntPtr windowHandle, Int32 message, IntPtr parameterWord, IntPtr parameterLong);

  /// <summary>
  /// Posts messages when the mouse pointer leaves a window or hovers over a window for a specified amount of time.
  /// </summary>
  /// <param name="eventTrack">Structure that contains tracking information.</param>
  /// <returns>Returns nonzero if successful or zero otherwise.</returns>
  /// <remarks>
  /// When the mouse hovers over a client area for a certain time,
  /// a WM_MOUSEHOVER message is posted to the window. When the mouse leaves a client area, a WM_MOUSELEAVE message is posted to the window.
  /// This function is used by applications to request notification of these events.
  /// </remarks>
  [DllImport("User32.dll", EntryPoint = "TrackMouseEvent", CharSet = CharSet.Auto, SetLastError = true)]
  internal extern static bool TrackMouseEvent(TrackMouseEventData eventTrack);

  /// <summary>
  /// Synthesizes a keystroke.
  /// </summary>
  /// <param name="virtualKey">Specifies a virtual-key code.</param>
  /// <param name="scanCode">Specifies a hardware scan code for a key.</param>
  /// <param name="flags">
  /// Specifies various aspects of function operation. This parameter can be one or more of the following values.
  /// Value Meaning:
  /// KEYEVENTF_EXTENDEDKEY:        If specified, the scan code was preceded by a prefix byte that has the value 0xE0 (224).
  /// KEYEVENTF_KEYUP:              If specified, the key is being released. If not specified, the key is being depressed.
  /// </param>
  /// <param name="extraInfo">Specifies an additional value associated with the key stroke.</param>
  [DllImport("User32.dll", EntryPoint = "keybd_event", CharSet = CharSet.Auto, SetLastError = true)]
  internal extern static void KeybdEvent(byte virtualKey, byte scanCode, KeyboardFlags flags, int extraInfo);

  #region Zprávy

  /// <summary>
  /// Posts a message to the message queue of the specified window and returns without waiting for the message to be processed.
  /// </summary>
  /// <param name="windowHandle">
  /// Handle to the window whose window procedure is to receive the message.
  /// The following values have special meanings: HWND_BROADCAST ((HWND)0xffff)
  /// The message is posted to all top-level windows in the system, including disabled or invisible unowned windows, overlapped windows, and pop-up windows.
  /// The message is not posted to child windows.
  /// NULL: The function behaves like a call to PostThreadMessage with the dwThreadId parameter set to the identifier of the current thread.
  /// </param>
  /// <param name="message">The message to be posted.</param>
  /// <param name="parameterWord">Additional message-specific information.</param>
  /// <param name="parameterLong">Additional message-specific information.</param>
  /// <returns>The return value is nonzero if the function succeeds or else zero is returned.</returns>
  /// <remarks>
  /// Messages in a message queue are retrieved by calls to the GetMessage or PeekMessage function.
  /// Applications that need to communicate using HWND_BROADCAST should use the RegisterWindowMessage function to obtain a unique message for inter-application communication.
  /// The system only does marshalling for system messages (those in the range 0 to (WM_USER-1)). To send other messages (those >= WM_USER) to another process, you must do custom marshalling.
  /// If you send a message in the range below WM_USER to the asynchronous message functions (PostMessage, SendNotifyMessage, and SendMessageCallback),
  /// its message parameters cannot include pointers. Otherwise, the operation will fail. The functions will return before the receiving thread has had a chance to process the message
  /// and the sender will free the memory before it is used.
  /// An application must call the ChangeWindowMessageFilterEx function to allow a User Interface Privilege Isolation (UIPI)-restricted
  /// process to send a message to another window.
  /// </remarks>
  [DllImport("User32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Auto, SetLastError = true)]
  internal static extern IntPtr PostMessage(IntPtr windowHandle, Int32 message, IntPtr parameterWord, IntPtr parameterLong);

  /// <summary>
  /// Plays a waveform sound.
  /// The waveform sound for each sound type is identified by an entry in the registry.
  /// </summary>
  /// <param name="soundType">
  /// Sound type, as identified by an entry in the registry.
  /// This parameter can be one of the following values.
  /// Parameter    Action
  /// -1           Simple beep. If the sound card is not available, the sound is generated using the speaker.
  /// MB_OK        Ding.
  /// MB_ICONASTERISK SystemAsterisk
  /// MB_ICONEXCLAMATION SystemExclamation
  /// MB_ICONHAND  SystemHand
  /// MB_ICONQUESTION  SystemQuestion
  /// </param>
  /// <returns>true if successful, false otherwise.</returns>
  [DllImport("User32.dll", EntryPoint = "MessageBeep", CharSet = CharSet.Auto, SetLastError = true)]
  internal static extern bool MessageBeep(int soundType);

  /// <summary>
  /// Informs server applications that an event has occurred, so that they can update any connected clients.
  /// </summary>
  /// <param name="eventId">
  /// Specifies the event that occurred, described by an Event constant.
  /// </param>
  /// <param name="windowHandle">
  /// The handle of the window that contains the object that generated the event.
  /// </param>
  /// <param name="objectId">
  /// Identifies the object associated with the event. This must be one of the Object Identifiers or a custom object ID.
  /// </param>
  /// <param name="childId">
  /// Identifies whether the event was triggered by an object or a child element of the object.
  /// If this value is CHILDID_SELF, the event was triggered by the object; otherwise, this value is the child ID of the element that triggered the event.
  /// </param>
  [DllImport("User32.dll", EntryPoint = "NotifyWinEvent", CharSet = CharSet.Auto, SetLastError = true)]
  internal static extern void NotifyWinEvent(int eventId, IntPtr windowHandle, Int32 objectId, int childId);

  /// <summary>
  /// Scrolls the contents of the specified window's client area.
  /// </summary>
  /// <param name="windowHandle">
  /// The handle of the window where the client area is to be scrolled.
  /// </param>
  /// <param name="horizontal">The amount, in device units, of horizontal scrolling. This parameter must be a negative value to scroll to the left.</param>
  /// <param name="vertical">The amount, in device units, of vertical scrolling.This parameter must be a negative value to scroll up.</param>
  /// <param name="scrollRectangle">
  /// A pointer to the RECT structure specifying the portion of the client area to be scrolled.
  /// If this parameter is NULL, the entire client area is scrolled.
  /// </param>
  /// <param name="clipRectangle">
  /// A pointer to the RECT structure that contains the coordinates of the clipping rectangle.
  /// Only device bits within the clipping rectangle are affected.
  /// If this parameter is NULL, the entire client area is used as the clipping rectangle.
  /// </param>
  /// <returns>Returns nonzero if successful or zero otherwise.</returns>
  [DllImport("User32.dll", EntryPoint = "ScrollWindow", CharSet = CharSet.Auto, SetLastError = true)]
  internal static extern Boolean ScrollWindow(IntPtr windowHandle, int horizontal, int vertical, ref NativeRect scrollRectangle, ref NativeRect clipRectangle);


  /// <summary>
  /// Dispatches incoming nonqueued messages, checks the thread message queue for a posted message, and retrieves the message (if any exists).
  /// </summary>
  /// <param name="message">
  /// Pointer to an MSG structure that receives message information from the thread's message queue.
  /// </param>
  /// <param name="windowHandle">
  /// Handle to the window whose messages are to be examined.
  /// The window must belong to the current thread.
  /// If windowHandle is NULL, PeekMessage retrieves messages for any window that belongs to the current thread,
  /// and any messages on the current thread's message queue whose hwnd value is NULL (see the MSG structure).
  /// Therefore if hwnd is NULL, both window messages and thread messages are processed.
  /// If windowHandle is -1, PeekMessage retrieves only messages on the current thread's message queue whose hwnd value is NULL,
  /// that is, thread messages as posted by PostMessage (when the hWnd parameter is NULL) or PostThreadMessage.
  /// </param>
  /// <param name="firstMessage">
  /// Value specifying the first message value of the range of messages to be examined.
  /// Use WM_KEYFIRST (defined as 0x0100) to specify the first keyboard message or WM_MOUSEFIRST (defined as 0x0200) to specify the first mouse message.
  /// If wMsgFilterMin and wMsgFilterMax are both zero, PeekMessage returns all available messages (that is, no range filtering is performed).
  /// </param>
  /// <param name="lastMessage">
  /// Value specifying the last message value of the range of messages to be examined. Use WM_KEYLAST to specify the last keyboard message or WM_MOUSELAST to specify the last mouse message.
  /// If wMsgFilterMin and wMsgFilterMax are both zero, PeekMessage returns all available messages (that is, no range filtering is performed).
  /// </param>
  /// <param name="removeMessage">
  /// Specifies how messages are to be handled.
  /// This parameter can be one or more of the following values.
  /// Value Meaning
  /// PM_NOREMOVE Messages are not removed from the queue after processing by PeekMessage.
  /// PM_REMOVE   Messages are removed from the queue after processing by PeekMessage.
  /// PM_NOYIELD  Prevents the system from releasing any thread that is waiting for the caller to go idle (see WaitForInputIdle).
  ///             Combine this value with either PM_NOREMOVE or PM_REMOVE.
  /// PM_QS_INPUT Process mouse and keyboard messages.
  /// PM_QS_PAINT Process paint messages.
  /// PM_QS_POSTMESSAGE Process all posted messages, including timers and hotkeys.
  /// PM_QS_SENDMESSAGE Process all sent messages.
  /// </param>
  /// <returns>true if a message is available false otherwise.</returns>
  [DllImport("User32.dll", EntryPoint = "PeekMessage", CharSet = CharSet.Auto, SetLastError = true)]
  internal static extern bool PeekMessage(ref NativeHeaderInfo message, IntPtr windowHandle, Int32 firstMessage, Int32 lastMessage, int removeMessage);

  /// <summary>
  /// Translates virtual-key messages into character messages.
  /// The character messages are posted to the calling thread's message queue, to be read the next time the thread calls the GetMessage or PeekMessage function.
  /// </summary>
  /// <param name="message">Pointer to an MSG structure that contains message information retrieved from the calling thread's message queue by using the GetMessage or PeekMessage function.</param>
  /// <returns>
  /// If the message is translated (that is, a character message is posted to the thread's message queue), the return value is true otherwise false.
  /// </returns>
  /// <remarks>
  /// TranslateMessage produces WM_CHAR messages only for keys that are mapped to ASCII characters by the keyboard driver.
  /// </remarks>
  [DllImport("User32.dll", EntryPoint = "TranslateMessage", CharSet = CharSet.Auto, SetLastError = true)]
  internal static extern bool TranslateMessage(ref NativeHeaderInfo message);

  /// <summary>
  /// Dispatches a message to a window procedure. 
  /// It is typically used to dispatch a message retrieved by the GetMessage function.
  /// </summary>
  /// <param name="message">
  /// A pointer to a structure that contains the message. 
  /// </param>
  /// <returns>
  /// The return value specifies the value returned by the window procedure. 
  /// Although its meaning depends on the message being dispatched, the return value generally is ignored.
  /// </returns>
  /// <remarks>
  /// The MSG structure must contain valid message values. 
  /// If the lpmsg parameter points to a WM_TIMER message and the lParam parameter of the WM_TIMER message is not NULL, 
  /// lParam points to a function that is called instead of the window procedure.
  /// </remarks>
  [DllImport("User32.dll", EntryPoint = "DispatchMessage", CharSet = CharSet.Auto, SetLastError = true)]
  internal static extern int DispatchMessage(ref NativeHeaderInfo message);

  /// <summary>
  /// Private overload that takes raw flags and a UIntPtr for the extra info. SendCharacter passes
  /// 0u and UIntPtr.Zero, which binds to this overload rather than the KeyboardFlags one. Without
  /// SetLastError, Marshal.GetLastWin32Error tells nothing about this call.
  /// </summary>
  [DllImport("User32.dll", EntryPoint = "keybd_event")]
  private static extern void KeybdEvent(byte virtualKey, byte scanCode, uint flags, UIntPtr extraInfo);

  /// <summary>
  /// With mapType 0 the virtual-key code is translated to a scan code. The result is 0 when there
  /// is no translation.
  /// </summary>
  [DllImport("User32.dll", EntryPoint = "MapVirtualKey")]
  private static extern int MapVirtualKey(uint code, uint mapType);

  /// <summary>
  /// The low byte of the result is the virtual-key code and the high byte is the shift state. -1
  /// means that no key produces the character. With no CharSet given, the ANSI entry point is
  /// bound.
  /// </summary>
  [DllImport("User32.dll", EntryPoint = "VkKeyScan")]
  private static extern short VkKeyScan(char character);

  /// <summary>
  /// Simulates pressing and releasing the key of the given character.
  /// </summary>
  /// <param name="character">The character to be typed.</param>
  internal static void SendCharacter(char character) {
    // Masking with 255 keeps only the virtual-key code; when the shift state asks for Shift, Shift
    // is held around the key. If no key maps the character, -1 becomes 255.
    short keyScan = VkKeyScan(character);
    short virtualKey = (short)(keyScan & 255);
    bool shift = keyScan != -1 && (keyScan & 0x100) != 0;
    byte shiftScanCode = (byte)MapVirtualKey(0x10u, 0u);
    short scanCode = (short)MapVirtualKey((uint)virtualKey, 0u);
    // Flag 0 presses the key and flag 2 (KEYEVENTF_KEYUP) releases it. Sending them in the
    // opposite order leaves the key down.
    if (shift) KeybdEvent(0x10, shiftScanCode, 0u, UIntPtr.Zero);
    KeybdEvent((byte)virtualKey, (byte)scanCode, 0u, UIntPtr.Zero);
    KeybdEvent((byte)virtualKey, (byte)scanCode, 2u, UIntPtr.Zero);
    if (shift) KeybdEvent(0x10, shiftScanCode, 2u, UIntPtr.Zero);
  }
  #endregion
  #endregion
}
