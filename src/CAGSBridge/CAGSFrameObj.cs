/*
 * Wraps an unmanaged engine frame made by CAGSFrameObj.New in a disposable managed class, and lets
 * WPF embed that frame's drawing canvas. ICAGSFrameObj forwards each call to the native frame
 * pointer. WpfHwndHost calls back into it when WPF builds the window, creating the canvas under
 * WPF's parent window and handing that handle back. After Dispose the pointer is null, so no
 * forwarding call may follow it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace CAGSBridge
{
    public class IBrowserItem
    {
        public BrowserType Type;
        public string Name;
        public string Path;

        public List<IBrowserItem> Sibling;
        public List<IBrowserItem> Child;
    }

    public class WpfHwndHost : HwndHost
    {
        /// <summary>
        /// Set either by SetHWnd or by BuildWindowCore to the canvas handle.
        /// </summary>
        private unsafe HWND__* HWnd;
        private ICAGSFrameObj Frame;

        public WpfHwndHost(ICAGSFrameObj fr)
        {
            Frame = fr;
        }

        public unsafe void SetHWnd(HWND__* hw)
        {
            HWnd = hw;
        }

        /// <summary>
        /// Creating the canvas paints the world at once if Initialize already ran; otherwise
        /// painting starts with Initialize.
        /// </summary>
        protected override unsafe HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            HWND__* parent = (HWND__*)hwndParent.Handle.ToPointer();

            Frame.CreateCanvas(parent);
            HWND__* canvas = Frame.GetCanvasHWnd();
            HWnd = canvas;

            return new HandleRef(this, new IntPtr(canvas));
        }

        /// <summary>
        /// The canvas window is destroyed by the frame's deleteContent when the owner is disposed.
        /// </summary>
        protected override void DestroyWindowCore(HandleRef hwnd)
        {
        }
    }

    public class ICAGSFrameObj : IDisposable
    {
        private unsafe CAGSFrameObj* Instance;
        private WpfHwndHost Host;

        public unsafe ICAGSFrameObj()
        {
            // The native frame starts zeroed, with no world or canvas until Initialize and
            // CreateCanvas.
            Instance = CAGSFrameObj.New();
        }

        ~ICAGSFrameObj()
        {
            Dispose(false);
        }

        /// <summary>
        /// deleteContent first waits for the loop thread to end and only then frees the cells and
        /// the frame; nulling Instance makes a repeated call do nothing.
        /// </summary>
        private unsafe void ClearAll()
        {
            if (Instance != null)
            {
                Instance->deleteContent();
                CAGSFrameObj.Delete(Instance);
                Instance = null;
            }
        }

        /// <summary>
        /// Runs the same steps as ClearAll, on the finalizer path.
        /// </summary>
        private unsafe void ClearAllNative()
        {
            if (Instance != null)
            {
                Instance->deleteContent();
                CAGSFrameObj.Delete(Instance);
                Instance = null;
            }
        }

        public unsafe bool Initialize()
        {
            // Fills the world with random cells and sets 10 frames a second; calling it again
            // refills the same buffers.
            return Instance->Initialize();
        }

        public unsafe void RunWorld()
        {
            // Starts a background loop thread unless one is alive; it steps every 1000/rate ms, so
            // a rate of 10 gives a step each 100 ms.
            Instance->Run();
        }

        public unsafe void SuspendWorld()
        {
            // Blocks until the loop thread has ended.
            Instance->Suspend();
        }

        public unsafe void StepWorld()
        {
            Instance->Step();
        }

        public unsafe void SetFrameRate(int rate)
        {
            // Rates below 1 become 1, so 0 gives one step a second.
            Instance->SetFrameRate(rate);
        }

        public unsafe bool IsRunning()
        {
            return Instance->IsRunning();
        }

        public unsafe void TerminateWorld()
        {
            Instance->Terminate();
        }

        public unsafe bool CreateCanvas(HWND__* parent)
        {
            return Instance->CreateCanvas(parent);
        }

        public WpfHwndHost CreateHWndHost()
        {
            WpfHwndHost host = new WpfHwndHost(this);

            // The frame keeps a reference to the host it created.
            Host = host;

            return host;
        }

        public unsafe HWND__* GetCanvasHWnd()
        {
            return Instance->GetCanvasHWnd();
        }

        public unsafe void TestDX()
        {
            Instance->TestDX();
        }

        public void Dummy()
        {
        }

        /// <summary>
        /// Both branches run the same native cleanup.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // If disposing equals true, dispose all managed
            // and unmanaged resources.
            if (disposing)
            {
                ClearAll();
            }
            // Release unmanaged resources. If disposing is false,
            // only the following code is executed.
            else
            {
                ClearAllNative();
            }
        }

        /*!
        @internal
        @brief Dispose
        @remark The developer call this to dispose the object.
        */
        public void Dispose()
        {
            // The developer called Dispose, prob from client code, call
            // the virtual Dispose method. Do not change this code. Put cleanup
            // code in Dispose(bool disposing) above.
            Dispose(true);

            // Take yourself off the Finalization queue
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }
    }
}

public enum BrowserType
{
    None = 0,
    Folder = 1,
    Rule = 2,
    Image = 3,
    Palette = 4,
    Matrix44 = 5,
    Matrix49 = 6,
    EvoAncestor = 7,
    EvoConfig = 8,
    World = 9,
    Paint = 10,
}
