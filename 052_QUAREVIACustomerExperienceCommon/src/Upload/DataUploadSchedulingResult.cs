using System.Collections.Generic;

namespace QUAREVIA.CustomerExperience.Common.Upload
{
	/// <summary>
	/// What <see cref="DataUploadManager.ScheduleUpload"/> gives back: the data elements to store at
	/// the center (file references now name the files prepared for upload) and the upload jobs a
	/// file transmitter carries out, one object a job.
	/// </summary>
	public class DataUploadSchedulingResult
	{
		private readonly List<DataElement> _dataElements;
		private readonly List<object> _schedulingInfo;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataUploadSchedulingResult"/> class.
		/// </summary>
		public DataUploadSchedulingResult(List<DataElement> dataElements, List<object> schedulingInfo)
		{
			_dataElements = dataElements;
			_schedulingInfo = schedulingInfo;
		}

		/// <summary>
		/// Gets the data elements to store at the center.
		/// </summary>
		public List<DataElement> DataElements
		{
			get { return _dataElements; }
		}

		/// <summary>
		/// Gets the upload jobs; empty when no element refers to a file.
		/// </summary>
		public IEnumerable<object> SchedulingInfo
		{
			get { return _schedulingInfo; }
		}
	}
}
