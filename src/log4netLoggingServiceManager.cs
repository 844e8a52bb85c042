using System;
using ICSharpCode.Core.Services;
using log4net;
using log4net.Core;
using log4net.Repository;

namespace JALLATIX.EIVS.CoreService
{
    /// <summary>
    /// FunRemoteWin的log4net的服务
    /// </summary>
    public class log4netLoggingServiceManager
    {
        internal void SetLogLevel(string level)
        {
            try
            {
                ILoggerRepository loggerRepository = LogManager.GetRepository();
                // Level names are looked up in upper case, so "debug" matches "DEBUG". A null or
                // unknown name is logged here rather than thrown, and the threshold stays.
                loggerRepository.Threshold = loggerRepository.LevelMap[level.ToUpper()] ?? throw new ArgumentException("Unknown log level: " + level);
            }
            catch (Exception ex)
            {
                LogService.Error(ex);
            }
        }
    }
}
