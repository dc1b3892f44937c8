using System;

namespace QUAREVIA.Framework.UI.Controls.InformationBar
{
    /// <summary>
    /// How <see cref="InformationBar.ShowMessage(string, InformationBarShowOptions)"/> treats a message.
    /// </summary>
    [Flags]
    public enum InformationBarShowOptions
    {
        /// <summary>Plain text; queued behind the shown message when queueing is on.</summary>
        None = 0,

        /// <summary>
        /// The text carries links written as <c>&lt;a href="name"&gt;text&lt;/a&gt;</c> (or
        /// <c>&lt;link=name&gt;text&lt;/link&gt;</c>); they become clickable, and the link
        /// name is passed to <see cref="InformationBar.LinkClicked"/> as <c>e.Link.Name</c>.
        /// </summary>
        ParseLinks = 1,

        /// <summary>The message is replaced by the next message instead of being queued before it.</summary>
        CanCloseByNextMessage = 2,
    }
}
