// Stand-in for the browser plug-in runtime: the part of System.Windows.Deployment that the
// program calls. The dispatcher runs the actions it is given one at a time, in order, after
// BeginInvoke returns, as the runtime's UI thread did.
using System.Threading;
using System.Threading.Tasks;

namespace System.Windows
{
    public sealed class Deployment
    {
        private static readonly Deployment current = new Deployment();

        private readonly Threading.Dispatcher dispatcher = new Threading.Dispatcher();

        public static Deployment Current
        {
            get { return current; }
        }

        public Threading.Dispatcher Dispatcher
        {
            get { return dispatcher; }
        }
    }
}

namespace System.Windows.Threading
{
    public sealed class Dispatcher
    {
        private readonly TaskScheduler scheduler = new ConcurrentExclusiveSchedulerPair().ExclusiveScheduler;

        public void BeginInvoke(Action action)
        {
            Task.Factory.StartNew(action, CancellationToken.None, TaskCreationOptions.None, scheduler);
        }
    }
}
