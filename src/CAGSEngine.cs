using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

/// <summary>
/// Which neighbouring cells count: all, only horizontal and vertical, or only corners.
/// </summary>
public enum NBTypeEnum
{
    NBUnknown = 0,
    NBAll = 1,
    NBHorVert = 2,
    NBCorner = 3,
}

public enum PatternID
{
    NoPID = 0,
    User = 1,
    RandomFill = 2,
    Squares = 3,
    Checker = 4,
    FaderEgg = 5,
    Circles = 6,
    Diamonds = 7,
}

public enum PatternType
{
    NoPattern = 0,
    File = 1,
    Random = 2,
    Geometric = 3,
    Custom = 4,
}

/// <summary>
/// Rule layout by dimension count and bit width.
/// </summary>
public enum RuleTypeEnum
{
    RTUnknown = 0,
    Dim1Bit16 = 1,
    Dim2Bit16 = 2,
    Dim2Bit24 = 3,
    Dim2Bit32 = 4,
    Dim3Bit24 = 5,
    Dim3Bit32 = 6,
}

/// <summary>
/// The engine's frame in unmanaged memory: a world of cells that wrap at the edges, its canvas and
/// the loop that steps it.
/// </summary>
public unsafe struct CAGSFrameObj
{
    private const int Size = 32;

    private byte* Cells;
    private byte* Next;
    private HWND__* Canvas;
    private int FrameRate;
    private int Running;
    private int LoopAlive;

    public static CAGSFrameObj* New()
    {
        CAGSFrameObj* frame = (CAGSFrameObj*)Marshal.AllocHGlobal(sizeof(CAGSFrameObj)).ToPointer();

        *frame = default(CAGSFrameObj);

        return frame;
    }

    public static void Delete(CAGSFrameObj* frame)
    {
        Marshal.FreeHGlobal(new IntPtr(frame));
    }

    /// <summary>
    /// Fills the world with the RandomFill pattern and sets 10 frames a second.
    /// </summary>
    public bool Initialize()
    {
        Random random = new Random();

        if (Cells == null)
        {
            Cells = (byte*)Marshal.AllocHGlobal(Size * Size).ToPointer();
            Next = (byte*)Marshal.AllocHGlobal(Size * Size).ToPointer();
        }
        for (int i = 0; i < Size * Size; i++)
        {
            Cells[i] = (byte)random.Next(2);
        }
        FrameRate = 10;
        Draw();

        return true;
    }

    /// <summary>
    /// A null parent makes no canvas.
    /// </summary>
    public bool CreateCanvas(HWND__* parent)
    {
        if (parent == null)
        {
            return false;
        }
        Canvas = Win32.CreateWindow(parent, Size, Size);
        Draw();

        return true;
    }

    public HWND__* GetCanvasHWnd()
    {
        return Canvas;
    }

    /// <summary>
    /// One generation (NBAll): a dead cell with 3 live neighbours is born, a live one with 2 or 3
    /// lives on.
    /// </summary>
    public void Step()
    {
        for (int i = 0; i < Size * Size; i++)
        {
            int y = i / Size + Size;
            int x = i % Size + Size;
            int live = -Cells[i];

            for (int n = 0; n < 9; n++)
            {
                live += Cells[(y + n / 3 - 1) % Size * Size + (x + n % 3 - 1) % Size];
            }
            Next[i] = (byte)(live == 3 || (live == 2 && Cells[i] == 1) ? 1 : 0);
        }

        byte* old = Cells;

        Cells = Next;
        Next = old;
        Draw();
    }

    public void SetFrameRate(int rate)
    {
        FrameRate = Math.Max(rate, 1);
    }

    public void Run()
    {
        fixed (CAGSFrameObj* self = &this)
        {
            Running = 1;
            if (LoopAlive == 0)
            {
                LoopAlive = 1;
                Thread thread = new Thread(Loop);
                thread.IsBackground = true;
                thread.Start(new IntPtr(self));
            }
        }
    }

    public bool IsRunning()
    {
        return Volatile.Read(ref Running) == 1;
    }

    /// <summary>
    /// Returns once the loop thread has ended, so no step comes after it.
    /// </summary>
    public void Suspend()
    {
        Volatile.Write(ref Running, 0);
        while (Volatile.Read(ref LoopAlive) == 1)
        {
            Thread.Sleep(1);
        }
    }

    public void Terminate()
    {
        Suspend();
    }

    public void TestDX()
    {
        if (Canvas == null)
        {
            return;
        }
        for (int i = 0; i < Size * Size; i++)
        {
            Canvas->Pixels[i] = 0xFF000000 | (uint)(i % Size * 8) << 16 | (uint)(i / Size * 8) << 8;
        }
    }

    public void deleteContent()
    {
        Terminate();
        Marshal.FreeHGlobal(new IntPtr(Cells));
        Marshal.FreeHGlobal(new IntPtr(Next));
        Cells = null;
        if (Canvas != null)
        {
            Win32.DestroyWindow(Canvas);
            Canvas = null;
        }
    }

    /// <summary>
    /// One pixel a cell: live white, dead black; once both the world and the canvas exist.
    /// </summary>
    private void Draw()
    {
        if (Cells == null || Canvas == null)
        {
            return;
        }
        for (int i = 0; i < Size * Size; i++)
        {
            Canvas->Pixels[i] = Cells[i] == 1 ? 0xFFFFFFFF : 0xFF000000;
        }
    }

    private static void Loop(object state)
    {
        CAGSFrameObj* frame = (CAGSFrameObj*)((IntPtr)state).ToPointer();
        Stopwatch clock = Stopwatch.StartNew();

        while (Volatile.Read(ref frame->Running) == 1)
        {
            Thread.Sleep(1);
            if (clock.ElapsedMilliseconds >= 1000 / frame->FrameRate)
            {
                clock.Restart();
                frame->Step();
            }
        }
        Volatile.Write(ref frame->LoopAlive, 0);
    }
}
