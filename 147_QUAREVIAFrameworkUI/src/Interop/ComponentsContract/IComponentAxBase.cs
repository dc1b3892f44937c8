using System.Drawing;

using QUAREVIA.Framework.Interop.ComponentsContract.LaunchInfo;

namespace QUAREVIA.Framework.Interop.ComponentsContract
{
    /// <summary>
    /// An Ax window as the host drives it. The host creates the window, hands it its callback,
    /// initializes it either from a launch info (a new window) or from its archive (a window of a
    /// saved page), completes the initialization once the window is shown, and at the end asks it
    /// for its archive and closes it.
    /// </summary>
    public interface IComponentAxBase
    {
        /// <summary>Hands the window the host's side.</summary>
        void SetCallback(IWindowAxCallback callback);

        /// <summary>Drops the host's side; the window tells nothing from now on.</summary>
        void ResetCallback();

        /// <summary>Initializes a new window from the launch info of the window it was opened from.</summary>
        void Initialize(ILaunchInfoAx launchInfo);

        /// <summary>Initializes the window from its archive; <paramref name="isReplicated"/> is set for a copy of a window.</summary>
        void LoadFromArchive(bool isReplicated, byte[] data);

        /// <summary>Completes the initialization once the window is shown.</summary>
        void CompleteInitialization();

        /// <summary>Returns the window's archive.</summary>
        byte[] SaveToArchive();

        /// <summary>Applies the launch info of a linked window.</summary>
        void UpdateLaunchInfo(ILaunchInfoAx launchInfo);

        /// <summary>Fills what the window shows into a launch info, for a window opened from it.</summary>
        void FillLaunchInfo(ILaunchInfoAx launchInfo);

        /// <summary>Sets the name the user gave the window; empty restores the default title.</summary>
        void SetCustomName(string customName);

        /// <summary>Sets the id of the host document (page) the window belongs to.</summary>
        void SetDocumentId(long documentId);

        /// <summary>Sets the number of the host frame the window is shown in.</summary>
        void SetFrameNumber(int frameNumber);

        /// <summary>Returns the size that fits the window's content.</summary>
        Size GetFitSize();

        /// <summary>The window is about to be closed.</summary>
        void PreClose();
    }
}
