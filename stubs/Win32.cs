// Stand-in for Win32 windows, which these machines lack: it takes the place of the native window
// that the engine makes and draws in on Windows. A window is a block of unmanaged memory holding
// its parent, its size and its pixels.
using System;
using System.Runtime.InteropServices;

/// <summary>
/// A window: Width x Height ARGB pixels, row after row.
/// </summary>
public unsafe struct HWND__
{
    public HWND__* Parent;
    public int Width;
    public int Height;
    public uint* Pixels;
}

public static unsafe class Win32
{
    /// <summary>
    /// Makes a window with its pixels zeroed; a null parent makes a top-level window.
    /// </summary>
    public static HWND__* CreateWindow(HWND__* parent, int width, int height)
    {
        HWND__* window = (HWND__*)Marshal.AllocHGlobal(sizeof(HWND__)).ToPointer();
        int count = width * height;

        window->Parent = parent;
        window->Width = width;
        window->Height = height;
        window->Pixels = (uint*)Marshal.AllocHGlobal(count * sizeof(uint)).ToPointer();
        for (int i = 0; i < count; i++)
        {
            window->Pixels[i] = 0;
        }

        return window;
    }

    public static void DestroyWindow(HWND__* window)
    {
        Marshal.FreeHGlobal(new IntPtr(window->Pixels));
        Marshal.FreeHGlobal(new IntPtr(window));
    }
}
