using QUAREVIA.Framework.UI.Controls;
using System;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    /// <summary> 
    /// BaseWidgetFactory is a base implementation of IWidgetFactory
    /// </summary>
    /// <typeparam name="F">The factory created IFrame's type</typeparam>
    /// <typeparam name="C">The factory created ICaption's type</typeparam>
    /// <typeparam name="W">The factory created IWidget's type</typeparam>
    public abstract class BaseWidgetFactory<F, C, W> : IWidgetFactory
        where F : IFrame, new()
        where C : ICaption, new()
        where W : IWidget, new()
    {
        private ContextMenuStrip _contextMenuStrip;
        private string _captionText = string.Empty;
        /// <summary>
        /// The default key is the name of the closed generic type, so two factories built with the
        /// same F, C and W share a key unless Key is overridden. Factory.GetFactory returns
        /// whichever of them was added first.
        /// </summary>
        private string _key = typeof(BaseWidgetFactory<F, C, W>).ToString();

        /// <summary>
        /// Creates a new instance of BaseWidgetFactory with initializing its caption text. 
        /// </summary>
        /// <param name="captionText">Widget caption text</param>
        public BaseWidgetFactory(string captionText)
        {
            if (captionText == null)
                throw new ArgumentNullException("captionText");
            _captionText = captionText;
            // This calls the virtual DoCreateContextMenuStrip from the base constructor. An
            // override therefore runs before the derived constructor body and cannot rely on
            // fields that body sets.
            initContextMenu();
        }

        /// <summary>
        /// Creates a new instance of BaseWidgetFactory with empty caption.
        /// </summary>
        public BaseWidgetFactory()
        {
            // The caption text stays empty here, and the context menu is created the same way as
            // in the other constructor.
            initContextMenu();
        }

        /// <summary>
        /// Factory key.
        /// </summary>
        public virtual string Key
        {
            get { return _key; }
        }

        /// <summary>
        /// Verifies that implemetntors of <see cref="QUAREVIA.Framework.UI.WindowManagement.NodeManagement.IWidget"/> interface is of exactly W type.
        /// </summary>
        /// <param name="implementor">An implementor of <see cref="QUAREVIA.Framework.UI.WindowManagement.NodeManagement.IWidget"/> interface to verify</param>
        /// <returns>Returns true if the type of <paramref name="implementor"/> is W; otherwise returns false</returns>
        public bool ValidateWidgetType(IWidget implementor)
        {
            // Only an exact type match passes, so an instance of a class derived from W is
            // rejected. A null implementor throws when GetType is called.
            Type ttc = typeof(W), o = implementor.GetType();
            return ttc == o;
        }

        /// <summary>
        /// This method creates and returns META object.
        /// </summary>
        /// <param name="xml">Is's used to create a new instance of META object</param>
        /// <returns>An instance of the created object.</returns>
        public IWidget CreateWidget(string xml)
        {
            WidgetCreatingEventArgs creatingArgs = new WidgetCreatingEventArgs(xml);
            // Handlers run before anything is created. If one sets Cancel, the method returns null
            // instead of a widget, so callers must handle null.
            OnWidgetCreating(creatingArgs);
            if (creatingArgs.Cancel)
                return null;

            // A null from DoCreateWidget is an implementation error and throws. This keeps it
            // distinct from a cancelled creation, which returns null.
            IWidget widget = DoCreateWidget(xml);
            if (widget == null)
                throw new NullReferenceException("widget must be not null");
            return widget;
        }

        /// <summary>
        /// This method creates and returns META object.
        /// </summary>
        /// <returns>An instance of the created object.</returns>
        public IWidget CreateWidget()
        {
            WidgetCreatingEventArgs creatingArgs = new WidgetCreatingEventArgs();
            OnWidgetCreating(creatingArgs);
            if (creatingArgs.Cancel)
                return null;

            IWidget widget = DoCreateWidget();
            if (widget == null)
                throw new NullReferenceException("widget must be not null");
            return widget;
        }

        /// <summary>
        /// This method creates and returns an instance of IFrame interface.
        /// </summary>
        /// <returns>An instance of IFrame interface.</returns>
        public IFrame CreateFrame()
        {
            // This follows the same pattern as CreateWidget: a cancel returns null, and a null
            // from DoCreateFrame throws.
            FrameCreatingEventArgs creatingArgs = new FrameCreatingEventArgs();
            OnFrameCreating(creatingArgs);
            if (creatingArgs.Cancel)
                return null;

            IFrame frame = DoCreateFrame();
            if (frame == null)
                throw new NullReferenceException("frame must be not null");
            return frame;
        }

        /// <summary>
        /// This method creates and returns an instance of ICaption interface.
        /// </summary>
        /// <returns>An instance of the ICaption interface.</returns>
        public ICaption CreateCaption()
        {
            // Caption creation raises no creating event and cannot be cancelled. The result of
            // DoCreateCaption is returned as is.
            return DoCreateCaption();
        }

        /// <summary>
        /// Conext menu which will be instantiated for each new frame, which will be created by the factory
        /// </summary>
        public ContextMenuStrip ContextMenuStrip
        {
            get { return _contextMenuStrip; }
        }

        public event EventHandler<FrameCreatingEventArgs> FrameCreating;
        public event EventHandler<WidgetCreatingEventArgs> WidgetCreating;

        /// <summary>
        /// Virtual function key which is called when the CreateWidget(string) function is used.
        /// The function creates and returns widget content
        /// </summary>
        /// <param name="xml">Used to create a new instance of META object</param>
        /// <returns>A new instance of the created object</returns>
        protected abstract IWidget DoCreateWidget(string xml);

        /// <summary>
        /// Virtual function which is called when the CreateWidget() function is used.
        /// The function creates and returns widget content
        /// </summary>
        /// <returns>An instance of the created widget</returns>
        protected virtual IWidget DoCreateWidget()
        {
            return new W();
        }

        /// <summary>
        /// Virtual function ,which is called when the CreateFrame function is used.
        /// The function creates and returns IFrame instance
        /// </summary>
        /// <returns>An instance of the created panel</returns>
        protected virtual IFrame DoCreateFrame()
        {
            // F must expose a Form right after construction, because the caption text is written
            // to Form.Text below.
            IFrame frame = new F();

            if (frame.Form == null)
                throw new NullReferenceException("IFrame implemetation instance must return not null for a Form property");
            frame.Form.Text = _captionText;
            return frame;
        }

        /// <summary>
        /// Virtual function ,which is called when the CreateCaption function is used.
        /// The function creates and returns ICaption instance
        /// </summary>
        /// <returns>an instance of the created instance</returns>
        protected virtual ICaption DoCreateCaption()
        {
            ICaption caption = new C();
            // C must expose a non-null Control after construction. Every caption from this factory
            // gets the same ContextMenuStrip instance, which is created once per factory.
            caption.Control.Text = _captionText;
            caption.Control.ContextMenuStrip = _contextMenuStrip;

            return caption;
        }

        /// <summary>
        /// Virtual function ,which is called when the factory is constructed.
        /// The function creates and returns ContextMenuStrip instance
        /// </summary>
        /// <returns>an instance of the created ContextMenuStrip</returns>
        protected virtual ContextMenuStrip DoCreateContextMenuStrip()
        {
            // By default there is no context menu, so captions get a null ContextMenuStrip.
            return null;
        }

        /// <summary>
        /// This function is called when the CreateFrame function is used; it can cancel the creation 
        /// if the FrameCreatingEventArgs.Cancel flag is set to true
        /// </summary>
        /// <param name="e">Event arguments FrameCreatingEventArgs</param>
        protected virtual void OnFrameCreating(FrameCreatingEventArgs e)
        {
            // Handlers run synchronously. Cancel is read only after all of them return, so any
            // handler that leaves it true stops the creation.
            if (FrameCreating != null)
                FrameCreating.Invoke(this, e);
        }

        /// <summary>
        /// This function is called when the CreateWidget function is used; it can cancel the creation 
        /// if the WidgetCreatingEventArgs.Cancel flag is set to true
        /// </summary>
        /// <param name="e">Event arguments WidgetCreatingEventArgs</param>
        protected virtual void OnWidgetCreating(WidgetCreatingEventArgs e)
        {
            if (WidgetCreating != null)
                WidgetCreating.Invoke(this, e);
        }

        private void initContextMenu()
        {
            _contextMenuStrip = DoCreateContextMenuStrip();
        }
    }
}
