/*
 * Times an operation from construction to Dispose, logging start and finish at info level with the
 * elapsed milliseconds, for wrapping code in a using block.
 */
using System;
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.StudyEngine
{
	internal sealed class OperationProfiler : IDisposable
	{
		private readonly string _operationSignature;
		private readonly Stopwatch _durationStopwatch;

		public OperationProfiler(string operationSignature)
		{
			_operationSignature = operationSignature;

			_durationStopwatch = Stopwatch.StartNew();
			Log.Info("{0} : Start.", _operationSignature);
		}

		public void Dispose()
		{
			_durationStopwatch.Stop();

			Log.Info("{0} : Finish. The operation duration - {1} ms.", _operationSignature, _durationStopwatch.ElapsedMilliseconds);
		}
	} // end class
} // end namespace
