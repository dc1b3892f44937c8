using QUAREVIA.Framework.UI.Rendering;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Com
{
	/// <summary>
	/// Singleton implementation which serves as internal point of access 
	/// for the application-level rendering manager.
	/// </summary>
	public sealed class LocalComponentManager
	{
		#region Singleton implementation

		private static LocalComponentManager _instance;
		private static readonly object _syncRoot = new object();

		/// <summary>
		/// Gets the singleton instance.
		/// </summary>
		public static LocalComponentManager Instance
		{
			get
			{
				// Every access takes the lock, so concurrent first calls still create only one
				// instance.
				lock (_syncRoot)
				{
					if (_instance == null)
					{
						_instance = new LocalComponentManager();
					}
				}
				return _instance;
			}
		}

		#endregion

		#region Fields

		private readonly IRenderManager _renderManager;

		#endregion

		#region constructor

		private LocalComponentManager()
		{
			// This one render manager is shared by every CurveControlAx in the process.
			_renderManager = new RenderManagerImpl(null);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the rendering manager
		/// </summary>
		public IRenderManager RenderManager
		{
			get { return _renderManager; }
		}

		#endregion
	}
}
