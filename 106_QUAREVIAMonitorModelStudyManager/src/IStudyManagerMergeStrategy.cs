namespace QUAREVIA.Monitor.Model.StudyManagerSupervisor
{
    using System.Collections.Generic;
    using QUAREVIA.Market.Service.StudyEngineContract;
    using QUAREVIA.Monitor.Domain.Data.Identifiers;

    /// <summary>
    /// Provides basic methods for merging study managers.
    /// </summary>
    internal interface IStudyManagerMergeStrategy
    {
        /// <summary>
        /// Adds the new <see cref="IStudySetting"/> on the root
        /// <see cref="IStudySetting"/>.
        /// </summary>
        /// <param name="studyManager">
        /// The <see cref="IStudyManager"/>, where need to add
        /// the new <see cref="IStudySetting"/>.
        /// </param>
        /// <param name="studyTypeId">
        /// The unique identifier of the new <see cref="IStudySetting"/>.
        /// </param>
        /// <returns>
        /// The <see cref="StudyPositionInTree"/> that represents
        /// the position in the setting tree of <see cref="IStudyManager"/>
        /// for the new <see cref="IStudySetting"/>.
        /// </returns>
        StudyPositionInTree AddStudyOnRootStudy(
            IStudyManager studyManager,
            System.Guid studyTypeId);

        /// <summary>
        /// Merges the passed <see cref="IStudyManager"/> to the source
        /// <see cref="IStudyManager"/> and returns non-shared settings.
        /// </summary>
        /// <param name="studyManager">
        /// The source <see cref="IStudyManager"/>.
        /// </param>
        /// <param name="studyManagerToMerge">
        /// The <see cref="IStudyManager"/> to merge.
        /// </param>
        /// <returns>
        /// Positions in the setting tree of the passed <see cref="IStudyManager"/>
        /// which corresponds to the added <see cref="IStudySetting"/>
        /// not presented in the source <see cref="IStudyManager"/>.
        /// </returns>
        IList<StudyPositionInTree> MergeStudyManager(
            IStudyManager studyManager,
            IStudyManager studyManagerToMerge);

        /// <summary>
        /// Returns positions of the especial settings
        /// added to the setting tree without
        /// <see cref="IStudyManager.SettingAttached"/> event notification.
        /// </summary>
        /// <param name="studyManagerWithAddedStudies">
        /// The <see cref="IStudyManager"/> which setting tree contains
        /// especial settings without the
        /// <see cref="IStudyManager.SettingAttached"/> event notification.
        /// </param>
        /// <returns>
        /// The positions of the especial settings added
        /// to the setting tree without
        /// <see cref="IStudyManager.SettingAttached"/> event notification.
        /// </returns>
        IList<StudyPositionInTree> ProcessAddedStudies(
            IStudyManager studyManagerWithAddedStudies);

        /// <summary>
        /// Returns positions of the especial settings which must be removed
        /// from the source <see cref="IStudyManager"/>.
        /// </summary>
        /// <param name="studyManager">
        /// The source <see cref="IStudyManager"/>.
        /// </param>
        /// <param name="studyManagerWithRemovedStudies">
        /// The <see cref="IStudyManager"/> which doesn't contain the especial
        /// settings which must be removed from the source
        /// <see cref="IStudyManager"/>.
        /// </param>
        /// <returns>
        /// The positions of the especial settings which must be removed from
        /// the source <see cref="IStudyManager"/>.
        /// </returns>
        IList<StudyPositionInTree> FindRemovedStudies(
            IStudyManager studyManager,
            IStudyManager studyManagerWithRemovedStudies);

        /// <summary>
        /// Removes the specified condition from the setting tree of the
        /// given <see cref="IStudyManager"/>.
        /// </summary>
        /// <param name="studyManager">
        /// The <see cref="IStudyManager"/> reference.
        /// </param>
        /// <param name="studyPosition">
        /// Position in the study tree. Usually, the study for the condition).
        /// </param>
        /// <param name="curveTag">
        /// The tag of the curve - response from the chart tool.
        /// </param>
        /// <param name="conditionName">
        /// The name of the condition - response from the chart tool.
        /// </param>
        void RemoveCondition(
            IStudyManager studyManager,
            StudyPositionInTree studyPosition,
            string curveTag,
            string conditionName);
    }
}
