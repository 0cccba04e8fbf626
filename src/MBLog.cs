/*
 * Serializable record of one log entry, with a count of how many times it repeated.
 */
using UnityEngine;
using System;

[Serializable]
public class MBLog
{
    public string message;
    public string stackTrace;
    public LogType type;

    public int logCnt = 1;

    /// <summary>
    /// Two entries match on message and type; the stack trace and the count are ignored.
    /// </summary>
    public bool Equals(MBLog log)
    {
        return log.message.Equals(this.message) && log.type == this.type;
    }
}
