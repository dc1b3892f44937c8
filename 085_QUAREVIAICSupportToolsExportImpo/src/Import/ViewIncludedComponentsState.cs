using System;
using System.Collections.Generic;
using System.Diagnostics;
using QUAREVIA.ICSupportTools.Controls.Wizard;

namespace QUAREVIA.ICSupportTools.ExportImport.Import
{
	/// <summary>
	/// Shows the components the package holds; Continue goes on to the components it depends on.
	/// </summary>
	internal class ViewIncludedComponentsState : SpecifyPacFileState
	{
		private readonly IList<ImportComponentDataItem> _components;

		/// <summary>
		/// Reads the package's components when the state is entered and hands them to the page.
		/// </summary>
		public ViewIncludedComponentsState(SpecifyPacFileState previousState)
			: base(previousState)
		{
			_components = Manager.DataSource.GetImportPacComponents(PacGeneralInfo.FilePath);
			((ViewIncludedComponentsPageControl)GetCurrentPageControl()).SetComponents(_components);
		}

		/// <summary>
		/// Constructor for later states; they keep the components read here.
		/// </summary>
		protected ViewIncludedComponentsState(ViewIncludedComponentsState previousState)
			: base(previousState)
		{
			_components = previousState.Components;
		}

		/// <summary>
		/// Gets the components of the package.
		/// </summary>
		public IList<ImportComponentDataItem> Components
		{
			[DebuggerStepThrough]
			get { return _components; }
		}

		protected override Type PageControlType
		{
			[DebuggerStepThrough]
			get { return typeof(ViewIncludedComponentsPageControl); }
		}

		protected override WizardState GetNextStateInternal()
		{
			return new ViewDependentComponentsState(this);
		}
	}
}
