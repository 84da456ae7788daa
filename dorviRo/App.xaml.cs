/*
 * Enforces a single running instance at startup, counting processes that share the current process
 * name. If another exists, it tries to bring the window titled "DorviRo" to the front, restoring
 * it if minimized, and shuts this copy down without creating a window. Otherwise it shows a
 * Window2 and passes it the first command-line argument as a file to load.
 * RunApplicationWithAutoBinding builds a dependency injection container whose repositories all
 * come from one shared unit of work, publishes it through Services, and shows a DXMainWindow
 * resolved from it.
 */
using DorteLor.Data.Repositories;
using DorteLor.Data.Services;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;

namespace dorviRo
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    /// 
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Win32 lookup of a top-level window by class name and title; passing null for either one
        /// matches any value.
        /// </summary>
        [DllImport("user32", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(String cls,String win);

        [DllImport("user32")]
        private static extern IntPtr SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32")]
        private static extern Boolean IsIconic(IntPtr hWnd);

        [DllImport("user32")]
        private static extern Boolean OpenIcon(IntPtr hWnd);

        /// <summary>
        /// Assigned only in RunApplicationWithAutoBinding, so it stays null until that method has
        /// run.
        /// </summary>
        public static System.IServiceProvider Services { get; private set; }

        /// <summary>
        /// 激活已运行的实例
        /// </summary>
        private static void ActivateRunningApp()
        {
            // Matches any top-level window titled exactly "DorviRo"; if none is found, nothing is
            // activated and this copy still shuts down.
            IntPtr windowHandle = FindWindow(null, "DorviRo");
            // FindWindow returns a zero handle when no window matches.
            if (windowHandle != System.IntPtr.Zero)
            {
                SetForegroundWindow(windowHandle);
                // The window is brought forward first and then restored only if it is minimized; a
                // window already on screen is left at its current size.
                if (IsIconic(windowHandle)) OpenIcon(windowHandle);
                
            }
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            //limit to only one application instance
            var currentProcess = Process.GetCurrentProcess().ProcessName;
            // The result includes this process itself, so a count above one means another process
            // with the same name is running, wherever its executable is located.
            var processess = Process.GetProcessesByName(currentProcess);
            if (processess.Length > 1)
            {
                ActivateRunningApp();
                // The return after Shutdown keeps execution from falling through to create and
                // show a window in the copy that is exiting.
                Shutdown();
                return;
            }

            Window2 newWindow=new Window2();
            newWindow.Show();
            if (e.Args.Length > 0)
            {
                // Only the first argument is used and the rest are ignored. The file is loaded
                // after Show, so the window is already visible while loading.
                newWindow.LoadFile(e.Args[0]);
            }
        }

        private void RunApplicationWithAutoBinding()
        {
            var services = new ServiceCollection();

            // The unit of work is a singleton, and each repository registration below returns a
            // property of that one instance, so every consumer shares the same repository objects.
            services.AddSingleton<IDecoderUnitOfWork,DecoderUnitOfWork>();
            services.AddSingleton<IFileService, FileService>();
            services.AddSingleton<DefaultDataGenerator>();

            services.AddSingleton<dorviRo.Services.IWindowService, dorviRo.Services.WindowService>();

            services.AddSingleton<IBaseInfoRepository>(
                sp => sp.GetRequiredService<IDecoderUnitOfWork>().InfoRepo);
            services.AddSingleton<ISlotRepository>(
                sp => sp.GetRequiredService<IDecoderUnitOfWork>().SlotRepo);
            services.AddSingleton<INodeRepository>(
                sp => sp.GetRequiredService<IDecoderUnitOfWork>().NodeRepo);
            services.AddSingleton<IConnectorRepository>(
                sp => sp.GetRequiredService<IDecoderUnitOfWork>().ConnectorRepo);
            services.AddSingleton<IConnectorPathRepository>(
                sp => sp.GetRequiredService<IDecoderUnitOfWork>().ConnectorPathRepo);
            services.AddSingleton<IActionRepository>(
                sp => sp.GetRequiredService<IDecoderUnitOfWork>().ActionRepo);
            services.AddSingleton<IJudgmentRepository>(
                sp => sp.GetRequiredService<IDecoderUnitOfWork>().JudgmentRepo);
            services.AddSingleton<ISoundFileRepository>(
                sp => sp.GetRequiredService<IDecoderUnitOfWork>().SoundFileRepo);
            services.AddSingleton<IRandomCvRepository>(
                sp => sp.GetRequiredService<IDecoderUnitOfWork>().RandomCvRepo);

            // Transient registrations create a new instance on each resolve; DXNewFileWindow
            // receives a fresh DXNewFileViewModel through its constructor.
            services.AddTransient<ViewModels.DXMainViewModel>();
            services.AddTransient<ViewModels.DXNewFileViewModel>();
            services.AddTransient<Windows.DXMainWindow>();
            services.AddTransient<Windows.DXNewFileWindow>();

            // Services is assigned before the start window is resolved, so code that runs while
            // that window is constructed can already reach the provider.
            Services = services.BuildServiceProvider();

            var startWindow = Services.GetRequiredService<Windows.DXMainWindow>();
            startWindow.Show();
        }
    }
}
