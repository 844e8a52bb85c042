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
                // Level names are looked up in upper case, so "debug" matches "DEBUG". A null name
                // is logged here rather than thrown.
                loggerRepository.Threshold = loggerRepository.LevelMap[level.ToUpper()];
            }
            catch (Exception ex)
            {
                LogService.Error(ex);
            }
        }
    }
}
