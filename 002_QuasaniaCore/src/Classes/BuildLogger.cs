/*
 * Collects MSBuild events into an in-memory list of text lines, exposed as Source. Initialize
 * subscribes the handlers and must run before any events arrive. Project start and finish events
 * raise and lower a depth counter, so each line is indented one space per open project. Errors get
 * a "file(line,column): " prefix, and messages are kept only when their importance suits the
 * logger's verbosity. Warning and task-start events are subscribed but add no lines.
 */
using System;
using System.Collections.Generic;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;

namespace Quasania.Core.Classes
{
    public class BuildLogger : Logger
    {
        private List<string> _source;

        /// <summary>
        /// Counts projects started but not yet finished; WriteLine prefixes one space per level.
        /// </summary>
        private int _indent;

        public override void Initialize(IEventSource eventSource)
        {
            // Source points at a new empty list on each Initialize, so every build starts with no
            // lines.
            Source = new List<string>();
            eventSource.ProjectStarted += OnProjectStarted;
            eventSource.TaskStarted += OnTaskStarted;
            eventSource.MessageRaised += OnMessageRaised;
            eventSource.WarningRaised += OnWarningRaised;
            eventSource.ErrorRaised += OnErrorRaised;
            eventSource.ProjectFinished += OnProjectFinished;
        }

        public List<string> Source
        {
            get
            {
                return _source;
            }
            private set
            {
                _source = value;
            }
        }

        private void OnErrorRaised(object sender, BuildErrorEventArgs e)
        {
            string line = string.Format("{0}({1},{2}): ", e.File, e.LineNumber, e.ColumnNumber);
            WriteLineWithSenderName(line, e);
        }

        private void OnWarningRaised(object sender, BuildWarningEventArgs e)
        {
        }

        private void OnMessageRaised(object sender, BuildMessageEventArgs e)
        {
            // High messages pass at Minimal verbosity or above, Normal at Normal or above, and Low
            // only at Detailed or above. At Minimal, only High messages reach Source.
            if ((e.Importance == MessageImportance.High && IsVerbosityAtLeast(LoggerVerbosity.Minimal)) | ((e.Importance == MessageImportance.Normal) && IsVerbosityAtLeast(LoggerVerbosity.Normal)) | ((e.Importance == MessageImportance.Low) && IsVerbosityAtLeast(LoggerVerbosity.Detailed)))
            {
                WriteLineWithSenderName(string.Empty, e);
            }
        }

        private void OnTaskStarted(object sender, TaskStartedEventArgs e)
        {
        }

        private void OnProjectStarted(object sender, ProjectStartedEventArgs e)
        {
            // The start line is written before the increment, so the project line sits at the
            // parent's depth. OnProjectFinished decrements first, so its line sits at that same
            // depth.
            WriteLine(string.Empty, e);
            _indent++;
        }

        private void OnProjectFinished(object sender, ProjectFinishedEventArgs e)
        {
            _indent--;
            WriteLine(string.Empty, e);
        }

        private void WriteLineWithSenderName(string line, BuildEventArgs e)
        {
            // Events sent by MSBuild itself, in any casing, get no prefix; any other sender's
            // lines start with "SenderName: ".
            if (string.Compare(e.SenderName, "MSBuild", StringComparison.OrdinalIgnoreCase) == 0)
            {
                WriteLine(line, e);
            }
            else
            {
                WriteLine(e.SenderName + ": " + line, e);
            }
        }

        private void WriteLine(string line, BuildEventArgs e)
        {
            string indent = "";
            // At depth 2 the line starts with two spaces. A depth of zero or below adds no indent.
            for (int i = _indent; i > 0; i--)
            {
                indent += " ";
            }
            Source.Add(indent + line + e.Message);
        }
    }
}
