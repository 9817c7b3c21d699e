// Stands in for the connection to the Loupedeck editing console, a device that cannot be had in
// this build. Nothing is attached: Connect finds no console and no message ever arrives.
using System;

namespace Common.Loupedeck.Managers
{
    /// <summary>
    /// Connection to the console; raises MessageReceived with each JSON message it sends.
    /// </summary>
    internal class LoupedeckDevice
    {
#pragma warning disable CS0067 // no console is attached, so no message is ever raised
        public event Action<string> MessageReceived;
#pragma warning restore CS0067

        public bool IsConnected { get; private set; }

        /// <summary>
        /// Looks for an attached console; there is none.
        /// </summary>
        public bool Connect()
        {
            IsConnected = false;
            return IsConnected;
        }
    }
}
