using System;

namespace QUAREVIA.Framework.UI.Controls.HelpersContract
{
    /// <summary>
    /// Model driven by an Agneta (expand/collapse-all) button: a set of collapsible groups that
    /// can be expanded or collapsed together, and whose individual ("mixed") state can be
    /// remembered before an expand-all and restored afterwards.
    /// </summary>
    public interface IAgnetaModel
    {
        /// <summary>Expands all groups.</summary>
        void ExpandAll();

        /// <summary>Collapses all groups.</summary>
        void CollapseAll();

        /// <summary>Remembers the collapsed state of every group.</summary>
        void StoreMixedState();

        /// <summary>Restores the state remembered by the last <see cref="StoreMixedState"/>.</summary>
        void RestoreMixedState();

        /// <summary>Raised when a group changes state, so the groups may no longer all agree.</summary>
        event EventHandler StateMixed;
    }
}
