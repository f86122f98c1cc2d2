/*
 * Window extensions that change the native window style through user32 to hide or show the
 * minimize and maximize buttons. Each method reads the style, changes bits, and writes it back.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Forguncy.CustomMenu;

static class WindowExtensions
{
    public static void RemoveMaximizeAndMinimizeButtons(this Window window)
    {
        // Hide minimize and maximize buttons
        IntPtr hwnd = new WindowInteropHelper(window).Handle;
        // The handle is zero until the native window exists, so these methods belong after it is
        // created, for example in SourceInitialized.
        int value = NativeMethods.GetWindowLong(hwnd, NativeMethods.GWL_STYLE);
        // Clears only these two bits and keeps every other style bit. For example, a style
        // containing 0x30000 loses exactly that part.
        value &= ~(NativeMethods.WS_MAXIMIZEBOX | NativeMethods.WS_MINIMIZEBOX);
        NativeMethods.SetWindowLong(hwnd, NativeMethods.GWL_STYLE, value);
    }

    public static void AddMaximizeButton(this Window window)
    {
        IntPtr hwnd = new WindowInteropHelper(window).Handle;
        int value = NativeMethods.GetWindowLong(hwnd, NativeMethods.GWL_STYLE);
        // Only the maximize box comes back; the minimize box stays as it was.
        value |= NativeMethods.WS_MAXIMIZEBOX;
        NativeMethods.SetWindowLong(hwnd, NativeMethods.GWL_STYLE, value);

    }
    private class NativeMethods
    {
        /// <summary>
        /// Index that selects the window style for GetWindowLong and SetWindowLong.
        /// </summary>
        internal const int GWL_STYLE = -16;
        internal const int WS_MAXIMIZEBOX = 0x10000;
        internal const int WS_MINIMIZEBOX = 0x20000;

        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        internal static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        internal static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
    }
}
