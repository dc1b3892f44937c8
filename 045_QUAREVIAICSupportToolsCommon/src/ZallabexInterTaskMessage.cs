namespace QUAREVIA.ICSupportTools.Common
{
    /// <summary>
    /// Describes possible inter-task message types to be sent to ZALLABEX.
    /// </summary>
    /// <remarks>
    /// Keeps value match with 'cqgpcint.hpp'.
    /// </remarks>
    public enum ZallabexInterTaskMessage
    {
        /// <summary>
        /// Request the target application to terminate cleanly.
        /// </summary>
        CQGPC_IT_TERMINATE = 0x1111,

        /// <summary>
        /// Request the target application to display a message to the user.
        /// Generally used in conjunction with CQGPC_IT_TERMINATE to log user out.
        /// </summary>
        CQGPC_IT_URGENT_MSG = 0x112F,

        /// <summary>
        /// Send a system log message to a QUAREVIA log message. Used when an application
        /// that uses the QUAREVIA Log Server library generates a log message and wants the
        /// application that is running the Log Client (QUAREVIA) to format and distribute
        /// the message.
        /// The receiving task is expected to free the message.
        /// </summary>
        CQGPC_IT_SYSTEM_LOG = 0x1134,

        /// <summary>
        /// Sent by the manage program when it wants to perform certain type of
        /// "secure" Restore operation such as Active Orders Restore
        /// The specified task should respond by CQGPC_IT_READY_TO_RESTORE
        /// </summary>
        CQGPC_IT_PREPARE_TO_RESTORE = 0x1193,

        /// <summary>
        /// Sent to Manage program in response to CQGPC_IT_PREPARE_TO_RESTORE
        /// </summary>
        CQGPC_IT_READY_TO_RESTORE = 0x1194,

        /// <summary>
        /// Message for Manage program sent in the end restore operation
        /// </summary>
        CQGPC_IT_RESTORE_ENDED = 0x1195,
		
		/// <summary>
        /// Message for CQGUC. It is used to create file dump and send it to QUAREVIA
        /// dump server
        /// </summary>
        CQGPC_IT_LAUNCH_FILE_DUMP = 0x11A2,

        /// <summary>
        /// Instructs ZALLABEX to dump system status
        /// </summary>
        CQGPC_IT_DUMP_SYSTEM_STATUS = 0x11F3,

        /// <summary>
        /// Instructs ZALLABEX that dump system status completes
        /// </summary>
        CQGPC_IT_DUMP_SYSTEM_STATUS_COMPLETE = 0x11F4,

        /// <summary>
        /// Instructs ZALLABEX to launch Import PAC Wizard
        /// </summary>
        CQGPC_IT_START_IMPORT_PAC_WIZARD = 0x11F5,

        /// <summary>
        /// Instructs ZALLABEX to import PACs from queue directory
        /// </summary>
        CQGPC_IT_IMPORT_PACS_FROM_QUEUE_DIR = 0x11F8,

        /// <summary>
        /// Asks the support process (cqgsp) to start the file manager's export/import module with
        /// the command line in the data; sent by the export/import manager (085
        /// ExportImportManager.startFileManager). The header that numbers the messages is not
        /// here: the value is the next free one after the PAC import messages.
        /// </summary>
        StartExportImportModule = 0x11F9,

        /// <summary>
        /// Tells ZALLABEX that the PAC updater replaced PAC files with newer ones; broadcast by
        /// the PAC updater (007 PacUpdater) after an update. The value, like the one above, is
        /// the next free one.
        /// </summary>
        PacWasUpdated = 0x11FA,

        /// <summary>
        /// Message for ZALLABEXHelper. It is used to create new QUAREVIA Live Chat session.
        /// </summary>
        CQGPC_IT_IM_LIVE_CHAT = 0x11DB
    }
}
