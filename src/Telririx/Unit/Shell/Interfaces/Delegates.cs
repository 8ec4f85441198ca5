/*
 * Declares the handler signatures for device status and errors, cash in and out, coin and
 * dispenser status, controllers, the game server and core events.
 */
using System;
using Telririx.Unit.Library;

namespace Telririx.Unit.Shell.Interfaces
{
    #region Delegates

    /// <summary>
    /// Passes only the sender, so a handler must read the new status from the sender itself.
    /// </summary>
    public delegate void DeviceStatusChangedHandler(object sender);
    public delegate void DeviceErrorHandler(object sender, string description);
    public delegate void ExceptionHandler(object sender, Exception ex);
    public delegate void ContentItemStatusChangedEventHandler(object sender);
    public delegate void CoreEventHandler(object sender, CoreEvent coreEvent);
    public delegate void CashInHandler(object sender, CashInEventArgs args);
    public delegate void CoinAcceptorStatusHandler(object sender, CoinAcceptorStatusChangedArgs args);
    public delegate void DispenserStatusHandler(object sender, DispenserStatusChangedArgs args);
    public delegate void CashOutHandler(object sender, CashOutEventArgs args);
    public delegate void CoinRejectedHandler(object sender);
    public delegate void CoinDispenserStatusHandler(object sender, CoinDispenserStatusChangedArgs args);
    public delegate void ControllerErrorHandler(object sender, string description);
    /// <summary>
    /// Carries both a text description and the exception, unlike ExceptionHandler, which has only
    /// the exception.
    /// </summary>
    public delegate void ControllerExceptionHandler(object sender, string description, Exception ex);
    public delegate void ControllerEndedHandler(object sender, ModeSetting mode);
    public delegate void GameServerErrorHandler(object sender, string msg);
    /// <summary>
    /// The only signature here with no sender: a handler gets just the processed message.
    /// </summary>
    public delegate void GameMessageProcessedHandler(GameMessage gameMessage);

    #endregion
}
