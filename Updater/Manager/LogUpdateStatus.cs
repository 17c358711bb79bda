/*
 * Update outcome codes for logging: error -1, start 0, finish 1.
 */
using Mcl.Core.Utils;
using Updater.Config;
using Updater.Manager.Log;

namespace Updater.Manager
{
    public enum LogUpdateStatus
    {
        ERROR = -1,
        START_UPDATE = 0,
        FINISH = 1
    }
}
