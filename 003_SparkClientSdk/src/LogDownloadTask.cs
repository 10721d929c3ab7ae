/*
 * Wraps a LogDownload request for one node and log type and joins the text chunks it delivers into
 * one string. A 10-second inactivity timer guards the transfer. The request's init, chunk,
 * complete and failed callbacks drive the timer and the shared logResult and timedOut fields, then
 * raise onChunk, onComplete or onFailed with this task as sender. The implicit conversion to
 * Packet hands out the underlying request wherever a packet is expected.
 */
using System;
using System.Windows.Threading;

using Spark.Interop;
using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Client.Sdk
{
    public class LogDownloadTask
    {
        private Guid nodeUid = Guid.Empty;
        private LogType logType;
        private DateTime dateFrom = DateTime.MinValue;
        private DateTime dateTo = DateTime.MaxValue;
        private string logResult = "";

        private LogDownload logRequest;

        private DispatcherTimer timeouttimer;
        private bool timedOut = false;


        public Guid NodeUid
        {
            get
            {
                return nodeUid;
            }
        }
        public LogDownloadTask(Guid nodeuid, LogType logtype, DateTime datefrom, DateTime dateto)
        {
            nodeUid = nodeuid;
            logType = logtype;
            dateFrom = datefrom;
            dateTo = dateto;

            // The range is widened to whole days. A start at 14:30 becomes 00:00 that day, and the
            // end becomes 23:59:59.999 of its day.
            var from = new DateTime(datefrom.Year, datefrom.Month, datefrom.Day, 0, 0, 0, 0);
            var to = new DateTime(dateTo.Year, dateTo.Month, dateTo.Day, 23, 59, 59, 999);

            // LogType is cast straight to LogDownload.LogScope, so their numeric values must line
            // up.
            logRequest = new LogDownload(nodeUid, (LogDownload.LogScope)logType, from, to);

            // These handlers refer to timeouttimer, which is assigned further down; this holds as
            // long as the events fire after construction. Init restarts the timer and clears any
            // earlier result and timeout.
            logRequest.OnInit += (object auditloginit_sender) =>
            {
                timeouttimer.Start();
                logResult = "";
                timedOut = false;
            };

            logRequest.OnFailed += (object auditloginit_sender) =>
            {
                timeouttimer.Stop();
                logResult = "";
                if (onFailed != null)
                    onFailed(this);
            };

            // Chunks that arrive after a timeout are dropped. Otherwise the timer is stopped and
            // restarted around each chunk, so the 10 seconds measure silence between chunks, not
            // total time.
            logRequest.OnChunk += (object auditlogchunk_sender, string chunk) =>
            {
                if (timedOut)
                    return;
                timeouttimer.Stop();
                logResult += chunk;
                if (onChunk != null)
                    onChunk(this, chunk);
                timeouttimer.Start();
            };

            logRequest.OnComplete += (object auditlogcomplete_sender) =>
            {
                // Stopping the timer first keeps a late tick from reporting failure after
                // completion. A completion after a timeout is ignored because onFailed was already
                // raised.
                timeouttimer.Stop();
                if (timedOut)
                    return;
                if (onComplete != null)
                    onComplete(this, logResult);
            };

            timeouttimer = new DispatcherTimer();
            timeouttimer.Interval = TimeSpan.FromSeconds(10);
            // On expiry the task marks itself timed out, discards what it collected and reports
            // failure. Later chunks and the completion are then ignored until OnInit resets the
            // flag.
            timeouttimer.Tick += (object sender, EventArgs args) =>
            {
                timeouttimer.Stop();
                timedOut = true;
                logResult = "";
                if (onFailed != null)
                    onFailed(this); // Timed out
            };
        }

        public static implicit operator Packet(LogDownloadTask task)
        {
            return task.logRequest;
        }




        public delegate void LogFailEvent(object sender);
        public event LogFailEvent onFailed;

        public delegate void LogChunkEvent(object sender, string chunk);
        public event LogChunkEvent onChunk;

        public delegate void LogCompleteEvent(object sender, string result);
        public event LogCompleteEvent onComplete;
    }
}
