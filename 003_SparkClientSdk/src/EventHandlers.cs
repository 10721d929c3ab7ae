using System;


namespace Spark.Client.Sdk
{
    /// <summary>
    /// ModuleEventHandler.
    /// </summary>
    public delegate void ModuleEventHandler(
        Object       sender,
        ModuleEventArgs    e);


    /// <summary>
    /// NodeEventHandler.
    /// </summary>
    public delegate void NodeEventHandler(
        Object       sender,
        NodeEventArgs    e); 

    /// <summary>
    /// PrivilegeEventHandler.
    /// </summary>
    public delegate void PrivilegeChangedEventHandler(
        Object                      sender,
        PrivilegeChangedEventArgs   e);

    /// <summary>
    /// FirmwareUpgradeProgressEventHandler
    /// </summary>
    public delegate void OnFirmwareUpgradeProgressEventHandler(Object sender, FirmwareUpgradeProgressArgs args);

    /// <summary>
    /// OnAlarmStatusChangedEventHandler
    /// </summary>
    public delegate void OnAlarmStatusChangedEventHandler(Object          sender,
                                                          AlarmStatusChangedArgs args);

    /// <summary>
    /// PtzSyncCommandResultEventHandler
    /// </summary>
    public delegate void PtzSyncCommandResultEventHandler(Object sender, PtzSyncCommandResultArgs e);
}
