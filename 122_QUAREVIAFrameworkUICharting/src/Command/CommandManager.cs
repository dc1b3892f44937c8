/*
 * Keeps one shared registry that maps string tags to delegates and runs the delegate stored under
 * a tag on request. The single instance is created lazily the first time Instance is read.
 * RegisterCommand keeps the first delegate stored for a tag. Execute does nothing for a tag that
 * has no delegate; otherwise it either invokes the delegate directly or hands it to an
 * ISynchronizeInvoke target.
 */
using QUAREVIA.Framework.Core.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace QUAREVIA.Framework.UI.Charting.Command
{
    public sealed class CommandManager
    {
        private static object _syncRoot = new object();

        private static CommandManager _instance;
        private readonly Dictionary<string, Delegate> _commands;

        public static CommandManager Instance
        {
            get
            {
                // The lock makes threads that read Instance for the first time at once all get the
                // same object, since only one of them can see a null _instance and create it.
                lock (_syncRoot)
                {
                    if (_instance == null)
                        _instance = new CommandManager();
                }
                return _instance;
            }
        }

        internal Dictionary<string, Delegate> Commands
        {
            get { return _commands; }
        }

        private CommandManager()
        {
            _commands = new Dictionary<string, Delegate>();
        }

        public bool CommandExists(string tag)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(tag, "tag");

            return _commands.ContainsKey(tag);
        }

        public void RegisterCommand(string tag, Delegate action)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(tag, "tag");
            QUAREVIAUtils.VerifyArgumentNotNull(action, "action");
            Delegate deleg;
            // If the tag is already registered, the first delegate stays and the new action is
            // dropped without an error, so replacing a command means calling UnregisterCommand
            // first.
            if (!_commands.TryGetValue(tag, out deleg))
                _commands.Add(tag, action);           
        }

        public void UnregisterCommand(string tag)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(tag, "tag");

            _commands.Remove(tag);
        }

        public void UnregisterAllCommands()
        {
            _commands.Clear();
        }

        /// <summary>
        /// Same as the overload below with a null syncInvoke, so the delegate goes through
        /// EventsHelper.SafeInvoke.
        /// </summary>
        public void Execute(string tag, params object[] args)
        {
            Execute(null, tag, args);
        }

        /// <summary>
        /// A tag with no command is ignored silently. With syncInvoke null, the delegate and args
        /// go to EventsHelper.SafeInvoke; otherwise they go to EventsHelper.MarshallToThread
        /// together with syncInvoke.
        /// </summary>
        public void Execute(ISynchronizeInvoke syncInvoke, string tag, params object[] args)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(tag, "tag");
            QUAREVIAUtils.VerifyArgumentNotNull(args, "args");

            Delegate deleg;
            if (_commands.TryGetValue(tag, out deleg))
            {
                if (syncInvoke == null)
                    EventsHelper.SafeInvoke(deleg, args);
                else
                    EventsHelper.MarshallToThread(syncInvoke, deleg, args);
            }
        }
    }
}
