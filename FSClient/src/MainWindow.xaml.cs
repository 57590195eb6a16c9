using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using FSClient.Networking;
using TelneVex;
using TelneVex.PacketLib;

namespace FSClient
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        private void CurrentDomain_UnhandledException(object Sender, UnhandledExceptionEventArgs Args)
        {
            StreamWriter SWriter = new StreamWriter(string.Format("{0}\\Broken.txt", App.WorkingDirectory));
            SWriter.WriteLine(Args.ExceptionObject.ToString());
            SWriter.Dispose();
            Environment.Exit(0);
        }

        private void Window_Activated(object Sender, EventArgs Args)
        {
            Opacity = 1;
        }

        private void Window_Deactivated(object Sender, EventArgs Args)
        {
            Opacity = 0.5;
        }

        private void Window_Initialized(object Sender, EventArgs Args)
        {
            if (Environment.GetCommandLineArgs().Length != 3)
            {
                App.Message("Theres a problem with your token.\nPlease restart the launcher.");
                App.Close();
            }
            if (Environment.GetCommandLineArgs()[1] != "-t")
            {
                App.Message("Theres a problem with your token.\nPlease restart the launcher.");
                App.Close();
            }
            App.Token = Environment.GetCommandLineArgs()[2];
            App.SHandler = new SecurityHandler();
            new SecurityConnect(Properties.Settings.Default.SSocket_ConnectIP,
                                Properties.Settings.Default.SSocket_ConnectPort);
        }

        private void Window_MouseLeftButtonDown(object Sender, MouseButtonEventArgs Args)
        {
            DragMove();
        }
    }
}
