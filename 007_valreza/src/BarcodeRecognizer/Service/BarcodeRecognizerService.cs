using System;
using System.Diagnostics;
using System.ServiceProcess;

namespace valreza.BarcodeRecognizer.Service
{
    /// <summary>
    /// Installs, starts, stops and removes the SplitThis! service (SplitThis!.Service.exe) through the service control manager (sc.exe).
    /// </summary>
    public static class BarcodeRecognizerService
    {
        public const string ConstantServiceName = "SplitThis!";

        public static bool Install(string execPath, string user, string password)
        {
            string account = string.IsNullOrWhiteSpace(user) ? "" : string.Format(" obj= \"{0}\" password= \"{1}\"", user, password);
            return RunServiceControl(string.Format("create \"{0}\" binPath= \"{1}\" start= auto{2}", ConstantServiceName, execPath, account));
        }

        public static bool Uninstall(ServiceController controller)
        {
            if (controller.Status != ServiceControllerStatus.Stopped)
                Stop(controller);
            return RunServiceControl(string.Format("delete \"{0}\"", controller.ServiceName));
        }

        public static bool Start(ServiceController controller, string[] args)
        {
            try
            {
                controller.Start(args ?? new string[0]);
                controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static void Stop(ServiceController controller)
        {
            controller.Stop();
            controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
        }

        private static bool RunServiceControl(string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo("sc.exe", arguments) { UseShellExecute = false, CreateNoWindow = true }))
            {
                process.WaitForExit();
                return process.ExitCode == 0;
            }
        }
    }
}
