/*
 * Runs as a Windows service that, on start, fills shared fields on Program: a file checker, a
 * database object, loaded file checks, a security handler and two listeners bound to addresses
 * from settings; on stop it disposes the database object.
 */
using System.ComponentModel;
using System.ServiceProcess;

namespace FSServer
{
    class NorbetroSecurity : ServiceBase
    {
        private System.ComponentModel.IContainer components = null;

        public NorbetroSecurity()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] Args)
        {
            Program.FCheck = new TelneVex.FileCheck();
            Program.Query = new FSServer.Classes.Database();
            
            // Called only after FCheck and Query are assigned.
            Program.ReadFileChecks();

            Program.SHandler = new TelneVex.PacketLib.SecurityHandler();

            Program.SListener = new FSServer.Networking.SecurityListener(FSServer.Properties.Settings.Default.SSocket_BindIP, FSServer.Properties.Settings.Default.SSocket_BindPort);
            Program.PListener = new FSServer.Networking.ProxyListener(FSServer.Properties.Settings.Default.PSocket_BindIP, FSServer.Properties.Settings.Default.PSocket_BindPort);
        }

        protected override void OnStop()
        {
            Program.Query.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            // Components are released only on explicit disposal, not from a finalizer.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ServiceName = "NorbetroSecurity";
        }
    }
}
