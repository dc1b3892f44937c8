/*
 * Handles COM study manager state around removed studies. RemoveSubtreeOfRemovedCustomStudies
 * removes all studies of a given type, with their derived studies, from the COM manager and
 * returns their tags. ReleaseRemovedStudyTreeLeaves detaches hidden leaf studies and drops them
 * from a tree dictionary. ShallStudyPresentInStudyManager decides whether a COM study should still
 * be kept. COM removals go through the StudyManager passed to the constructor.
 */
using System;
using System.Collections.Generic;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.StudyEngine
{
	internal sealed class NativeStudyManagerBehaviorTweaker {

		// Data
		private readonly	StudyManager	_studyManager;

		// Construction
		public NativeStudyManagerBehaviorTweaker( StudyManager studyManager ) {
			_studyManager	= studyManager;
		}

		public IList< object > RemoveSubtreeOfRemovedCustomStudies( Guid studyTypeId, IDictionary< long, Study > studiesFromTree ) {
			IList< Study >	customStudiesToRemove	= new List< Study >();
			IList< object >	removedStudiesTags;
			foreach ( Study study in studiesFromTree.Values ) {
				if ( study.TypeId == studyTypeId ) {
					// Attached studies of the type are updated while they are collected, before
					// any removal starts.
					if ( Convert.ToBoolean( study.HostedQuareviaStudy.IsAttached ) ) {
						study.HostedQuareviaStudy.Update();
					}
					customStudiesToRemove.Add( study );
				}
			}
			removedStudiesTags	= new List< object >();
			foreach ( Study customStudy in customStudiesToRemove ) {
				// Derived studies that are themselves in the removal list are skipped during
				// recursion and handled by their own pass of this loop.
				removeStudySubtree( customStudy, removedStudiesTags, customStudiesToRemove );
			}
			return removedStudiesTags;
		}

		public void ReleaseRemovedStudyTreeLeaves( IDictionary< long, Study > studiesFromTree ) {
			var	releasedStudiesIds	= new List< long >();
			// Repeats passes until one releases nothing. Study ids are collected during a pass and
			// removed from the dictionary afterwards, because the dictionary cannot change while
			// its values are enumerated.
			do {
				releasedStudiesIds.Clear();
				foreach ( Study study in studiesFromTree.Values ) {
					if ( study.DerivedStudies.Count == 0 && study.IsHidden ) {
						Log.Warn( "[StudyTreeBuilder.releaseRemovedStudyTreeLeaves] : Study {0} with underlying study {1} was deleted, has no derived studies, but still presents in AO study manager.",
								  study.Name,
								  study.UnderlyingStudy != null ? study.UnderlyingStudy.Name : "null" );
						// The COM InstanceID is later used as the dictionary key for removal.
						releasedStudiesIds.Add( study.HostedQuareviaStudy.InstanceID );
						study.ResetUnderlyingStudy();
						study.DetachFromStudyManager();
					}
				}
				foreach ( long studyId in releasedStudiesIds ) {
					studiesFromTree.Remove( studyId );
				}
			} while ( releasedStudiesIds.Count != 0 );
		}

		/// <summary>
		/// Checks in order: a detached study, or one with a missing definition in its base chain,
		/// gives false. A study that is neither hidden nor deleted gives true. A hidden or deleted
		/// study is kept only if some study in the manager has it as base study and itself passes
		/// this check; for example, a hidden study with an attached, visible, non-deleted derived
		/// study gives true.
		/// </summary>
		public bool ShallStudyPresentInStudyManager( ICQGStudy quareviaStudyToCheck, ICQGStudyManager quareviaStudyManager ) {
			if ( !Convert.ToBoolean( quareviaStudyToCheck.IsAttached ) ) {
				return false;
			}
			if ( wasStudyDefinitionRemoved( quareviaStudyToCheck ) ) {
				return false;
			}
			if ( !( Convert.ToBoolean( quareviaStudyToCheck.GetStudyDefinition().Hidden ) ||
					Convert.ToBoolean( quareviaStudyToCheck.Deleted ) ) ) {
				return true;
			}
			var	quareviaStudies	= (ICQGCollection)quareviaStudyManager.Studies;
			for ( int studiesCount = quareviaStudies.Count, studyIndex = 0; studyIndex < studiesCount; ++studyIndex ) {
				var	quareviaStudy		= (ICQGStudy)quareviaStudies[ studyIndex ];
				var	quareviaBaseStudy	= quareviaStudy.GetBaseStudy();
				if ( quareviaBaseStudy != null &&
					 quareviaBaseStudy.InstanceID == quareviaStudyToCheck.InstanceID &&
					 ShallStudyPresentInStudyManager( quareviaStudy, quareviaStudyManager ) ) {
					return true;
				}
			}
			return false;
		}

		// Implementation

		private static bool wasStudyDefinitionRemoved( ICQGStudy quareviaStudyToCheck ) {
			// Walks from the study up through GetBaseStudy until null. A COMException from
			// GetStudyDefinition at any level counts as a removed definition.
			for ( ICQGStudy quareviaStudy = quareviaStudyToCheck; quareviaStudy != null; quareviaStudy = quareviaStudy.GetBaseStudy() ) {
				try {
					quareviaStudy.GetStudyDefinition();
				}
				catch ( System.Runtime.InteropServices.COMException comException ) {
					Log.Warn( comException, "[NativeStudyManagerBehaviorTweaker.ShallStudyPresentInStudyManager] : study {0} has no definition. Probably, it still presents in the study manager despite deletion.", quareviaStudy.Name );
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Tags are added parent first, but COM removal happens after the recursion, so derived
		/// studies are removed from the manager before their parent.
		/// </summary>
		private void removeStudySubtree( Study study, IList< object > removedStudiesTags, ICollection< Study > customStudiesToRemove ) {
			removedStudiesTags.Add( study.Tag );
			foreach ( Study derivedStudy in study.DerivedStudies ) {
				if ( !customStudiesToRemove.Contains( derivedStudy ) ) {
					removeStudySubtree( derivedStudy, removedStudiesTags, customStudiesToRemove );
				}
			}
			_studyManager.HostedQuareviaStudyManager.RemoveStudy( study.HostedInstanceId );
		}

	}
}
