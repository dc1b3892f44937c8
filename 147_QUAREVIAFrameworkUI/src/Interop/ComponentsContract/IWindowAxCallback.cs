using System.Drawing;

namespace QUAREVIA.Framework.Interop.ComponentsContract
{
    /// <summary>
    /// The host's side of an Ax window (<see cref="IComponentAxBase"/>): what the window tells the
    /// frame it is shown in.
    /// </summary>
    public interface IWindowAxCallback
    {
        /// <summary>The window's title changed.</summary>
        void ChangeTitle(string shortTitle, string fullTitle);

        /// <summary>The window's size limits changed.</summary>
        void ChangeMinMaxSize(Size minimumSize, Size maximumSize);

        /// <summary>The window asks for a new size of its frame.</summary>
        void SetSize(Size size);

        /// <summary>The window's archive changed; the host marks its page as modified.</summary>
        void OnStateChanged();

        /// <summary>What the window would fill into a launch info changed (linked windows follow it).</summary>
        void OnLaunchInfoChanged();

        /// <summary>Whether the host's global colours replace the window's own.</summary>
        bool UseGlobalColors { get; }

        /// <summary>The window asks the host to open its preferences dialog for the window.</summary>
        void ShowPreferences();

        /// <summary>The window asks the host to open a window with the given archive.</summary>
        void OnNewWindowOpening(WindowCodeAx windowCode, byte[] archive, CreateWindowModeAx createMode, UpdateWindowModeAx updateMode);
    }
}
