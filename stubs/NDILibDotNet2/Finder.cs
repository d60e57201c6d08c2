// Stand-in for NDI source discovery (NDILibDotNet2's Source and Finder): a finder lists the
// in-process bus's senders that are in any of its groups, and keeps that list current.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

namespace NewTek.NDI
{
    public class Source
    {
        public Source(string name) : this(name, "") { }

        public Source(string name, string address)
        {
            Name = name;
            IpAddress = address;
        }

        /// <summary>
        /// The full name, "COMPUTER (Source)".
        /// </summary>
        public string Name { get; }
        public string IpAddress { get; }
    }

    public class Finder : IDisposable
    {
        readonly string[] _groups;
        readonly object _sync = new object();
        bool _disposed;

        public ObservableCollection<Source> Sources { get; } = new ObservableCollection<Source>();

        /// <summary>
        /// The first look happens after the constructor returns, as on a network, so a handler
        /// added right after construction sees the sources already there.
        /// </summary>
        public Finder(bool showLocalSources, string[] groups)
        {
            _groups = groups ?? new[] { "public" };
            NDIlib.SendersChanged += Update;
            ThreadPool.QueueUserWorkItem(_ => Update());
        }

        void Update()
        {
            lock (_sync)
            {
                if (_disposed) return;
                var found = NDIlib.Senders()
                    .Where(s => s.Groups.Any(g => _groups.Contains(g, StringComparer.OrdinalIgnoreCase)))
                    .Select(s => s.Name).ToList();
                foreach (var gone in Sources.Where(s => !found.Contains(s.Name)).ToList())
                    Sources.Remove(gone);
                foreach (var name in found.Where(n => Sources.All(s => s.Name != n)))
                    Sources.Add(new Source(name, "localhost"));
            }
        }

        public void Dispose()
        {
            lock (_sync) { _disposed = true; }
            NDIlib.SendersChanged -= Update;
        }
    }
}
