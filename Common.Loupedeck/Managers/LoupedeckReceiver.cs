using System;
using System.Windows;
using Common.Loupedeck.DataModels;
using Common.Loupedeck.Enums;
using Newtonsoft.Json;

namespace Common.Loupedeck.Managers
{
    /// <summary>
    /// Receives the console's messages and hands them to the adjustment and command handlers on
    /// the UI thread.
    /// </summary>
    public class LoupedeckReceiver
    {
        private const string RESET_PREFIX = "Reset";
        private static readonly Object syncRoot = new Object();
        private static LoupedeckReceiver _instance;
        private LoupedeckDevice _device;

        public static LoupedeckReceiver Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new LoupedeckReceiver();
                        }
                    }
                }

                return _instance;
            }
        }

        private LoupedeckReceiver()
        {
        }

        /// <summary>
        /// Connects to the console and starts listening; returns whether a console was found.
        /// </summary>
        public bool Start()
        {
            if (_device == null)
            {
                // The adjustment handler follows the open documents from here on, so it is
                // created before any message arrives.
                var adjustmentsHandler = AdjustmentsHandler.Instance;

                _device = new LoupedeckDevice();
                _device.MessageReceived += OnMessageReceived;
            }

            return _device.IsConnected || _device.Connect();
        }

        private void OnMessageReceived(string message)
        {
            LoupedeckRecievedData data;
            try
            {
                data = JsonConvert.DeserializeObject<LoupedeckRecievedData>(message);
            }
            catch (JsonException)
            {
                return;
            }

            if (data == null || !data.IsValid)
                return;

            // Messages come on the connection's thread; the document and the panels are changed on
            // the UI thread.
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null)
                return;

            dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => Handle(data)));
        }

        private void Handle(LoupedeckRecievedData data)
        {
            switch (data.Type)
            {
                case LoupedeckCommandType.Adjustments:
                    AdjustmentsHandler.Instance.ProccessAdjustment(data);
                    break;
                case LoupedeckCommandType.Command:
                    HandleCommand(data);
                    break;
            }
        }

        private void HandleCommand(LoupedeckRecievedData data)
        {
            LoupedeckCommands command;
            Enum.TryParse(data.Name, out command);

            switch (command)
            {
                case LoupedeckCommands.ModeHue:
                    CommandsHandler.Instance.HSLSetHueVisible();
                    break;
                case LoupedeckCommands.ModeSaturation:
                    CommandsHandler.Instance.HSLSetSaturationVisible();
                    break;
                case LoupedeckCommands.ModeLuminance:
                    CommandsHandler.Instance.HSLSetLuminanceVisible();
                    break;
                default:
                    // "ResetExposure" and the like put a parameter back to its default.
                    if (data.Name.StartsWith(RESET_PREFIX))
                    {
                        AdjustmentsHandler.Instance.ResetEffect(data);
                    }
                    break;
            }
        }
    }
}
