/*
 * Adapts the injected ILogService to IBackgroundTasksLogService, forwarding each of the three
 * calls unchanged. The LogServiceName attribute on the parameter lets the container choose the log
 * name through the attribute mapping Bootstrapper registers.
 */
using System;
using Norlebex.General.Core;
using Norlebex.General.Core.Logging;
using Norlebex.General.Presentation.Threading;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Infrastructure
{
    public class BackgroundTasksLogService : IBackgroundTasksLogService
    {
        private readonly ILogService _logService;

        public BackgroundTasksLogService([LogServiceName]ILogService logService)
        {
            _logService = logService
                .ArgumentNotNull("logService");
        }

        public void DebugFormat(string format, params object[] args)
        {
            _logService.DebugFormat(format, args);
        }

        public void Debug(object message)
        {
            _logService.Debug(message);
        }

        public void Error(object message, Exception t)
        {
            _logService.Error(message, t);
        }
    }
}
