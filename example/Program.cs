using System;
using System.Threading;
using CAGSBridge;

/// <summary>
/// Plays the part of the WPF window that hosts the library: a stand-in top-level window is the
/// canvas's parent, and the frame is driven through ICAGSFrameObj alone.
/// </summary>
public static unsafe class Program
{
    public static void Main()
    {
        HWND__* parent = Win32.CreateWindow(null, 640, 480);
        ICAGSFrameObj frame = new ICAGSFrameObj();

        frame.Initialize();
        frame.CreateCanvas(parent);
        HWND__* canvas = frame.GetCanvasHWnd();
        Print(canvas);
        frame.StepWorld();
        Print(canvas);

        frame.SetFrameRate(20);
        frame.RunWorld();
        Console.WriteLine(frame.IsRunning());
        Thread.Sleep(500);
        frame.SuspendWorld();
        Console.WriteLine(frame.IsRunning());
        Print(canvas);

        frame.TestDX();
        Console.WriteLine("{0:X8} {1:X8}", canvas->Pixels[0], canvas->Pixels[canvas->Width * canvas->Height - 1]);
        frame.TerminateWorld();
        frame.Dispose();
        Win32.DestroyWindow(parent);
    }

    /// <summary>
    /// A line per row: '#' for a white pixel, '.' for any other.
    /// </summary>
    private static void Print(HWND__* canvas)
    {
        for (int i = 0; i < canvas->Width * canvas->Height; i++)
        {
            Console.Write(canvas->Pixels[i] == 0xFFFFFFFF ? '#' : '.');
            if ((i + 1) % canvas->Width == 0)
            {
                Console.WriteLine();
            }
        }
        Console.WriteLine();
    }
}
