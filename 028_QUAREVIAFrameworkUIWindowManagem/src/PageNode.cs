/*
 * A page in the node tree, a composite whose children are frame nodes. It tracks the currently
 * active widget and remembers the last non-null one. It holds display text that only assembly code
 * may change. Its Frames property returns the children as a new FrameNode array.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    public class PageNode : CompositeNode
    {
        private WidgetNode _activeWidget;
        private WidgetNode _lastActiveWidget;
        private string _text = string.Empty;

        internal PageNode(NodeManager nodeManager)
            : base(nodeManager)
        {
        }

        internal PageNode(NodeManager nodeManager, string nodeId)
            : base(nodeManager, nodeId)
        {
        }

        public WidgetNode ActiveWidget
        {
            get { return _activeWidget; }
            // A null value clears ActiveWidget but leaves LastActiveWidget alone. For example,
            // setting A and then null leaves ActiveWidget null and LastActiveWidget A.
            set
            {
                _activeWidget = value;
                if (value != null)
                {
                    _lastActiveWidget = value;
                }
            }
        }

        public WidgetNode LastActiveWidget
        {
            get { return _lastActiveWidget; }
            set { _lastActiveWidget = value; }
        }


        public string Text
        {
            get { return _text; }
            // Only assembly code may set this; null throws, and the text starts as an empty
            // string.
            internal set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                _text = value;
            }
        }

        public FrameNode[] Frames
        {
            get
            {
                // The result is a new array, so changing it does not change the children. CopyTo
                // throws if any child cannot be cast to FrameNode.
                Node[] childs = Childs;
                FrameNode[] frames = new FrameNode[childs.Length];
                childs.CopyTo(frames, 0);
                return frames;
            }
        }
    }
}
