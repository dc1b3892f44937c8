// Stand-in for Windows' named events across processes: under Mono a named event is seen only in
// the process that made it. A process shares its manual-reset event of a name (Share), a program
// that Win32Start runs gets one of each shared name (JoinAll), and a thread keeps each process's
// event in step with the shared state that libquarevia_win32.so (win32.c) keeps in a file: a Set
// or Reset in one process reaches the others within a few milliseconds.

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace Win32Start
{
    /// <summary>
    /// Named manual-reset events shared by the processes that use them.
    /// </summary>
    public static class NamedEvents
    {
        private const int POLL_MILLISECONDS = 10;

        private static readonly List<SharedEvent> _events = new List<SharedEvent>();
        private static Thread _relay;

        private sealed class SharedEvent
        {
            public string Name;
            public int File;
            public EventWaitHandle Handle;
            public bool State;
        }

        [DllImport("libquarevia_win32.so")]
        private static extern int quarevia_win32_existing_events(byte[] buffer, int size);

        [DllImport("libquarevia_win32.so")]
        private static extern int quarevia_win32_event_open(byte[] name);

        [DllImport("libquarevia_win32.so")]
        private static extern int quarevia_win32_event_get(int file);

        [DllImport("libquarevia_win32.so")]
        private static extern void quarevia_win32_event_put(int file, int set);

        /// <summary>
        /// Shares this process's manual-reset event of that name (made here if there is none yet)
        /// with the other processes, as Windows does.
        /// </summary>
        public static void Share(string name)
        {
            EventWaitHandle handle;
            if (!EventWaitHandle.TryOpenExisting(name, out handle))
            {
                handle = new EventWaitHandle(false, EventResetMode.ManualReset, name);
            }
            add(name, handle, handle.WaitOne(0), true);
        }

        /// <summary>
        /// Gives this process an event of each name that another process shares, in its shared state.
        /// </summary>
        public static void JoinAll()
        {
            var buffer = new byte[65536];
            int length = quarevia_win32_existing_events(buffer, buffer.Length);
            foreach (string name in Encoding.UTF8.GetString(buffer, 0, length).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                add(name, null, false, false);
            }
        }

        private static void add(string name, EventWaitHandle handle, bool state, bool own)
        {
            lock (_events)
            {
                if (_events.Exists(e => e.Name == name))
                {
                    return;
                }

                int file = quarevia_win32_event_open(Encoding.UTF8.GetBytes(name + "\0"));
                if (file < 0)
                {
                    Console.Error.WriteLine("Win32Start: event '{0}' can't be shared.", name);
                    return;
                }

                if (own)
                {
                    quarevia_win32_event_put(file, state ? 1 : 0);
                }
                else
                {
                    state = quarevia_win32_event_get(file) != 0;
                    handle = new EventWaitHandle(state, EventResetMode.ManualReset, name);
                }
                _events.Add(new SharedEvent { Name = name, File = file, Handle = handle, State = state });

                if (_relay == null)
                {
                    _relay = new Thread(relay) { IsBackground = true, Name = "Win32Start.NamedEvents" };
                    _relay.Start();
                }
            }
        }

        /// <summary>
        /// A change of this process's event goes to the shared state; else a change of the shared
        /// state comes to this process's event.
        /// </summary>
        private static void relay()
        {
            while (true)
            {
                lock (_events)
                {
                    foreach (SharedEvent shared in _events)
                    {
                        bool localState = shared.Handle.WaitOne(0);
                        if (localState != shared.State)
                        {
                            quarevia_win32_event_put(shared.File, localState ? 1 : 0);
                            shared.State = localState;
                            continue;
                        }

                        bool state = quarevia_win32_event_get(shared.File) != 0;
                        if (state != shared.State)
                        {
                            if (state)
                            {
                                shared.Handle.Set();
                            }
                            else
                            {
                                shared.Handle.Reset();
                            }
                            shared.State = state;
                        }
                    }
                }
                Thread.Sleep(POLL_MILLISECONDS);
            }
        }
    }
}
