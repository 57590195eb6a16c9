using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using TelneVex.PacketLib;
using Timer = System.Timers.Timer;

namespace FSClient
{
    public partial class App : Application
    {
        public static MainWindow Instance;
        public static SecurityHandler SHandler;
        public static Process OpenGame;

        private static Process PMain, PHelper;
        private static Timer CTimer;

        public static string WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                             Token = "-";

        public App()
        {
            CTimer = new Timer();
            CTimer.Elapsed += CTimer_Elapsed;
            CTimer.AutoReset = true;
            CTimer.Interval = 2000;
            CTimer.Start();

            if (Environment.GetCommandLineArgs().Length == 2)
            {
                PMain = Process.GetProcessById(Convert.ToInt32(Environment.GetCommandLineArgs()[1]));
                PMain.EnableRaisingEvents = true;
                PMain.Exited += PMain_Exited;

                while (!PMain.HasExited)
                {
                    Thread.Sleep(1000);
                }

                Thread.Sleep(2000);
                return;
            }

            PMain = Process.GetCurrentProcess();

            PHelper = new Process();
            PHelper.StartInfo.FileName = PMain.MainModule.FileName;
            PHelper.StartInfo.Arguments = PMain.Id.ToString();
            PHelper.EnableRaisingEvents = true;
            PHelper.Exited += PHelper_Exited;
            PHelper.Start();

            Instance = new MainWindow();
            Instance.Show();
        }

        void CTimer_Elapsed(object Sender, System.Timers.ElapsedEventArgs Args)
        {
            List<Process> SProcesses = (from TempProcess in Process.GetProcesses()
                                        where TempProcess.ProcessName.ToLower().Contains("cheat")
                                        select TempProcess).ToList();
            foreach (Process PProcess in SProcesses)
            {
                try
                {
                    PProcess.Kill();
                }
                catch
                {
                }
            }
        }

        void PMain_Exited(Object Sender, EventArgs Args)
        {
            if (Process.GetProcessesByName("taskmgr").Length != 0)
            {
                if (OpenGame != null)
                {
                    OpenGame.Kill();
                }
                else
                {
                    OpenGame =
                        Process.GetProcessesByName(
                                                    FSClient.Properties.Settings.Default.GameName.Split(new Char[] { '.' })[0])
                                                    .FirstOrDefault();
                    if (OpenGame != null)
                    {
                        OpenGame.Kill();
                    }
                }
                PHelper.Kill();
                Close();
            }
            Environment.Exit(0);
        }

        void PHelper_Exited(Object Sender, EventArgs Args)
        {
            if (Process.GetProcessesByName("taskmgr").Length != 0)
            {
                if (OpenGame != null)
                {
                    OpenGame.Kill();
                }
                else
                {
                    OpenGame =
                        Process.GetProcessesByName(
                                                    FSClient.Properties.Settings.Default.GameName.Split(new Char[] { '.' })[0])
                                                    .FirstOrDefault();
                    if (OpenGame != null)
                    {
                        OpenGame.Kill();
                    }
                }
                PMain.Kill();
                Close();
            }
            Environment.Exit(0);
        }

        public static void Message(string Message, params object[] Args)
        {
            MessageBox.Show(string.Format(Message, Args), "Norbetro Security", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        public static void Close()
        {
            if (OpenGame != null)
            {
                OpenGame.Kill();
            }
            Environment.Exit(0);
        }
    }
}
