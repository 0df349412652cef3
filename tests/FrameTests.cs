/*
 * Tests drive the engine frame through ICAGSFrameObj with a stub top-level window as parent,
 * reading the canvas's pixel block directly. Each test first calls Start, which initializes the
 * frame and creates the canvas; the tests then compare pixel snapshots before and after stepping,
 * running or drawing.
 */
using System.Linq;
using System.Threading;
using CAGSBridge;
using Xunit;

/// <summary>
/// Drives the engine frame through ICAGSFrameObj as a host window does.
/// </summary>
public unsafe class FrameTests
{
    private readonly HWND__* Parent = Win32.CreateWindow(null, 640, 480);
    private readonly ICAGSFrameObj Frame = new ICAGSFrameObj();

    private HWND__* Start()
    {
        Assert.True(Frame.Initialize());
        Assert.True(Frame.CreateCanvas(Parent));

        return Frame.GetCanvasHWnd();
    }

    private static uint[] Pixels(HWND__* canvas)
    {
        return new System.Span<uint>(canvas->Pixels, canvas->Width * canvas->Height).ToArray();
    }

    [Fact]
    public void CreateCanvasMakesAChildAsBigAsTheWorld()
    {
        // A null parent is rejected, and here before Initialize has been called.
        Assert.False(Frame.CreateCanvas(null));
        HWND__* canvas = Start();

        Assert.True(canvas->Parent == Parent);
        Assert.Equal(32, canvas->Width);
        Assert.Equal(32, canvas->Height);
        // Only opaque black and opaque white appear, so the canvas starts as a world of dead and
        // live cells.
        Assert.Equal(new uint[] { 0xFF000000, 0xFFFFFFFF }, Pixels(canvas).Distinct().OrderBy(p => p));
    }

    [Fact]
    public void StepWorldAppliesTheRuleOnAWrappingWorld()
    {
        HWND__* canvas = Start();
        uint[] before = Pixels(canvas);
        uint[] expected = new uint[32 * 32];

        for (int i = 0; i < expected.Length; i++)
        {
            int live = 0;

            for (int n = 0; n < 9; n++)
            {
                // n runs over a 3x3 block with n == 4 as the cell itself; adding 31 and taking
                // modulo 32 wraps edges, so for i = 0 and n = 0 the neighbour is row 31, column
                // 31, index 1023.
                live += n != 4 && before[(i / 32 + 31 + n / 3) % 32 * 32 + (i + 31 + n % 3) % 32] == 0xFFFFFFFF ? 1 : 0;
            }
            // Birth on exactly three live neighbours, survival on two or three.
            expected[i] = live == 3 || (live == 2 && before[i] == 0xFFFFFFFF) ? 0xFFFFFFFF : 0xFF000000;
        }
        Frame.StepWorld();

        Assert.Equal(expected, Pixels(canvas));
    }

    [Fact]
    public void RunWorldStepsByItselfUntilSuspendedOrTerminated()
    {
        HWND__* canvas = Start();
        uint[] first = Pixels(canvas);

        Frame.SetFrameRate(100);
        Frame.RunWorld();
        Assert.True(Frame.IsRunning());
        // Waits up to 5000 ms for any pixel to differ from the first snapshot.
        Assert.True(SpinWait.SpinUntil(() => !Pixels(canvas).SequenceEqual(first), 5000));
        Frame.SuspendWorld();
        Assert.False(Frame.IsRunning());

        Frame.RunWorld();
        Frame.TerminateWorld();
        uint[] last = Pixels(canvas);
        // No change during the 100 ms pause shows that termination stopped the stepping.
        Thread.Sleep(100);
        Assert.Equal(last, Pixels(canvas));
    }

    [Fact]
    public void TestDXDrawsTheTestImage()
    {
        HWND__* canvas = Start();

        Frame.TestDX();

        // Red rises by 8 per column and green by 8 per row, so column 31, row 31 gives 31 * 8 =
        // 0xF8 for both.
        Assert.Equal(0xFF000000u, canvas->Pixels[0]);
        Assert.Equal(0xFF080000u, canvas->Pixels[1]);
        Assert.Equal(0xFF000800u, canvas->Pixels[32]);
        Assert.Equal(0xFFF8F800u, canvas->Pixels[32 * 32 - 1]);
    }

    [Fact]
    public void DisposeTwiceIsHarmless()
    {
        Start();
        Frame.Dispose();
        Frame.Dispose();
    }
}
