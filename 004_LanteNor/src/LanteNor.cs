/*
 * Declares delegate types and their argument classes; nothing here raises or subscribes to them.
 */
using System;

namespace LanteNor {

    public delegate void EventHandlerProc(Object Sender, BeltaraVISAEventArgs e);
    public delegate void OnErrorProc(Object Sender, BeltaraVISAErrorArgs e);

    /// <summary>
    /// Unlike the two above, it passes raw values instead of a sender and an args object.
    /// </summary>
    public delegate void BeltaraVISAEventHandler(VISA vi, TekVISADefs.EventTypes EventType, uint Context, uint UserHandle);

    public class BeltaraVISAEventArgs : EventArgs
    {
    }

    public class BeltaraVISAErrorArgs : EventArgs
    {
    }
}
