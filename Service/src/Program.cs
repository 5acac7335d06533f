/*
 * Creates the cancellation source and hands both it and its token to one ConnectorService, then
 * runs it under the service control manager, which blocks until the service stops.
 */
using System;
using System.Threading;
using System.ServiceProcess;

namespace Service
{
    public static class Program
    {
        private static ConnectorService serviceMain;

        public static CancellationTokenSource CancellationTokenSource { get; set; }

        [STAThread]
        public static void Main()
        {
            CancellationTokenSource = new CancellationTokenSource();
            ServiceBase.Run(new ServiceBase[] { new ConnectorService(CancellationTokenSource.Token, CancellationTokenSource) });
        }
    }
}
