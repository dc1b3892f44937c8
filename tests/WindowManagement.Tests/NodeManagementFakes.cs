using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.WindowManagement.NodeManagement;

namespace WindowManagement.Tests
{
    /// <summary>
    /// A frame as an application gives the node manager: a form that holds the widgets' controls.
    /// </summary>
    public sealed class TestFrame : IFrame
    {
        public readonly List<IWidget> Widgets = new List<IWidget>();

        public TestFrame()
        {
            Form = new Form { StartPosition = FormStartPosition.Manual, ShowInTaskbar = false, Size = new Size(200, 150) };
        }

        public Form Form { get; set; }

        public ICaption CaptionOfFrame { get; set; }

        public void AddWidget(IWidget widget)
        {
            Widgets.Add(widget);
            Form.Controls.Add(widget.Control);
        }

        public void RemoveWidiget(IWidget widget)
        {
            Widgets.Remove(widget);
            Form.Controls.Remove(widget.Control);
        }

        public bool Visible
        {
            get { return Form.Visible; }
            set { Form.Visible = value; }
        }

        public bool Collapsed { get; set; }

        public Size ExpandedMinimumSize { get; set; }

        public Size ExpandedMaximumSize { get; set; }

        public Size ExpandedSize { get; set; }

        public bool IsFrameBelongsToOutOfPage { get; set; }
    }

    public sealed class TestCaption : ICaption
    {
        private readonly Control _control = new Label();

        public Control Control
        {
            get { return _control; }
        }
    }

    /// <summary>
    /// A widget restored from a state string.
    /// </summary>
    public class TestWidget : IWidget
    {
        private readonly Control _control = new Panel();

        public string State { get; set; }

        public ICaption Caption { get; set; }

        public Control Control
        {
            get { return _control; }
        }
    }

    public sealed class DerivedTestWidget : TestWidget
    {
    }

    /// <summary>
    /// A factory of test frames and widgets under a key; it can create widgets on demand (when the
    /// frame is shown) and can fail to create them.
    /// </summary>
    public sealed class TestFactory : BaseWidgetFactory<TestFrame, TestCaption, TestWidget>, IOnDemand
    {
        private readonly string _key;

        public TestFactory(string key, bool lazyInit = false)
            : base(key)
        {
            _key = key;
            IsLazyInit = lazyInit;
        }

        public override string Key
        {
            get { return _key; }
        }

        public bool IsLazyInit { get; private set; }

        public Exception CreationError { get; set; }

        protected override IWidget DoCreateWidget(string xml)
        {
            if (CreationError != null)
            {
                throw CreationError;
            }
            return new TestWidget { State = xml };
        }
    }
}
