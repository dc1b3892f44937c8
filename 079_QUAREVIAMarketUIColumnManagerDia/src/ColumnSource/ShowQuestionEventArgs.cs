using System.ComponentModel;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.UI.ColumnManagerDialogContract.ColumnSource
{
    /// <summary>
    /// Provides arguments for the ShowQuestion request <seealso cref="IColumnSourceManager.ShowQuestionRequested"/> event.
    /// </summary>
    public sealed class ShowQuestionEventArgs : CancelEventArgs
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowQuestionEventArgs"/> class.
        /// </summary>
        /// <param name="title">The title text to use in the Question user dialog.</param>
        /// <param name="questionText">The question text.</param>
        public ShowQuestionEventArgs(string title, string questionText)
        {
            // Both texts are validated here, so every raised question carries a non-empty title
            // and message. The question text is checked first, so when both arguments are invalid
            // the reported parameter is questionText.
            QuestionText = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(questionText, nameof(questionText));
            // Title is validated in the same way as the question text and cannot be null or empty.
            Title = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(title, nameof(title));
        }

        #endregion

        #region Interface

        /// <summary>
        /// Gets the title for the user dialog.
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// Gets the question text in the user dialog.
        /// </summary>
        public string QuestionText { get; private set; }

        #endregion
    }
}
