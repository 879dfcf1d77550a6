using System;

using Linq2Crm.Request;

namespace SLApp_Test
{
    /// <summary>
    /// Writes what the commands log to standard output, one block per command.
    /// </summary>
    public class Tracer
    {
        private readonly object sync = new object();

        public void Start()
        {
            Write(string.Format("=== {0:HH:mm:ss}", DateTime.Now));
        }

        public void AddLine(string line)
        {
            Write(line);
        }

        public void AddRecieved(string text)
        {
            Write("Received: " + text);
        }

        /// <summary>
        /// Logs the outcome of a response. A failure also closes the block, since the caller goes on
        /// only when this returns true.
        /// </summary>
        public bool WriteStatus(ResponseBase response)
        {
            if (response != null && response.Successful)
            {
                Write("Status: OK");
                return true;
            }

            Write("Status: Error: " + (response == null || response.Error == null ? "no response" : response.Error.Message));
            CloseLine();
            return false;
        }

        public void CloseLine()
        {
            Write("---");
        }

        /// <summary>
        /// Opens a named step; disposing the result closes it.
        /// </summary>
        public IDisposable GetNew(string name)
        {
            Write("> " + name);
            return new Step(() => Write("< " + name));
        }

        private void Write(string line)
        {
            lock (sync)
            {
                Console.WriteLine(line);
            }
        }

        private sealed class Step : IDisposable
        {
            private readonly Action close;

            public Step(Action close)
            {
                this.close = close;
            }

            public void Dispose()
            {
                close();
            }
        }
    }
}
