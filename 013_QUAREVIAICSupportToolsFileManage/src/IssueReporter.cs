/*
 * Sends an issue report as a LongOperation. It captures property values from the assigned
 * configuration into data elements, adds attachments to the data archive, schedules the archive
 * and an optional customer message for upload, stores all elements in one container, and then
 * monitors the file transfer. A property that fails to capture becomes an error element instead of
 * stopping the run. A failure to store the data surfaces as SendDataToCeCenterException, and any
 * other failure is wrapped in IssueReportException. Pause changes are copied to the transfer
 * monitor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.CustomerExperience.Common.Upload;
using QUAREVIA.CustomerExperience.Plugins.PCProperties;
using QUAREVIA.Framework.Core.Utility;
using static QUAREVIA.Framework.Core.Utility.Zipper;
using QUAREVIA.Framework.Domain.Data;
using ICSharpCode.SharpZipLib.Zip;


namespace QUAREVIA.ICSupportTools.FileManager
{
  /// <summary>
  ///   Class that reports issue.
  /// </summary>
  internal sealed class IssueReporter : LongOperation
  {
    #region Construction

    /// <summary>
    ///   Initializes a new instance of the <see cref="IssueReporter" /> class.
    /// </summary>
    /// <param name="worker">Background worker.</param>
    public IssueReporter(BackgroundWorker worker) : base(worker)
    {
      // Shares the worker, so transfer progress goes to the same bar and a cancel request is seen
      // by both.
      _filesTransferMonitor = new FilesTransferMonitor(worker);
    }

    #endregion

    #region Operations

    #region LongOperation Implementation

    /// <seealso cref="LongOperation.ExecuteInternal" />
    protected override void ExecuteInternal(object parameters, DoWorkEventArgs doWorkEventArgs)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(parameters, "parameters");
      QUAREVIAUtils.VerifyArgument(typeof (IssueReportParameters).IsAssignableFrom(parameters.GetType()),
                              "parameters must be of '{0}' type.", typeof (IssueReportParameters));

      var issueReportParameters = (IssueReportParameters)parameters;

      try
      {
        var dataElements = new List<DataElement>();

        // The 'as' cast yields null when the configuration is missing or of another type, and
        // property capture is then skipped.
        var pcPropertiesConfiguration =
          CEEnvironment.CenterActionHandler.GetAssignedOrDefaultAgentComponentConfiguration(
            CEEnvironment.CustomerData.AccountID,
            AgentComponentID.PCProperties) as PCPropertiesConfiguration;

        if (pcPropertiesConfiguration != null)
        {
          PCPropertiesImpl agent =
            (PCPropertiesImpl) ComponentRegister.GetAgentComponent(pcPropertiesConfiguration.PluginType);
          foreach (PCPropertyBase propertyBase in pcPropertiesConfiguration.GetCombinedPropertiesList())
          {
            string elementName = PluginConfigurationBase.GetDataElementName(agent, propertyBase.Name);

            try
            {
              // One element is added per value the property returns, all under the same element
              // name.
              dataElements.AddRange(
                propertyBase.GetValues(pcPropertiesConfiguration).Select(
                  propertyValue =>
                  BaseComponent.CreateDataElement(DataElementSourceKind.AgentPluginCaptureElement, pcPropertiesConfiguration.ID,
                                                  elementName, propertyValue)));
            }
            catch (Exception x)
            {
              // A throwing property yields a single error element holding its name and the
              // exception text, and the loop continues with the next property.
              var dataElementSource = new DataElementSource(pcPropertiesConfiguration.ID,
                                                            DataElementSourceKind.AgentPluginCaptureElement);
              var errorMessage = string.Format("Failed to capture value with element name {0}. {1}", elementName, x);
              dataElements.Add(BaseComponent.CreateErrorDataElement(dataElementSource, errorMessage));
            }
          }
        }

        var breakfastDataElements = new List<DataElement>();

        // Attachments are added before the archive is referenced for upload, so the uploaded file
        // already contains them.
        addAttachedFilesToArchive(issueReportParameters);
        // Both external elements use source ID 1.
        breakfastDataElements.Add(BaseComponent.CreateDataElement(DataElementSourceKind.ExternalComponent, 1, "Binary Data",
          new FileReference(issueReportParameters.DataFilePath)));

        if (!string.IsNullOrEmpty(issueReportParameters.CustomerMessage))
        {
          breakfastDataElements.Add(BaseComponent.CreateDataElement(DataElementSourceKind.ExternalComponent, 1, "Customer Message",
                                                                    issueReportParameters.CustomerMessage));
        }

        DataUploadSchedulingResult dataUploadSchedulingResult;

        using (var dataUploadManager = new DataUploadManager(CEEnvironment.FtsConfiguration))
        {
          // The scheduling result supplies both the elements stored below and the scheduling info
          // used to start the transfer.
          dataUploadSchedulingResult = dataUploadManager.ScheduleUpload(breakfastDataElements,
                                                                        FileActionOnFtsUpload.Copy, true);
        }

        // The property elements are stored together with the elements from the scheduling result,
        // not with the breakfastDataElements list itself.
        var allDataElements = new List<DataElement>();

        allDataElements.AddRange(dataElements);
        allDataElements.AddRange(dataUploadSchedulingResult.DataElements);

        var dataTransportContainer = new DataTransportContainer(CEEnvironment.CustomerData.AccountID,
                                                                allDataElements);

        try
        {
          // Storage failures get their own exception type so the outer handler can rethrow them
          // unchanged and callers can tell them apart.
          CEEnvironment.CenterActionHandler.StoreData(dataTransportContainer);
        }
        catch (Exception x)
        {
          throw new SendDataToCeCenterException("Failed to send data to CE Center.", x);
        }

        var schedulingInfo = new List<object>(dataUploadSchedulingResult.SchedulingInfo);

        // With no scheduling info nothing is transferred; more than one entry fails the Verify
        // check, and only the first entry is used.
        if (schedulingInfo.Count > 0)
        {
          QUAREVIAUtils.Verify(schedulingInfo.Count == 1, "FTS jobs scheduling info collection size is greater than 1.");

          // Upload speed is capped at 256 KB/s; the transmitter is disposed once monitoring
          // returns.
          using (BaseFileTransmitter fileTransmitter =
            DataUploadManager.CreateFileTransmitter(CEEnvironment.CustomerData.AccountID,
                                                    CEEnvironment.FtsConfiguration.UploadMode,
                                                    CEEnvironment.CenterActionHandler,
                                                    _maximumDataUploadSpeed))
          {
            var filesTransferParameters = new FilesTransferParameters(fileTransmitter, schedulingInfo[0]);

            _filesTransferMonitor.Execute(filesTransferParameters, doWorkEventArgs);
          }
        }
      }
      catch (SendDataToCeCenterException)
      {
        // Rethrown as-is so the handler below does not wrap it in IssueReportException.
        throw;
      }
      catch (Exception x)
      {
        throw new IssueReportException("Failed to report issue.", x);
      }
    }

    #endregion

    /// <seealso cref="LongOperation.IsPaused" />
    public override bool IsPaused
    {
      set
      {
        base.IsPaused = value;

        _filesTransferMonitor.IsPaused = value;
      }
    }

    /// <summary>
    /// Opens the existing data archive in place, adds each attached file under an "Attached Files"
    /// folder, and then writes a text entry listing which files were added and which were skipped,
    /// with the reason.
    /// </summary>
    private static void addAttachedFilesToArchive(IssueReportParameters issueReportParameters)
    {
      // With nothing to attach, the zip is not opened and no report entry is written.
      if (CollectionsUtil.IsEmpty(issueReportParameters.AttachedFiles))
        return;

      using (var zip = new ZipFile(issueReportParameters.DataFilePath))
      {
        Log.Debug("Adding attached files to the archive.");
        var reportContents = new StringBuilder();
        foreach (string file in issueReportParameters.AttachedFiles)
        {
          try
          {
            var sourceFile = new FileInfo(file);
            using (var source = new FileStreamDataSource(sourceFile))
            {
              // Each file gets its own update, so a failed file does not undo files already
              // committed.
              zip.BeginUpdate();
              // Only the file name is kept, so attachments with the same name from different
              // folders map to the same entry name.
              zip.Add(new StreamDataSource(source.GetDataSource().GetSource()), @"z:\Attached Files\" + sourceFile.Name);
              zip.CommitUpdate();
              Log.Debug("File '{0}' added to zip archive '{1}'.", file, issueReportParameters.DataFilePath);
              reportContents.AppendFormat("{0} : Added", file).AppendLine();
            }
          }
          catch (Exception x)
          {
            Log.Debug(x, "Failed to add file '{0}' to zip archive '{1}'.", file, issueReportParameters.DataFilePath);
            reportContents.AppendFormat("{0} : Skipped [{1}]", file, x.Message).AppendLine();
            // An update left open by the failure is aborted so the next file can begin a fresh
            // one.
            if (zip.IsUpdating)
              zip.AbortUpdate();
          }
        }

        // Written after all attachments, under REPORT_FILE_NAME.
        FileCompressor.AddReportToArchive(zip, reportContents, REPORT_FILE_NAME);
      }
    }

    #endregion

    #region Data Members

    public const string REPORT_FILE_NAME = "_AttachedFileList_.txt";
    private readonly FilesTransferMonitor _filesTransferMonitor;
    /// <summary>
    /// Shared upload cap for every transfer: 256 kilobytes per second.
    /// </summary>
    private static readonly DataTransferRate _maximumDataUploadSpeed = DataTransferRate.FromKilobytesPerSecond(256.0);

    #endregion
  }
}
