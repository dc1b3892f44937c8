/*
 * Provides the column manager's tests with in-memory host pieces: a monitor window that also
 * serves as its own active tab and enablement provider, an object factory that yields only an
 * application object, and a message sender that drops what it is sent. Columns added through the
 * window collect in one list and raise ColumnsChanged, and CanAddColumn refuses a type already in
 * that list. The other factory members throw NotSupportedException, so a component that reaches
 * for them fails at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutomationLib;
using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;

namespace ColumnManager.Tests
{
    /// <summary>
    /// A monitor window as the column manager sees it (what 060's ColumnManagerContextHolder and its
    /// tab's column storage hand over): its name, its active tab's columns, and the columns added to it.
    /// </summary>
    internal sealed class MonitorWindow : IColumnWindow, IEditableColumnStorage, IColumnEnablementProvider
    {
        /// <summary>
        /// Backs both Columns and CanAddColumn; it keeps insertion order and has no removal path,
        /// so a window's columns only grow.
        /// </summary>
        private readonly List<ColumnData> _columns = new List<ColumnData>();

        public MonitorWindow(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Of the four events, only ColumnsChanged is raised by this class.
        /// </summary>
        public event EventHandler<EventArgs> ActiveTabChanged;
        public event EventHandler<EventArgs> NameChanged;
        public event EventHandler<EventArgs> ColumnsChanged;
        public event EventHandler<EventArgs> EnablementChanged;

        public string Name { get; private set; }
        /// <summary>
        /// The window is its single tab, so columns added through ActiveTab land in the same
        /// _columns list.
        /// </summary>
        public IEditableColumnStorage ActiveTab { get { return this; } }
        public IColumnEnablementProvider EnablementProvider { get { return this; } }
        public IEnumerable<ColumnData> Columns { get { return _columns; } }
        /// <summary>
        /// Together with IsEnabled, this makes every column type count as enabled from the start.
        /// </summary>
        public bool IsEnablementReady { get { return true; } }

        public void AddColumns(IEnumerable<ColumnData> columns)
        {
            // Duplicates are not checked here; callers are expected to consult CanAddColumn first.
            // A null sequence makes AddRange throw before the event fires.
            _columns.AddRange(columns);
            // Fires once per call, even when the sequence was empty.
            ColumnsChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool CanAddColumn(ColumnTypeId columnTypeId)
        {
            // Compares by TypeId.Equals. With columns of types A and B, B gives false and C gives
            // true; an empty window accepts any type.
            return _columns.All(c => !c.TypeId.Equals(columnTypeId));
        }

        public bool IsEnabled(ColumnTypeId typeId)
        {
            return true;
        }
    }

    /// <summary>The host's object factory (the host hands it to the components): its application object only.</summary>
    internal sealed class HostObjects : IAoObjectsFactory
    {
        /// <summary>
        /// Each call builds a new application object.
        /// </summary>
        public ICQGApplication GetQuareviaApplication() { return new QUAREVIAApplicationClass(); }
        public IQUAREVIAAlertManager GetQuareviaAlertManager() { throw new NotSupportedException(); }
        public ICQGStudyDefinitionManager GetQuareviaStudyDefenitionManager() { throw new NotSupportedException(); }
        public ICQGSymbolSessionAssociationManager GetSymbolSessionAssociationManager() { throw new NotSupportedException(); }
        public ICQGStudyManager CreateQuareviaStudyManager() { throw new NotSupportedException(); }
        public ICQGStudy CreateQuareviaStudy(Guid studyTypeId) { throw new NotSupportedException(); }
        public ICQGBarBuildSpec CreateQuareviaBarBuildSpec() { throw new NotSupportedException(); }
        public ICQGSubscriptionManager CreateQuareviaSubscriptionManager() { throw new NotSupportedException(); }
        public ICQGAddStudyDialog CreateQuareviaAddStudyDialog() { throw new NotSupportedException(); }
        public ICQGRemoveStudyDialog CreateQuareviaRemoveStudyDialog() { throw new NotSupportedException(); }
        public IQUAREVIAModifyStudyDialog CreateQuareviaModifyStudyDialog() { throw new NotSupportedException(); }
        public IQUAREVIAChartModifyDialog CreateQuareviaChartModifyDialog() { throw new NotSupportedException(); }
        public IQUAREVIAConditionDialog CreateQuareviaConditionDialog() { throw new NotSupportedException(); }
        public IQUAREVIAFormulaDialog CreateQuareviaFormulaDialog() { throw new NotSupportedException(); }
        public ICQGMarkItShapePicker CreateQuareviaMarkItShapePicker() { throw new NotSupportedException(); }
        public ICQGMarkItShapeDrawer CreateQuareviaMarkItShapeDrawer() { throw new NotSupportedException(); }
    }

    /// <summary>The host's system-message sender: keeps nothing.</summary>
    internal sealed class SilentMessageSender : ISystemMessageSender
    {
        public void Send(string message, params object[] parameters)
        {
        }
    }
}
