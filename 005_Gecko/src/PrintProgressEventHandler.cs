/*
 * Declares the handler type for the listener's ProgressCompleted event, passing a sender and plain
 * EventArgs.
 */
using System;

namespace Gecko
{
    public delegate void PrintProgressEventHandler(object sender, EventArgs e);

}
