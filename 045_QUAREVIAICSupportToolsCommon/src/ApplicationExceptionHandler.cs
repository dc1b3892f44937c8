using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.ICSupportTools.Common
{
	/// <summary>
	/// Provides methods for handling exceptions thrown in ZALLABEX application.
	/// </summary>
	public static class ApplicationExceptionHandler
	{
		
		/// <summary>
		/// Adds as handler to a <see cref="ThreadExceptionEventHandler"/> delegate.
		/// </summary>
		/// <param name="sender">Application object.</param>
		/// <param name="e">Thrown exception.</param>
		/// <remarks>
		/// Implements <see cref="ThreadExceptionEventHandler"/> delegate.
		/// </remarks>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "This is a default exception handler. " +
		                 "It should catch all possible exceptions and shutdown the application without a crash in case of any one of those being thrown.")]
		public static void OnThreadException(object sender, ThreadExceptionEventArgs e)
		{
			// The first attempt shows the full error, then exits. Any failure there drops to a
			// fixed message that needs no exception data, and the finally block still exits the
			// application.
			try
			{
				ShowErrorMessage(e.Exception);
				Application.Exit();
			}
			catch
			{
				try
				{
					// This uses resource strings only, so a broken exception object cannot make
					// this second attempt fail in the same way.
					MessageBox.Show(Properties.Resources.FatalErrorMessage, 
						Properties.Resources.FatalErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				finally
				{
					// This sits in finally so the application exits even when the fallback message
					// box itself throws.
					Application.Exit();
				}
			}
		}

		/// <summary>
		/// Logs an unhandled exception in the QUAREVIA Log.
		/// </summary>
		/// <param name="sender">An object that contains the event data.</param>
		/// <param name="e">Thrown exception.</param>
		/// <remarks>
		/// Implements <see cref="UnhandledExceptionEventHandler"/> delegate.
		/// </remarks>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
			Justification = "If an exception cannot be logged, then there is little to nothing that can be done further")]
		public static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			// This can run while the process is going down, so nothing is allowed to escape from
			// here.
			try
			{
				Log.Error("Unhandled exception: {0}", e.ExceptionObject);
			}
			catch
			{
				// We simply swallow the exception since it cannot be handled anyway
			}
		}

		/// <summary>
		/// Displays a message with a stack trace of a specified exception.
		/// </summary>
		/// <param name="ex">Tracable exception.</param>
		/// <exception cref="ArgumentNullException">If 'ex' parameter is null.</exception>
		[SuppressMessage("Microsoft.Globalization", "CA1303", Justification = "Data is hard-coded")]
		public static void ShowErrorMessage(Exception ex)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(ex, "ex");

			// The format receives three arguments in this order: a newline, the message, then the
			// stack trace. A resource format that changes the placeholder order must keep this
			// order in mind.
			MessageBox.Show(string.Format(CultureInfo.CurrentCulture, 
				Properties.Resources.ApplicationErrorMessageFormat, Environment.NewLine, ex.Message, ex.StackTrace),
				Properties.Resources.ApplicationErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
